/*
 * Drives the visual effects for each step of play. PlaySequence turns a step's flags into calls
 * that take pooled effect objects, parent them under the shared pivot table.fxPrt, show them, and
 * schedule coroutines or DOTween sequences that hide them again. Pooled effects move between
 * table's hidden and shown lists, and each shown list is used as a queue: every effect of one kind
 * lives for the same fixed delay, so the oldest expires first. After a move, the pivot slides back
 * one unit and is then snapped to zero while every effect is shifted by that unit, so effects
 * already on screen keep their place. Initialize, through Reset, stops all coroutines and returns
 * shown effects to their pools.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayEffect : MonoBehaviour
{

    public GameMaster gm;

    /// <summary>
    /// Holds every effect pool, the shown and hidden lists, the pivot fxPrt and the pool parent
    /// transforms this class moves objects between.
    /// </summary>
    public ResourceTable table;

    public PlayCharacter character;
    public PlayEnemy enemy;
    public PlayCoin coin;
    public PlayGem gem;
    public PlayBlock block;
    public PlaySubBlock subBlock;


    /// <summary>
    /// Running slide of the effect pivot, tagged with id moveDustFx. It is null once no slide is
    /// pending, because the slide's final callback clears it, so MoveFx can tell whether a slide
    /// was cut short.
    /// </summary>
    Sequence moveDustFx;
    /// <summary>
    /// Direction (0 or 1) of the slide in moveDustFx, so an interrupted slide can still apply its
    /// shift along the right axis.
    /// </summary>
    int moveDustFxBuffer;

    /// <summary>
    /// Enemy type of each shown die effect, kept in the same order as table.shownEnemyDieFx, so
    /// each object can go back to the per-type hidden list it came from.
    /// </summary>
    List<int> dieFxTypeBuffer = new List<int>();

    /// <summary>
    /// Scratch transforms reused by several methods; they carry nothing between calls.
    /// </summary>
    Transform prt;
    Transform fx;
    GameObject startFx;
    GameObject dustFx;
    GameObject earnCoinFx;
    GameObject earnGemFx;
    GameObject earnTimeFx;
    GameObject dieFx;
    /// <summary>
    /// attFx, spdFx and feverFx are also read by DOTween callbacks when those fire, so a callback
    /// acts on whatever object the field holds at that moment.
    /// </summary>
    GameObject attFx;
    GameObject spdFx;
    GameObject feverFx;
    GameObject blockFx;

    /// <summary>
    /// Enemy type index 0 to 4 from EnemyType, also overwritten by RemoveDieFx and Reset.
    /// </summary>
    int type;

    /// <summary>
    /// Scratch copy of one local position, used only by ResetPivotDustFx.
    /// </summary>
    float x;
    float y;
    float z;
    /// <summary>
    /// Parking spot for hidden pooled effects, far from the play area.
    /// </summary>
    Vector3 outPos = new Vector3(2000, 2000, 0);
    Vector3 movePos = new Vector3(0 ,0, 0);
    /// <summary>
    /// Block-line offsets: one unit along X or Z, lifted 0.01 in Y.
    /// </summary>
    Vector3 position1 = new Vector3(1f, 0.01f, 0);
    Vector3 position2 = new Vector3(0, 0.01f, 1f);
    /// <summary>
    /// One unit ahead along X (direction 0) or Z (direction 1); coin, gem, time and die effects
    /// appear here, and the start effect uses them by facing.
    /// </summary>
    Vector3 position3 = new Vector3(1f, 0, 0);
    Vector3 position4 = new Vector3(0, 0, 1f);
    /// <summary>
    /// rotation1 tilts the start effect -90 degrees about X; rotation2 turns dust 90 degrees about
    /// Y for direction 0.
    /// </summary>
    Vector3 rotation1 = new Vector3(-90f, 0, 0);
    Vector3 rotation2 = new Vector3(0, 90f, 0);
    /// <summary>
    /// Cached waits, each reusable by any number of coroutines: 0.6 s dust, 0.7 s coin, gem and
    /// time, 0.8 s start delay, 1 s die, 1.6 s start effect life.
    /// </summary>
    WaitForSeconds delay1 = new WaitForSeconds(0.6f);
    WaitForSeconds delay2 = new WaitForSeconds(0.7f);
    WaitForSeconds delay3 = new WaitForSeconds(0.8f);
    WaitForSeconds delay4 = new WaitForSeconds(1f);
    WaitForSeconds delay5 = new WaitForSeconds(1.6f);

    public void Initialize()
    {
        Reset();
        // Cleared only after Reset, which reads this buffer to return each shown die effect to its
        // type's pool.
        dieFxTypeBuffer.Clear();
        // With moveDustFx null, the next MoveFx starts without applying a shift for an earlier
        // slide.
        moveDustFx = null;
        moveDustFxBuffer = 0;
    }    

    /// <summary>
    /// Chooses effects from one step's flags. Attack without kill shows only the attack effect
    /// (plus any coin, gem, time or speed effect), with no dust and no slide. Attack with kill
    /// shows the die effect, dust, slide and block line. A move with correction shows dust, slide
    /// and block line; without correction only dust. resetPoint suppresses the time effect and
    /// shows the start effect at once.
    /// </summary>
    public void PlaySequence(int direction, bool correction, bool attack, bool kill, bool earnCoin, bool earnGem, bool speedInput, bool resetPoint, bool earnTime)
    {
        if (speedInput) 
        {
            GenerateSpdFx();
        }

        if (kill)
        {
            GenerateDieFx(direction);
        }

        if (earnCoin)
        {
            GenerateEarnCoinFx(direction);
        }

        if (earnGem)
        {
            GenerateEarnGemFx(direction);
        }

        if (earnTime && !resetPoint)
        {
            GenerateEarnTimeFx(direction);
        }

        if (attack && !kill)
        {
            GenerateAttFx();
        }

        if (!(attack) || kill)
        {
            // Dust is generated before MoveFx, so it sits at the pivot's zero and slides with the
            // pivot.
            GenerateDustFx(direction);
        }

        if ((correction && !(attack)) || kill)
        {
            // MoveFx must run before GenerateBlockFx: finishing an interrupted slide shifts every
            // block-line object by one unit, which would otherwise move the one about to be
            // placed.
            MoveFx(direction);
        }

        if ((correction && !(attack)) || kill)
        {
            GenerateBlockFx(direction);
        }

        //특수 이팩트
        if (resetPoint)
        {
            // false skips the 0.8 s wait in GenerateStartFx and places the effect by the
            // character's facing.
            GenStartFx(false);
        }
    }


    public void GenStartFx(bool starting)
    {
        // starting true waits 0.8 s and places the effect at the pivot's origin.
        StartCoroutine(GenerateStartFx(starting));
    }

    public void GenFeverFx()
    {
        // Invoke finds the method by its name string after 0.2 s, so renaming GenerateFeverFx
        // requires changing this string.
        Invoke("GenerateFeverFx", 0.2f);
    }

    /// <summary>
    /// Slides the pivot one unit toward negative X (direction 0) or negative Z (direction 1) over
    /// 0.08 s, then snaps it back while shifting the effects by the same unit, so the net result is
    /// a one-unit move. Any other direction only finishes a pending slide.
    /// </summary>
    void MoveFx(int direction)
    {
        // Killing the old slide skips its final callback, so if it had not finished (moveDustFx
        // still set) its shift is applied here at once with the buffered direction; a step
        // arriving 0.05 s into a slide snaps the pivot to zero and shifts everything by one unit
        // before the new slide starts.
        DOTween.Kill("moveDustFx");
        if (moveDustFx != null)
        {
            ResetPivotDustFx(moveDustFxBuffer);
        }

        Transform originPivot = table.fxPrt.transform;

        if (direction == 0)
        {
            moveDustFxBuffer = 0;
            moveDustFx = DOTween.Sequence().SetId("moveDustFx");
            moveDustFx.Append(originPivot.DOLocalMoveX(-1, 0.08f).SetEase(Ease.Linear));
            moveDustFx.AppendCallback(() =>
            {
                ResetPivotDustFx(direction);
            });
        }

        else if (direction == 1)
        {
            moveDustFxBuffer = 1;
            moveDustFx = DOTween.Sequence().SetId("moveDustFx");
            moveDustFx.Append(originPivot.DOLocalMoveZ(-1, 0.08f).SetEase(Ease.Linear));
            moveDustFx.AppendCallback(() =>
            {
                ResetPivotDustFx(direction);
            });
        }
    }

    /// <summary>
    /// Returns the pivot to local zero and moves each effect one unit along -X (0) or -Z (1) in its
    /// own local space. For an effect under the pivot, pivot at -1 with local x 1 becomes pivot 0
    /// with local x 0, so its world place is unchanged.
    /// </summary>
    void ResetPivotDustFx(int direction)
    {
        // Cleared first so a later MoveFx treats this slide as finished.
        moveDustFx = null;

        table.fxPrt.transform.localPosition = Vector3.zero;

        if (direction == 0)
        {
            //가만히 만들고 있는 이펙트들의 좌표도 보정해줘야 함.
            for (int i = 0; i < table.shownStepDustFx.Count; i++)
            {
                x = table.shownStepDustFx[i].transform.localPosition.x;
                y = table.shownStepDustFx[i].transform.localPosition.y;
                z = table.shownStepDustFx[i].transform.localPosition.z;

                movePos.x = x - 1;
                movePos.y = y;
                movePos.z = z;

                fx = table.shownStepDustFx[i].transform;
                fx.localPosition = movePos;
            }


            for (int i = 0; i < table.shownEarnCoinFx.Count; i++)
            {
                x = table.shownEarnCoinFx[i].transform.localPosition.x;
                y = table.shownEarnCoinFx[i].transform.localPosition.y;
                z = table.shownEarnCoinFx[i].transform.localPosition.z;

                movePos.x = x - 1;
                movePos.y = y;
                movePos.z = z;

                fx = table.shownEarnCoinFx[i].transform;
                fx.localPosition = movePos;
            }
            

            for (int i = 0; i < table.shownEarnGemFx.Count; i++)
            {
                x = table.shownEarnGemFx[i].transform.localPosition.x;
                y = table.shownEarnGemFx[i].transform.localPosition.y;
                z = table.shownEarnGemFx[i].transform.localPosition.z;

                movePos.x = x - 1;
                movePos.y = y;
                movePos.z = z;

                fx = table.shownEarnGemFx[i].transform;
                fx.localPosition = movePos;
            }
            

            for (int i = 0; i < table.shownEarnTimeFx.Count; i++)
            {
                x = table.shownEarnTimeFx[i].transform.localPosition.x;
                y = table.shownEarnTimeFx[i].transform.localPosition.y;
                z = table.shownEarnTimeFx[i].transform.localPosition.z;

                movePos.x = x - 1;
                movePos.y = y;
                movePos.z = z;

                fx = table.shownEarnTimeFx[i].transform;
                fx.localPosition = movePos;
            }
            

            for (int i = 0; i < table.shownEnemyDieFx.Count; i++)
            {
                x = table.shownEnemyDieFx[i].transform.localPosition.x;
                y = table.shownEnemyDieFx[i].transform.localPosition.y;
                z = table.shownEnemyDieFx[i].transform.localPosition.z;

                movePos.x = x - 1;
                movePos.y = y;
                movePos.z = z;

                fx = table.shownEnemyDieFx[i].transform;
                fx.localPosition = movePos;
            }
        
            // These are whole arrays, not shown lists, so every start-up and block-line object is
            // shifted, including any parked under its pool parent.
            for (int i = 0; i < table.instancedStartUpFx.Length; i++)
            {
                x = table.instancedStartUpFx[i].transform.localPosition.x;
                y = table.instancedStartUpFx[i].transform.localPosition.y;
                z = table.instancedStartUpFx[i].transform.localPosition.z;

                movePos.x = x - 1;
                movePos.y = y;
                movePos.z = z;

                fx = table.instancedStartUpFx[i].transform;
                fx.localPosition = movePos;
            }
            

            for (int i = 0; i < table.instancedBlockLineFx.Length; i++)
            {
                x = table.instancedBlockLineFx[i].transform.localPosition.x;
                y = table.instancedBlockLineFx[i].transform.localPosition.y;
                z = table.instancedBlockLineFx[i].transform.localPosition.z;

                movePos.x = x - 1;
                movePos.y = y;
                movePos.z = z;

                fx = table.instancedBlockLineFx[i].transform;
                fx.localPosition = movePos;
            }
        }
        else if (direction == 1)
        {
            // Same correction along Z for direction 1.
            for (int i = 0; i < table.shownStepDustFx.Count; i++)
            {
                x = table.shownStepDustFx[i].transform.localPosition.x;
                y = table.shownStepDustFx[i].transform.localPosition.y;
                z = table.shownStepDustFx[i].transform.localPosition.z;

                movePos.x = x;
                movePos.y = y;
                movePos.z = z - 1;

                fx = table.shownStepDustFx[i].transform;
                fx.localPosition = movePos;
            }


            for (int i = 0; i < table.shownEarnCoinFx.Count; i++)
            {
                x = table.shownEarnCoinFx[i].transform.localPosition.x;
                y = table.shownEarnCoinFx[i].transform.localPosition.y;
                z = table.shownEarnCoinFx[i].transform.localPosition.z;

                movePos.x = x;
                movePos.y = y;
                movePos.z = z - 1;

                fx = table.shownEarnCoinFx[i].transform;
                fx.localPosition = movePos;
            }


            for (int i = 0; i < table.shownEarnGemFx.Count; i++)
            {
                x = table.shownEarnGemFx[i].transform.localPosition.x;
                y = table.shownEarnGemFx[i].transform.localPosition.y;
                z = table.shownEarnGemFx[i].transform.localPosition.z;

                movePos.x = x;
                movePos.y = y;
                movePos.z = z - 1;

                fx = table.shownEarnGemFx[i].transform;
                fx.localPosition = movePos;
            }


            for (int i = 0; i < table.shownEarnTimeFx.Count; i++)
            {
                x = table.shownEarnTimeFx[i].transform.localPosition.x;
                y = table.shownEarnTimeFx[i].transform.localPosition.y;
                z = table.shownEarnTimeFx[i].transform.localPosition.z;

                movePos.x = x;
                movePos.y = y;
                movePos.z = z - 1;

                fx = table.shownEarnTimeFx[i].transform;
                fx.localPosition = movePos;
            }


            for (int i = 0; i < table.shownEnemyDieFx.Count; i++)
            {
                x = table.shownEnemyDieFx[i].transform.localPosition.x;
                y = table.shownEnemyDieFx[i].transform.localPosition.y;
                z = table.shownEnemyDieFx[i].transform.localPosition.z;

                movePos.x = x;
                movePos.y = y;
                movePos.z = z - 1;

                fx = table.shownEnemyDieFx[i].transform;
                fx.localPosition = movePos;
            }

            for (int i = 0; i < table.instancedStartUpFx.Length; i++)
            {
                x = table.instancedStartUpFx[i].transform.localPosition.x;
                y = table.instancedStartUpFx[i].transform.localPosition.y;
                z = table.instancedStartUpFx[i].transform.localPosition.z;

                movePos.x = x;
                movePos.y = y;
                movePos.z = z - 1;

                fx = table.instancedStartUpFx[i].transform;
                fx.localPosition = movePos;
            }


            for (int i = 0; i < table.instancedBlockLineFx.Length; i++)
            {
                x = table.instancedBlockLineFx[i].transform.localPosition.x;
                y = table.instancedBlockLineFx[i].transform.localPosition.y;
                z = table.instancedBlockLineFx[i].transform.localPosition.z;

                movePos.x = x;
                movePos.y = y;
                movePos.z = z - 1;

                fx = table.instancedBlockLineFx[i].transform;
                fx.localPosition = movePos;
            }
        }
    }

    /// <summary>
    /// Uses the one object at index 0 of instancedStartUpFx rather than a pool list, so overlapping
    /// calls share that object and each starts its own removal timer.
    /// </summary>
    IEnumerator GenerateStartFx(bool starting)
    {
        if (starting)
        {
            yield return delay3;
        }

        prt = table.fxPrt.transform;

        startFx = table.instancedStartUpFx[0];
        startFx.transform.SetParent(prt);

        if (starting)
        {
            startFx.transform.localPosition = Vector3.zero;
        }
        else if (character.State == PlayCharacter.CharacterState.LookingLeft)
        {
            startFx.transform.localPosition = position4;
        }
        else if (character.State == PlayCharacter.CharacterState.LookingRight)
        {
            startFx.transform.localPosition = position3;
        }

        startFx.transform.localRotation = Quaternion.Euler(rotation1);
        
        startFx.SetActive(true);         
        StartCoroutine(RemoveStartFx(startFx));
    }

    /// <summary>
    /// After 1.6 s, parks the effect at zero under its pool parent; it stays in the array, so there
    /// is no list bookkeeping.
    /// </summary>
    IEnumerator RemoveStartFx(GameObject startFx)
    {
        yield return delay5;

        startFx.SetActive(false);
        startFx.transform.SetParent(table.startUpFxPoolPrt.transform);
        startFx.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Takes the first hidden dust effect; the hidden list must not be empty, since index 0 of an
    /// empty list throws.
    /// </summary>
    void GenerateDustFx(int direction)
    {
        prt = table.fxPrt.transform;

        dustFx = table.hidedStepDustFx[0];
        table.shownStepDustFx.Add(dustFx);
        table.hidedStepDustFx.RemoveAt(0);
        dustFx.transform.SetParent(prt);
        dustFx.transform.localPosition = Vector3.zero;

        //motion according to character's position
        if (direction == 0)
        {
            dustFx.transform.localRotation = Quaternion.Euler(rotation2);
        }
        else
        {
            dustFx.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        dustFx.SetActive(true);   
        StartCoroutine(RemoveDustFx(dustFx));
    }

    /// <summary>
    /// RemoveAt(0) drops the oldest shown entry, not necessarily this object. Every dust effect
    /// lives 0.6 s, so the oldest is the one expiring: effects shown at 0 and 0.3 s leave at 0.6
    /// and 0.9 s, in that order.
    /// </summary>
    IEnumerator RemoveDustFx(GameObject dustFx)
    {
        yield return delay1;

        table.shownStepDustFx.RemoveAt(0);
        table.hidedStepDustFx.Add(dustFx);
        dustFx.SetActive(false);
        dustFx.transform.SetParent(table.stepDustFxPoolPrt.transform);
        dustFx.transform.localPosition = outPos;
    }

    /// <summary>
    /// Places the coin effect one unit ahead: (1,0,0) for direction 0, (0,0,1) for any other value.
    /// The hidden coin list must not be empty.
    /// </summary>
    void GenerateEarnCoinFx(int direction)
    {
        prt = table.fxPrt.transform;

        earnCoinFx = table.hidedEarnCoinFx[0];
        earnCoinFx.transform.SetParent(prt);

        //motion according to character's position
        if (direction == 0)
        {
            earnCoinFx.transform.localPosition = position3;
        }
        else
        {
            earnCoinFx.transform.localPosition = position4;
        }

        table.shownEarnCoinFx.Add(earnCoinFx);
        table.hidedEarnCoinFx.RemoveAt(0);

        earnCoinFx.SetActive(true);       
        StartCoroutine(RemoveEarnCoinFx(earnCoinFx));
    }

    /// <summary>
    /// Same queue rule as RemoveDustFx, with a 0.7 s life for every coin effect.
    /// </summary>
    IEnumerator RemoveEarnCoinFx(GameObject earnCoinFx)
    {
        yield return delay2;

        table.shownEarnCoinFx.RemoveAt(0);
        table.hidedEarnCoinFx.Add(earnCoinFx);
        earnCoinFx.SetActive(false);
        earnCoinFx.transform.SetParent(table.earnCoinFxPoolPrt.transform);
        earnCoinFx.transform.localPosition = outPos;
    }

    /// <summary>
    /// Same pattern as the coin effect, using the gem lists and pool parent.
    /// </summary>
    void GenerateEarnGemFx(int direction)
    {
        prt = table.fxPrt.transform;

        earnGemFx = table.hidedEarnGemFx[0];
        earnGemFx.transform.SetParent(prt);

        //motion according to character's position
        if (direction == 0)
        {
            earnGemFx.transform.localPosition = position3;
        }
        else
        {
            earnGemFx.transform.localPosition = position4;
        }

        table.shownEarnGemFx.Add(earnGemFx);
        table.hidedEarnGemFx.RemoveAt(0);

        earnGemFx.SetActive(true);        
        StartCoroutine(RemoveEarnGemFx(earnGemFx));
    }

    /// <summary>
    /// Same queue rule, with a 0.7 s life for every gem effect.
    /// </summary>
    IEnumerator RemoveEarnGemFx(GameObject earnGemFx)
    {
        yield return delay2;

        table.shownEarnGemFx.RemoveAt(0);
        table.hidedEarnGemFx.Add(earnGemFx);
        earnGemFx.SetActive(false);
        earnGemFx.transform.SetParent(table.earnGemFxPoolPrt.transform);
        earnGemFx.transform.localPosition = outPos;
    }

    /// <summary>
    /// Same pattern as the coin effect, using the time lists; PlaySequence skips it when resetPoint
    /// is set.
    /// </summary>
    void GenerateEarnTimeFx(int direction)
    {
        prt = table.fxPrt.transform;

        earnTimeFx = table.hidedEarnTimeFx[0];
        earnTimeFx.transform.SetParent(prt);

        //motion according to character's position
        if (direction == 0)
        {
            earnTimeFx.transform.localPosition = position3;
        }
        else
        {
            earnTimeFx.transform.localPosition = position4;
        }

        table.shownEarnTimeFx.Add(earnTimeFx);
        table.hidedEarnTimeFx.RemoveAt(0);

        earnTimeFx.SetActive(true);        
        StartCoroutine(RemoveEarnTimeFx(earnTimeFx));
    }

    /// <summary>
    /// Same queue rule, with a 0.7 s life for every time effect.
    /// </summary>
    IEnumerator RemoveEarnTimeFx(GameObject earnTimeFx)
    {
        yield return delay2;

        table.shownEarnTimeFx.RemoveAt(0);
        table.hidedEarnTimeFx.Add(earnTimeFx);
        earnTimeFx.SetActive(false);
        earnTimeFx.transform.SetParent(table.earnTimeFxPoolPrt.transform);
        earnTimeFx.transform.localPosition = outPos;
    }

    /// <summary>
    /// Die effects come from one hidden list per enemy type. The type is appended to
    /// dieFxTypeBuffer in step with shownEnemyDieFx, so RemoveDieFx and Reset can return the object
    /// to that list.
    /// </summary>
    void GenerateDieFx(int direction)
    {
        type = EnemyType();
        prt = table.fxPrt.transform;

        dieFx = table.hidedEnemyDieFx[type][0];
        dieFxTypeBuffer.Add(type);
        dieFx.transform.SetParent(prt.transform);

        //motion according to character's position
        if (direction == 0)
        {
            dieFx.transform.localPosition = position3;
        }
        else
        {
            dieFx.transform.localPosition = position4;
        }

        table.shownEnemyDieFx.Add(dieFx);
        table.hidedEnemyDieFx[type].RemoveAt(0);

        dieFx.SetActive(true);
        
        StartCoroutine(RemoveDieFx(dieFx));
    }

    /// <summary>
    /// Maps the current run to an effect type 0 to 4. Character 4 gives 3. Outside hard mode,
    /// MoveCount picks a 200-move band: 250 fails i=0 (250 &gt; 201) and matches i=1 (201 &lt; 250
    /// &lt;= 401), giving 1. Counts of 0 or 1, counts above 801, and hard mode give 4.
    /// </summary>
    int EnemyType()
    {
        if (gm.data.table.gameData.currentCharacter == 4)
        {
            return 3;
        }

        if (!gm.play.hardMode.isHardMode)
        {
            for (int i = 0; i < 4; i++)
            {
                if (block.MoveCount > i * 200 + 1 && block.MoveCount <= i * 200 + 201)
                {
                    return i;
                }
            }
        }

        return 4;
    }

    /// <summary>
    /// Every die effect lives 1 s, so the oldest shown is the one expiring. Its type is read before
    /// buffer and shown list are popped together, keeping the two aligned.
    /// </summary>
    IEnumerator RemoveDieFx(GameObject dieFx)
    {
        yield return delay4;

        type = dieFxTypeBuffer[0];

        table.shownEnemyDieFx.RemoveAt(0);
        table.hidedEnemyDieFx[type].Add(dieFx);
        dieFxTypeBuffer.RemoveAt(0);
        dieFx.SetActive(false);
        dieFx.transform.SetParent(table.enemyDieFxPoolPrt.transform);
        dieFx.transform.localPosition = outPos;
    }

    /// <summary>
    /// Killing the earlier attFx sequence stops its 0.8 s off-callback from hiding the new effect
    /// early; switching the object off first means a repeat attack turns it off and on again. The
    /// object is chosen by EnemyType.
    /// </summary>
    void GenerateAttFx()
    {
        DOTween.Kill("attFx");

        type = EnemyType();

        attFx = table.instancedAttackFx[type];
        attFx.SetActive(false);

        Sequence attSequence = DOTween.Sequence().SetId("attFx");
        attSequence.InsertCallback(0f, () =>
        {
            attFx.SetActive(true);
        });
        attSequence.InsertCallback(0.8f, () =>
        {
            attFx.SetActive(false);
        });
    }

    /// <summary>
    /// Same restart pattern as the attack effect, with the single speed object shown for 0.5 s.
    /// </summary>
    void GenerateSpdFx()
    {
        DOTween.Kill("spdFx");

        spdFx = table.instancedSpeedFx[0];
        spdFx.SetActive(false);

        Sequence spdSequence = DOTween.Sequence().SetId("spdFx");
        spdSequence.InsertCallback(0f, () =>
        {
            spdFx.SetActive(true);
        });
        spdSequence.InsertCallback(0.5f, () =>
        {
            spdFx.SetActive(false);
        });
    }

    /// <summary>
    /// Same restart pattern, reached through GenFeverFx, with the fever object shown for 1 s.
    /// </summary>
    void GenerateFeverFx()
    {
        DOTween.Kill("feverFx");

        feverFx = table.instancedFeverEnterFx[0];
        feverFx.SetActive(false);

        Sequence feverSequence = DOTween.Sequence().SetId("feverFx");
        feverSequence.InsertCallback(0, () =>
        {
            feverFx.SetActive(true);
        });
        feverSequence.InsertCallback(1, () =>
        {
            feverFx.SetActive(false);
        });
    }

    /// <summary>
    /// Reuses the single block-line object at index 0. It is left active with no timer; Reset moves
    /// it back under its pool parent. Offsets lie one unit ahead, lifted 0.01.
    /// </summary>
    void GenerateBlockFx(int direction)
    {
        prt = table.fxPrt.transform;

        blockFx = table.instancedBlockLineFx[0];
        blockFx.transform.SetParent(prt);

        //motion according to character's position
        if (direction == 0)
        {
            blockFx.transform.localPosition = position1;
        }
        else
        {
            blockFx.transform.localPosition = position2;
        }

        blockFx.SetActive(true);
    }

    /// <summary>
    /// StopAllCoroutines cancels every pending removal coroutine, so the loops below do that work
    /// by hand: each shown effect is hidden, parked at outPos under its pool parent and appended to
    /// its hidden list, then the shown list is cleared.
    /// </summary>
    void Reset()
    {
        StopAllCoroutines();
        
        startFx = table.instancedStartUpFx[0];
        startFx.transform.SetParent(table.startUpFxPoolPrt.transform);
        startFx.transform.localPosition = Vector3.zero;
        startFx.transform.localRotation = Quaternion.Euler(rotation1);

        for (int i = 0; i < table.shownStepDustFx.Count; i++)
        {
            dustFx = table.shownStepDustFx[i];
            dustFx.SetActive(false);
            dustFx.transform.SetParent(table.stepDustFxPoolPrt.transform);
            dustFx.transform.localPosition = outPos;
            table.hidedStepDustFx.Add(dustFx);
        }
        table.shownStepDustFx.Clear();

        for (int i = 0; i < table.shownEarnCoinFx.Count; i++)
        {
            earnCoinFx = table.shownEarnCoinFx[i];
            earnCoinFx.SetActive(false);
            earnCoinFx.transform.SetParent(table.earnCoinFxPoolPrt.transform);
            earnCoinFx.transform.localPosition = outPos;
            earnCoinFx.transform.localRotation = Quaternion.identity;
            table.hidedEarnCoinFx.Add(earnCoinFx);
        }
        table.shownEarnCoinFx.Clear();

        for (int i = 0; i < table.shownEarnGemFx.Count; i++)
        {
            earnGemFx = table.shownEarnGemFx[i];
            earnGemFx.SetActive(false);
            earnGemFx.transform.SetParent(table.earnGemFxPoolPrt.transform);
            earnGemFx.transform.localPosition = outPos;
            earnGemFx.transform.localRotation = Quaternion.identity;
            table.hidedEarnGemFx.Add(earnGemFx);
        }
        table.shownEarnGemFx.Clear();

        for (int i = 0; i < table.shownEarnTimeFx.Count; i++)
        {
            earnTimeFx = table.shownEarnTimeFx[i];
            earnTimeFx.SetActive(false);
            earnTimeFx.transform.SetParent(table.earnTimeFxPoolPrt.transform);
            earnTimeFx.transform.localPosition = outPos;
            earnTimeFx.transform.localRotation = Quaternion.identity;
            table.hidedEarnTimeFx.Add(earnTimeFx);
        }
        table.shownEarnTimeFx.Clear();

        // dieFxTypeBuffer[i] pairs with shownEnemyDieFx[i]; the buffer is cleared afterwards by
        // Initialize, not here.
        for (int i = 0; i < table.shownEnemyDieFx.Count; i++)
        {
            type = dieFxTypeBuffer[i];
            dieFx = table.shownEnemyDieFx[i];
            dieFx.SetActive(false);
            dieFx.transform.SetParent(table.enemyDieFxPoolPrt.transform);
            dieFx.transform.localPosition = outPos;
            dieFx.transform.localRotation = Quaternion.identity;
            table.hidedEnemyDieFx[type].Add(dieFx);
        }
        table.shownEnemyDieFx.Clear();

        // Attack, speed and fever effects have no shown lists; they are only switched off.
        for (int i = 0; i < table.attackFx.Length; i++)
        {
            attFx = table.instancedAttackFx[i];
            attFx.SetActive(false);
        }

        spdFx = table.instancedSpeedFx[0];
        spdFx.SetActive(false);

        feverFx = table.instancedFeverEnterFx[0];
        feverFx.SetActive(false);

        // The block-line object goes back under its pool parent; its active state is not changed
        // here.
        blockFx = table.instancedBlockLineFx[0];
        blockFx.transform.SetParent(table.blockLineFxPoolPrt.transform);
    }

}
