/*
 * Keeps a health gauge on a tracking canvas for each shown enemy, mirroring PlayEnemy's
 * bookkeeping. shownEnemyGui is index-aligned with table.shownEnemy, a per-step flag list drives
 * front removals, and passedEnemyGuiCount follows the attacked enemy the same way passedEnemyCount
 * does. PlaySequence either refreshes the attacked gauge's hit count and fill, or advances: it
 * removes gauges, may spawn one, and tweens every gauge to where its enemy will be after the
 * slide. Tween targets are kept in positionBuffer so an interrupted move can be snapped to its
 * end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayEnemyGui : MonoBehaviour
{
    public ResourceTable table;
    public PlayEnemy enemy;
    public PlayCharacter character;

    private int moveCount;
    private int passedEnemyGuiCount;
    private List<bool> enemyGuiExistList = new List<bool>();
    /// <summary>
    /// Final canvas position for each gauge index during the pending move.
    /// </summary>
    private List<Vector2> positionBuffer = new List<Vector2>();
    /// <summary>
    /// Holds one sequence per gauge; it is non-null while a move is pending and is cleared by
    /// PosRefresh.
    /// </summary>
    private List<Sequence> move;

    private GameObject gui;
    private Camera cam;
    private Image progressFill;
    private Text countTxt;

    private float x;
    private float y;
    private float z;

    Vector2 outPos = new Vector3(2000f, 2000f);
    Vector2 worldToScreen = new Vector2(0f, 0f);
    Vector2 screenToRect = new Vector2(0f, 0f);
    Vector3 ownerPos = new Vector3(0f, 0f, 0f);
    Vector3 targetPos = new Vector3(0f, 0f, 0f);

    private int count;
    private int enemyHP;
    private int enemyMaxHP;
    private int playerDamage;
    private bool passEnemyGui;

    private RectTransform guiRect;

    public void Initialize()
    {
        // Reset runs first to pool any gauges left from a previous run; the 30 empty flags match
        // PlayEnemy's start.
        Reset();
        moveCount = 0;
        passedEnemyGuiCount = 0;
        move = null;
        enemyGuiExistList.Clear();
        positionBuffer.Clear();

        for (int i = 0; i < 30; i++)
        {
            enemyGuiExistList.Add(false);
        }
    }

    public void PlaySequence(int direction, bool attack, bool kill)
    {
        if (!attack || kill)
        {
            // The reserved positions follow the gauge list as it was before this step's removals
            // and spawn, so an unfinished move is settled first.
            if (move != null)
            {
                PosRefresh();
            }

            if (kill)
            {
                Remove(false);
            }

            Remove(true);
            Generate();
            Move(direction);
        }
        else if (attack)
        {
            SetGuiData(false);
        }
    }

    // 체력 게이지 생성
    private void Generate()
    {
        // The new gauge is placed at the screen point of the newest shown enemy, made the first
        // sibling under the gauge parent, and filled from the newest HP entry.
        if (GenChance())
        {
            // 월드 좌표를 화면 좌표로 변환
            Camera mainCam = table.mainCamera.GetComponent<Camera>();
            targetPos = table.shownEnemy[table.shownEnemy.Count - 1].transform.position;
            worldToScreen = RectTransformUtility.WorldToScreenPoint(mainCam, targetPos);

            // 화면 좌표를 해당 캔버스에 대한 좌표로 변환
            RectTransformUtility.ScreenPointToLocalPointInRectangle(table.trackingCanvas, worldToScreen, Camera.main, out screenToRect);

            GameObject newGui = table.hidedEnemyGui[0];
            newGui.GetComponent<RectTransform>().localPosition = screenToRect;
            newGui.transform.SetParent(table.enemyGUIPrt.transform);
            newGui.transform.SetSiblingIndex(0);
            newGui.SetActive(true);

            table.shownEnemyGui.Add(newGui);
            table.hidedEnemyGui.RemoveAt(0);
            SetGuiData(true);
            enemyGuiExistList.Add(true);
        }
        else
        {
            enemyGuiExistList.Add(false);
        }

    }

    // 체력 게이지 생성 확률 체크
    private bool GenChance()
    {
        // Returns true only if grid row 29 holds an enemy. PlayEnemy clears that row each step and
        // sets it only on a spawn, so a gauge follows a spawn made earlier in the same step.
        for (int i = 0; i < 17; i++)
        {
            if (enemy.EnemyExist[29, i])
            {
                return true;
            }
        }

        return false;
    }

    // 체력 게이지 데이터 세팅
    private void SetGuiData(bool generate)
    {
        // The number shown is the hits still needed. HP 130 with damage 50 gives 130 / 50 = 2,
        // plus 1 for the remainder, so 3; any HP at or below the damage shows 1 and uses the green
        // sprite and colour instead of orange.
        playerDamage = character.Damage;
        GameObject targetGui;

        if (generate)
        {
            targetGui = table.shownEnemyGui[table.shownEnemyGui.Count - 1];
            enemyHP = enemy.EnemyHP[enemy.EnemyHP.Count - 1];
            enemyMaxHP = enemy.EnemyMaxHP[enemy.EnemyMaxHP.Count - 1];
        }
        else
        {
            targetGui = table.shownEnemyGui[passedEnemyGuiCount];
            enemyHP = enemy.EnemyHP[passedEnemyGuiCount];
            enemyMaxHP = enemy.EnemyMaxHP[passedEnemyGuiCount];
        }

        countTxt = targetGui.transform.GetChild(2).GetComponent<Text>();
        progressFill = targetGui.transform.GetChild(1).GetComponent<Image>();

        if (enemyHP > playerDamage)
        {
            if (enemyHP % playerDamage == 0)
            {
                count = enemyHP / playerDamage;
            }
            else
            {
                count = enemyHP / playerDamage + 1;
            }

            targetGui.transform.GetChild(0).GetComponent<Image>().sprite = table.enemyGuiTexOrange;
            countTxt.color = new Color32(255, 143, 101, 255);
        }
        else
        {
            count = 1;
            targetGui.transform.GetChild(0).GetComponent<Image>().sprite = table.enemyGuiTexGreen;
            countTxt.color = new Color32(202, 230, 87, 255);
        }

        countTxt.text = count.ToString();

        // A new gauge starts full. Each hit lowers the current fill by damage over max HP, for
        // example 50 / 200 = 0.25, rather than recomputing it from HP.
        if (generate)
        {
            progressFill.fillAmount = 1f;
        }
        else
        {
            progressFill.fillAmount -= (float)playerDamage / enemyMaxHP;
        }
    }

    // 체력 게이지 움직임
    private void Move(int direction)
    {
        passEnemyGui = false;

        // Killing the tweens by id skips their PosRefresh callback, so pending positions are
        // snapped directly before new ones are reserved.
        DOTween.Kill("moveEnemyGui");
        if (move != null)
        {
            PosRefresh();
        }

        Camera mainCam = table.mainCamera.GetComponent<Camera>();

        for (int i = 0; i < table.shownEnemyGui.Count; i++)
        {
            // The first gauge starts a fresh sequence list; with no gauges, move stays as it was
            // and nothing is reserved.
            if (i == 0)
            {
                move = new List<Sequence>();
            }

            guiRect = table.shownEnemyGui[i].GetComponent<RectTransform>();
            ownerPos = table.shownEnemy[i].transform.position;
            x = ownerPos.x;
            y = ownerPos.y;
            z = ownerPos.z;

            // The target is the owner's current world position shifted one unit the way the enemy
            // parent slides, and raised 1.2 so the gauge sits above the enemy, then converted to
            // canvas space.
            if (direction == 0)
            {
                ownerPos.x = x - 1;
                ownerPos.y = y + 1.2f;
                ownerPos.z = z;
            }
            else if (direction == 1)
            {
                ownerPos.x = x;
                ownerPos.y = y + 1.2f;
                ownerPos.z = z - 1;
            }

            worldToScreen = RectTransformUtility.WorldToScreenPoint(mainCam, ownerPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(table.trackingCanvas, worldToScreen, Camera.main, out screenToRect);
            positionBuffer.Add(screenToRect);

            move.Add(DOTween.Sequence().SetId("moveEnemyGui"));
            move[i].Append(guiRect.DOLocalMove(screenToRect, 0.08f).SetEase(Ease.Linear));

            // Only the last sequence snaps all gauges to their reserved positions when it
            // finishes.
            if (i == table.shownEnemyGui.Count - 1)
            {
                move[table.shownEnemyGui.Count - 1].AppendCallback(
                    delegate { PosRefresh(); }
                    );
            }
        }

        // Same row-0 test as PlayEnemy.Move, keeping the two target indexes in step.
        for (int i = 0; i < 17; i++)
        {
            if (enemy.EnemyExist[0, i])
            {
                passEnemyGui = true;
                break;
            }
        }

        if (passEnemyGui)
        {
            passedEnemyGuiCount++;
        }

        moveCount++;
    }

    // 예약된 위치로 갱신
    private void PosRefresh()
    {
        // positionBuffer must hold an entry for every shown gauge; it is emptied afterwards so the
        // next move reserves afresh.
        move = null;

        for (int i = 0; i < table.shownEnemyGui.Count; i++)
        {
            guiRect = table.shownEnemyGui[i].GetComponent<RectTransform>();
            guiRect.localPosition = positionBuffer[i];
        }

        positionBuffer.Clear();
    }

    // 적 위치에 맞춰 체력 게이지 위치 동기화
    public void Sync()
    {
        // Places each gauge at once, without a tween, 1.2 above the enemy at the same index.
        cam = table.mainCamera.GetComponent<Camera>();

        for (int i = 0; i < table.shownEnemyGui.Count; i++)
        {
            ownerPos = table.shownEnemy[i].transform.position;
            x = ownerPos.x;
            y = ownerPos.y;
            z = ownerPos.z;
            ownerPos = new Vector3(x, y + 1.2f, z);

            worldToScreen = RectTransformUtility.WorldToScreenPoint(cam, ownerPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(table.trackingCanvas, worldToScreen, Camera.main, out screenToRect);
            table.shownEnemyGui[i].GetComponent<RectTransform>().localPosition = screenToRect;
        }
    }

    // 리스트에서 삭제
    void Remove(bool removeLast)
    {
        // Front removal follows PlayEnemy.Remove: after ten moves one flag is dropped per step,
        // and a set flag pools shownEnemyGui[0] and shifts the target index down.
        if (moveCount >= 10 && removeLast) // 플레이 중
        {
            if (enemyGuiExistList[0])
            {
                gui = table.shownEnemyGui[0];
                gui.gameObject.SetActive(false);
                gui.transform.SetParent(table.enemyGuiPoolPrt.transform);
                gui.GetComponent<RectTransform>().localPosition = outPos;

                table.hidedEnemyGui.Add(gui);
                table.shownEnemyGui.RemoveAt(0);

                passedEnemyGuiCount--;
            }

            enemyGuiExistList.RemoveAt(0);
        }
        else if (!removeLast) // 적을 죽였을 때
        {
            // A kill pools the gauge at passedEnemyGuiCount.
            gui = table.shownEnemyGui[passedEnemyGuiCount];
            gui.gameObject.SetActive(false);
            gui.transform.SetParent(table.enemyGuiPoolPrt.transform);
            gui.GetComponent<RectTransform>().localPosition = outPos;

            table.hidedEnemyGui.Add(gui);
            table.shownEnemyGui.RemoveAt(passedEnemyGuiCount);

            enemyGuiExistList[11] = false;
        }
    }

    // 플레이에 필요한 값 리셋
    void Reset()
    {
        // Pools every shown gauge off screen.
        for (int i = 0; i < table.shownEnemyGui.Count; i++)
        {
            gui = table.shownEnemyGui[i];
            gui.gameObject.SetActive(false);
            gui.transform.SetParent(table.enemyGuiPoolPrt.transform);
            gui.transform.GetComponent<RectTransform>().localPosition = outPos;

            table.hidedEnemyGui.Add(gui);
        }

        table.shownEnemyGui.Clear();
    }
}
