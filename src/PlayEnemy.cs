/*
 * Runs the enemies on a 30-row by 17-column occupancy grid. Each step, PlaySequence either damages
 * the enemy at passedEnemyCount or advances the field: it pools dead and expired enemies, shifts
 * the grid, may spawn into row 29, and slides the enemy parent by one unit. Shown enemies live in
 * table.shownEnemy, with parallel lists for type, HP and max HP, so every add and removal touches
 * all four at the same index. passedEnemyCount rises when an enemy reaches grid row 0 and falls
 * when the front enemy is pooled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayEnemy : MonoBehaviour
{
    public GameMaster gm;
    public ResourceTable table;
    public PlayBlock block;
    public PlaySubBlock subBlock;
    public PlayCharacter character;
    public PlayTimeItem timeItem;
    public DataController data;

    /// <summary>
    /// Direction of the last started slide, so an interrupted slide can still be settled by
    /// ResetPivot.
    /// </summary>
    private int moveBuffer;
    /// <summary>
    /// Steps advanced so far; front removal in Remove starts only once this reaches 10.
    /// </summary>
    private int moveCount;
    /// <summary>
    /// Index into shownEnemy and the parallel lists of the enemy that hits, face changes and kills
    /// act on.
    /// </summary>
    private int passedEnemyCount;
    /// <summary>
    /// Spawns are written to row 29 and each step moves rows toward 0; columns wrap around when the
    /// field turns.
    /// </summary>
    private bool[,] enemyExist = new bool[30, 17];
    /// <summary>
    /// One flag per step telling whether that step spawned; after the first ten moves the front
    /// flag is dropped each step, and a true front means the oldest shown enemy is pooled.
    /// </summary>
    private List<bool> enemyExistList = new List<bool>();
    private List<int> enemyTypeBuffer = new List<int>();
    private List<int> enemyHP = new List<int>();
    private List<int> enemyMaxHP = new List<int>();
    /// <summary>
    /// Non-null while a slide tween is pending; ResetPivot clears it, and Generate spawns only
    /// while it is null.
    /// </summary>
    private Sequence move; 
    private Coroutine co_facialAnim;

    private GameObject enemy;
    private Transform prt;
    private float x;
    private float y;
    private float z;
    /// <summary>
    /// Parking spot for pooled objects.
    /// </summary>
    Vector3 outPos = new Vector3(1000f, 1000f, 0f);
    Vector3 enemyPos = new Vector3(0f, 0f, 0f);

    private int enemyType;
    private int rndValue;
    
    private bool passEnemy;
    private bool archive;

    private Material mat;
    private Texture normalTex;
    private Texture damageTex;

    public void Initialize()
    {
        // Reset must run before enemyTypeBuffer is cleared, because it reads each shown enemy's
        // type from that buffer to pick the pool it goes back to.
        Reset();
        enemyTypeBuffer.Clear();
        enemyHP.Clear();
        enemyMaxHP.Clear();

        moveBuffer = 0;
        moveCount = 0;
        passedEnemyCount = 0;
        move = null;
        co_facialAnim = null;

        for (int i = 0; i < 30; i++)
        {
            for (int j = 0; j < 17; j++)
            {
                enemyExist[i, j] = false;
            }
        }

        enemyExistList.Clear();
        for (int i = 0; i < 30; i++)
        {
            enemyExistList.Add(false);
        }
    }

    public void PlaySequence(int direction, bool damage, bool kill)
    {
        // A plain step or a kill advances the field; a hit that does not kill only plays the hit
        // feedback and lowers the target's HP. On a kill the face is reset before pooling, so the
        // reused object comes back with its normal texture.
        if (!damage || kill)
        {
            if (kill)
            {
                SetNormalFace();
                Remove(false);
            }

            Remove(true);
            // The grid shifts down and sideways before Generate, so the spawn lands in the freshly
            // cleared row 29 at the post-turn column; Move runs last so its row-0 check sees the
            // updated grid.
            AdjustArrayVertical();
            AdjustArrayHorizontal(direction);
            Generate();
            Move(direction);
        }
        else if (damage)
        {
            FacialAnim();
            Animation();
            // HP is only lowered here; whether the enemy dies is decided by the caller through the
            // kill flag.
            enemyHP[passedEnemyCount] -= character.Damage;
        }
    }

    public void KillEnemy()
    {
        // Pools the current target without advancing the field.
        Remove(false);
    }

    public bool[,] EnemyExist
    {
        // Arrays are reference types, so callers see later grid shifts; PlayEnemyGui reads this to
        // decide when to spawn gauges.
        get { return enemyExist; }
    }

    public List<int> EnemyHP
    {
        get { return enemyHP; }
    }

    public List<int> EnemyMaxHP
    {
        get { return enemyMaxHP; }
    }

    public List<int> EnemyTypeBuffer
    {
        get { return enemyTypeBuffer; }
    }

    public int PassedEnemyCount
    {
        get { return passedEnemyCount; }
    }
    
    // 적 생성
    private void Generate()
    {
        // Takes the first pooled object of the chosen type, puts it on the newest shown block and
        // appends its type, HP and max HP so the parallel lists stay aligned with shownEnemy.
        // Whether or not it spawns, one flag is appended to enemyExistList, keeping one entry per
        // step.
        if (GenChance() && move == null)
        {
            enemyType = EnemyType();
            enemy = table.hidedEnemy[enemyType][0];
            enemy.transform.SetParent(table.enemyPrt.transform);
            enemy.transform.localPosition = EnemyPosition();
            enemy.transform.localRotation = EnemyRotation();
            enemy.SetActive(true);

            table.shownEnemy.Add(enemy);
            table.hidedEnemy[enemyType].RemoveAt(0);
            enemyTypeBuffer.Add(enemyType);
            enemyExistList.Add(true);
            enemyHP.Add(InitEnemyHP());
            enemyMaxHP.Add(enemyHP[enemyHP.Count - 1]);
            // Marks the spawn in the newest grid row, at the column the block generator is working
            // on.
            enemyExist[29, block.WorkingColumn] = true;
        }
        else
        {
            enemyExistList.Add(false);
        }

    }

    // 적 생성 확률 체크
    private bool GenChance()
    {
        // rndValue is 0 to 99, so a test of rndValue < 20 passes for 20 of 100 values, a 20%
        // chance.
        rndValue = Random.Range(0, 100);
        enemyType = EnemyType();

        // A sub block in row 28 or a time item in row 29, in any column, blocks a spawn this step.
        for (int i = 0; i < 17; i++)
        {
            if (subBlock.SubBlockExist[28, i]) // 방해블럭이 매우 인접할 때는 적 생성 안되도록 설정
            {
                return false;
            }
            if (timeItem.TimeItemExist[29, i]) // 시간회복 아이템이 최근에 설치된 경우
            {
                return false;
            }
        }

        // hidedEnemy가 비어있지 않을 때만 (비활성화된 오브젝트가 존재할 때)
        if (table.hidedEnemy[enemyType].Count > 0)
        {
            // No spawns while GenCount is in 2..11, 202..211, and so on up to 1802..1811; for
            // example, GenCount 205 matches i = 1 because 201 < 205 <= 211.
            for (int i = 0; i < 10; i++)
            {
                if (block.GenCount > i * 200 + 1  && block.GenCount <= i * 200 + 11)
                {
                    return false;
                }
            }

            // In normal mode the odds depend on the selected character: 20% for 0, 30% for 1, 10%
            // for 2 and 20% otherwise. Hard mode is 20% for all characters.
            if (!gm.play.hardMode.isHardMode)
            {
                if (data.table.gameData.currentCharacter == 0)
                {
                    if (rndValue < 20) { return true; }
                    else { return false; }
                }
                else if (data.table.gameData.currentCharacter == 1)
                {
                    if (rndValue < 30) { return true; }
                    else { return false; }
                }
                else if (data.table.gameData.currentCharacter == 2)
                {
                    if (rndValue < 10) { return true; }
                    else { return false; }
                }
                else
                {
                    if (rndValue < 20) { return true; }
                    else { return false; }
                }
            }
            else
            {
                if (rndValue < 20) { return true; }
                else { return false; }
            }
        }
        else
        {
            return false;
        }
    }

    // 적 종류 결정
    private int EnemyType()
    {
        // Character 4 always gets type 3. Otherwise normal mode maps GenCount 2..201 to type 0,
        // 202..401 to 1, 402..601 to 2 and 602..801 to 3; hard mode and any other GenCount give
        // type 4. For example, GenCount 450 gives i = 2 because 401 < 450 <= 601.
        if (gm.data.table.gameData.currentCharacter == 4)
        {
            return 3;
        }
        else
        { 
            if (!gm.play.hardMode.isHardMode)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (block.GenCount > i * 200 + 1 && block.GenCount <= i * 200 + 201)
                    {
                        return i;
                    }
                }
            }

            return 4;
        }

    }
    
    // 적 체력 초기화
    private int InitEnemyHP()
    {
        // Up to GenCount 1000, each 100-count band i (1..100 is i = 0) picks HP from i*25 to
        // i*25+49, since integer Random.Range excludes the maximum. GenCount 350 gives i = 3 and
        // HP 75..124; hard mode doubles both bounds, giving 150..249.
        if (block.GenCount <= 1000)
        {
            for (int i = 0; i < 10; i++)
            {
                if (block.GenCount >= i * 100 + 1 && block.GenCount < i * 100 + 101)
                {
                    if (!gm.play.hardMode.isHardMode)
                    {
                        return Random.Range(i * 25, i * 25 + 50);
                    }
                    else
                    {
                        return Random.Range(i * 25 * 2, (i * 25 + 50) * 2);
                    }
                }
            }
        }
        else if (block.GenCount > 1000 && block.GenCount <= 2000)
        {
            // Counts 1001..2000 use a lower floor of i*20: GenCount 1250 gives i = 12 and HP
            // 240..349, or 480..699 in hard mode.
            for (int i = 10; i < 20; i++)
            {
                if (block.GenCount >= i * 100 + 1 && block.GenCount < i * 100 + 101)
                {
                    if (!gm.play.hardMode.isHardMode)
                    {
                        return Random.Range(i * 20, i * 25 + 50);
                    }
                    else
                    {
                        return Random.Range(i * 20 * 2, (i * 25 + 50) * 2);
                    }

                }
            }

        }

        // Past 2000, or for a GenCount below 1, HP is 400..599, or 800..1199 in hard mode.
        if (!gm.play.hardMode.isHardMode)
        {
            return Random.Range(400, 600);
        }
        else
        {
            return Random.Range(800, 1200);
        }
    }
    
    // 적 회전값
    private Quaternion EnemyRotation()
    {
        // The enemy faces the default axis when the block direction is 0; otherwise it is turned
        // 90 degrees about Y.
        if (block.DirectionBuffer == 0)
        {
            return Quaternion.Euler(Vector3.zero);
        }
        else
        {
            return Quaternion.Euler(new Vector3(0, 90, 0));
        }
    }

    // 적 위치값
    private Vector3 EnemyPosition()
    {
        // Copies the local position of the most recently shown block.
        return table.shownBlockObj[table.shownBlockObj.Count - 1].transform.localPosition;
    }

    // 적 애니메이션
    private void Animation()
    {
        // Child 1 of the enemy holds the Animator.
        table.shownEnemy[passedEnemyCount].transform.GetChild(1).GetComponent<Animator>().SetTrigger("Damage");
    }

    // 적 표정 변화
    private void FacialAnim()
    {
        // A new hit restarts the timer so an earlier coroutine cannot put back the normal face
        // part way through; the face that coroutine held gets its normal texture back at once.
        if (co_facialAnim != null)
        {
            StopCoroutine(co_facialAnim);
            mat.SetTexture("Texture2D_2D5286EC", normalTex);
        }
        co_facialAnim = StartCoroutine(SetDamageFace());
    }

    private IEnumerator SetDamageFace()
    {
        // Both faces are looked up for the target's type, and mat, normalTex and damageTex are
        // kept in fields so FacialAnim can put the normal face back if this coroutine is stopped.
        // The material comes from the model at child 1, child 0.
        normalTex = TextureType(true);
        damageTex = TextureType(false);
        mat = table.shownEnemy[passedEnemyCount].transform.GetChild(1).GetChild(0).GetComponent<Renderer>().material;
        mat.SetTexture("Texture2D_2D5286EC", damageTex);
        yield return new WaitForSeconds(0.2f);
        mat.SetTexture("Texture2D_2D5286EC", normalTex);
    }

    private void SetNormalFace()
    {
        // Uses the same texture slot as SetDamageFace; the kill path calls this so the object
        // enters the pool with its normal face.
        normalTex = TextureType(true);
        mat = table.shownEnemy[passedEnemyCount].transform.GetChild(1).GetChild(0).GetComponent<Renderer>().material;
        mat.SetTexture("Texture2D_2D5286EC", normalTex);
    }

    private Texture TextureType(bool normalType)
    {
        // Types 0 to 4 map to the same index in the face arrays; any other value falls back to
        // index 0.
        if (normalType) // 평소 표정
        {
            switch (enemyTypeBuffer[passedEnemyCount])
            {
                case 0:
                    return table.enemyFaceNormal2D[0];

                case 1:
                    return table.enemyFaceNormal2D[1];

                case 2:
                    return table.enemyFaceNormal2D[2];
                
                case 3:
                    return table.enemyFaceNormal2D[3];

                case 4:
                    return table.enemyFaceNormal2D[4];

                default:
                    return table.enemyFaceNormal2D[0];
            }
        }
        else // 공격 받았을 때 표정
        {
            switch (enemyTypeBuffer[passedEnemyCount])
            {
                case 0:
                    return table.enemyFaceDamage2D[0];

                case 1:
                    return table.enemyFaceDamage2D[1];

                case 2:
                    return table.enemyFaceDamage2D[2];
                
                case 3:
                    return table.enemyFaceDamage2D[3];

                case 4:
                    return table.enemyFaceDamage2D[4];

                default:
                    return table.enemyFaceDamage2D[0];
            }
        }
    }
    
    // 적 움직임
    private void Move(int direction)
    {
        // An interrupted slide is finished first: killing the tween by id does not complete it or
        // run its callback, so ResetPivot is called directly with the previous direction.
        passEnemy = false;

        DOTween.Kill("moveEnemy");

        if (move != null)
        {
            ResetPivot(moveBuffer);
        }

        prt = table.enemyPrt.transform;

        // The parent slides one unit on X (direction 0) or Z (direction 1) over 0.08 s. The
        // callback then puts the parent back at zero and shifts every enemy by the same unit, so
        // nothing visibly jumps.
        if (direction == 0)
        {
            moveBuffer = 0;
            move = DOTween.Sequence().SetId("moveEnemy");
            move.Append(prt.DOLocalMoveX(-1, 0.08f).SetEase(Ease.Linear));
            move.AppendCallback(
                delegate { ResetPivot(direction); }
                );
        }
        else if (direction == 1)
        {
            moveBuffer = 1;
            move = DOTween.Sequence().SetId("moveEnemy");
            move.Append(prt.DOLocalMoveZ(-1, 0.08f).SetEase(Ease.Linear));
            move.AppendCallback(
                delegate { ResetPivot(direction); }
                );
        }

        // If any enemy sits in row 0 after this step's shift, the target index moves on to the
        // next enemy.
        for (int i = 0; i < 17; i++)
        {
            if (enemyExist[0, i])
            {
                passEnemy = true;
                break;
            }
        }

        if (passEnemy)
        {
            passedEnemyCount++;
        }

        moveCount++;
    }
    
    // Pivot 되돌리기
    private void ResetPivot(int direction)
    {
        // Clearing move lets Generate spawn again on the next step.
        move = null;
        table.enemyPrt.transform.localPosition = Vector3.zero;

        // Example for direction 0: an enemy at local x 5 under a parent at x -1 ends at local x 4
        // under a parent at 0, which is the same place.
        if (direction == 0)
        {
            for (int i = 0; i < table.shownEnemy.Count; i++)
            {
                x = table.shownEnemy[i].transform.localPosition.x;
                y = table.shownEnemy[i].transform.localPosition.y;
                z = table.shownEnemy[i].transform.localPosition.z;
                enemyPos.x = x - 1;
                enemyPos.y = y;
                enemyPos.z = z;

                enemy = table.shownEnemy[i];
                enemy.transform.localPosition = enemyPos;
            }
        }
        else if (direction == 1)
        {
            for (int i = 0; i < table.shownEnemy.Count; i++)
            {
                x = table.shownEnemy[i].transform.localPosition.x;
                y = table.shownEnemy[i].transform.localPosition.y;
                z = table.shownEnemy[i].transform.localPosition.z;
                enemyPos.x = x;
                enemyPos.y = y;
                enemyPos.z = z - 1;

                enemy = table.shownEnemy[i];
                enemy.transform.localPosition = enemyPos;
            }
        }
    }
    
    // 리스트에서 삭제
    void Remove(bool removeLast)
    {
        // Front removal does nothing during the first ten moves, then drops one flag per step.
        // When that flag marks a spawn, shownEnemy[0] is pooled with its parallel entries, and
        // passedEnemyCount drops by one because every later index shifts down.
        if (moveCount >= 10 && removeLast) // 플레이 중
        {
            if (enemyExistList[0])
            {
                enemyType = enemyTypeBuffer[0];
                enemy = table.shownEnemy[0];
                enemy.gameObject.SetActive(false);
                enemy.transform.SetParent(table.enemyPoolPrt.transform);
                enemy.transform.localPosition = outPos;

                table.hidedEnemy[enemyType].Add(enemy);
                table.shownEnemy.RemoveAt(0);
                enemyTypeBuffer.RemoveAt(0);
                enemyHP.RemoveAt(0);
                enemyMaxHP.RemoveAt(0);

                passedEnemyCount--;
            }

            enemyExistList.RemoveAt(0);
        }
        else if (!removeLast) // 적을 죽였을 때
        {
            // Kill removal pools the enemy at passedEnemyCount, removes the same index from all
            // four lists, and clears grid row 1.
            enemyType = enemyTypeBuffer[passedEnemyCount];
            enemy = table.shownEnemy[passedEnemyCount];
            enemy.gameObject.SetActive(false);
            enemy.transform.SetParent(table.enemyPoolPrt.transform);
            enemy.transform.localPosition = outPos;

            table.hidedEnemy[enemyType].Add(enemy);
            table.shownEnemy.RemoveAt(passedEnemyCount);
            enemyTypeBuffer.RemoveAt(passedEnemyCount);
            enemyHP.RemoveAt(passedEnemyCount);
            enemyMaxHP.RemoveAt(passedEnemyCount);

            for (int i = 0; i < 17; i++)
            {
                if (enemyExist[1, i])
                {
                    enemyExist[1, i] = false;
                }
            }

            enemyExistList[11] = false;

            // Kill totals are counted only in normal mode.
            if (!gm.play.hardMode.isHardMode)
            {
                AddKillData(enemyType);
            }
        }
    }

    // 도감 데이터 추가
    void AddKillData(int enemyType)
    {
        // killEnemy is indexed by enemy type.
        data.table.gameData.killEnemy[enemyType]++;
    }

    // 플레이에 필요한 값 리셋
    void Reset()
    {
        // Returns every shown enemy to the pool of its recorded type; enemyTypeBuffer is read
        // here, so it must still be filled.
        if (table.shownEnemy.Count > 0)
        {
            for (int i = 0; i < table.shownEnemy.Count; i++)
            {
                enemy = table.shownEnemy[i];
                enemy.gameObject.SetActive(false);
                enemy.transform.SetParent(table.enemyPoolPrt.transform);
                enemy.transform.localPosition = outPos;

                table.hidedEnemy[enemyTypeBuffer[i]].Add(enemy);
            }

            table.shownEnemy.Clear();
        }

    }

    // 하단 필드 값 가져오기
    void AdjustArrayVertical()
    {
        // Each row takes the one above it, walking upward so row i+1 is read before it is
        // overwritten. Row 0's old contents are dropped and row 29 is cleared for a new spawn.
        for (int i = 0; i < 30; i++)
        {
            for (int j = 0; j < 17; j++)
            {
                if (i < 29)
                {
                    enemyExist[i, j] = enemyExist[i + 1, j];
                }
                else if (i == 29)
                {
                    enemyExist[i, j] = false;
                }
            }
        }
    }

    // 좌우 필드 값 가져오기
    void AdjustArrayHorizontal(int direction)
    {
        // Direction 0 rotates every row one column left with wraparound, so [a, b, ..., q] becomes
        // [b, ..., q, a]; archive keeps old column 0 for the last slot.
        if (direction == 0)
        {
            for (int j = 0; j < 30; j++)
            {
                archive = enemyExist[j, 0];
                for (int i = 0; i < 17; i++)
                {
                    if (i < 16)
                    {
                        enemyExist[j, i] = enemyExist[j, i + 1];
                    }
                    else if (i == 16)
                    {
                        enemyExist[j, i] = archive;
                    }
                }
            }

        }
        else if (direction == 1)
        {
            // Direction 1 rotates right, walking down from column 16 so column i-1 is still
            // unchanged when copied; old column 16 goes to column 0.
            for (int j = 0; j < 30; j++)
            {
                archive = enemyExist[j, 16];
                for (int i = 16; i > -1; i--)
                {
                    if (i > 0)
                    {
                        enemyExist[j, i] = enemyExist[j, i - 1];
                    }
                    else if (i == 0)
                    {
                        enemyExist[j, i] = archive;
                    }
                }
            }
        }
    }
}
