/*
 * Tracks collectible time items on a scrolling grid using a 30-by-17 boolean map, a per-step list
 * of spawn flags, and the shown objects with their types kept in spawn order. PlaySequence drives
 * one step: it recycles a collected or expired item, shifts the map one row toward row 0 and
 * rotates its columns by the move direction, may spawn a new item at the newest block, then tweens
 * the shared parent one unit and bakes that offset into the children. The shown list, the type
 * buffer and the true entries of the step list must stay in the same order, since removal finds
 * items by matching index.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;
using Color = UnityEngine.Color;
using AnyPortrait;

public class PlayTimeItem : MonoBehaviour
{
    // 게임마스터
    public GameMaster gm;
    // 리소스 테이블
    public ResourceTable table;
    // 플레이 블록
    public PlayBlock block;
    // 플레이 에너미
    public PlayEnemy enemy;
    // 플레이 코인
    public PlayCoin coin;

    /// <summary>
    /// Row 29 receives newly spawned items and row 0 is what Move checks to count passed items;
    /// columns 0 to 16 wrap around on horizontal moves.
    /// </summary>
    private bool[,] timeItemExist = new bool[30, 17];
    /// <summary>
    /// One entry per step, true when that step spawned an item. Initialize seeds 30 entries,
    /// Generate appends one per step and Remove(true) drops one once ten steps are done, so the
    /// length grows from 30 to 40 and then stays at 40.
    /// </summary>
    private List<bool> timeItemExistList = new List<bool>();
    /// <summary>
    /// Type of each shown item, index-aligned with table.shownTimeItemObj, used to return an item
    /// to the hidden pool of the same type.
    /// </summary>
    private List<int> timeItemTypeBuffer = new List<int>();

    /// <summary>
    /// Direction of the last tween, so a tween killed before its callback can still have its shift
    /// applied.
    /// </summary>
    private int moveBuffer = 0;
    /// <summary>
    /// Steps taken since Initialize; Remove(true) starts dropping step entries only when this has
    /// reached 10.
    /// </summary>
    private int moveCount = 0;
    /// <summary>
    /// Shown items that have reached row 0; removal treats it as the index of the first shown item
    /// that has not passed.
    /// </summary>
    private int passedTimeItemCount = 0;
    /// <summary>
    /// Running move tween, or null once its callback has run; Generate spawns nothing while it is
    /// non-null.
    /// </summary>
    private Sequence move = null;

    private GameObject timeItem;
    private Transform prt;

    private int type;
    private int rndValue;
    private bool passTimeItem;
    private bool archive;
    
    private float x;
    private float y;
    private float z;

    /// <summary>
    /// Scratch vector reused for each child's new position in ResetPivot.
    /// </summary>
    private Vector3 pivotPos = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Parking position for items returned to the pool.
    /// </summary>
    private Vector3 outPos = new Vector3(1000f, 1000f, 0f);

    public void Initialize()
    {
        // Reset must run before the type buffer is cleared, because it reads each item's type from
        // that buffer to pick its pool.
        Reset();
        timeItemTypeBuffer.Clear();

        moveBuffer = 0;
        moveCount = 0;
        passedTimeItemCount = 0;
        move = null;

        for (int i = 0; i < 30; i++)
            for (int j = 0; j < 17; j++)
                timeItemExist[i, j] = false;

        timeItemExistList.Clear();
        for (int i = 0; i < 30; i++)
        {
            timeItemExistList.Add(false);
        }
    }

    /// <summary>
    /// Nothing happens when there was an attack that did not kill; otherwise the whole step runs in
    /// this order.
    /// </summary>
    public void PlaySequence(int direction, bool earnTime, bool attack, bool kill)
    {
        if(!attack || kill)
        {
            // Removing the collected item clears row 1 before the vertical shift moves it into row
            // 0, so Move does not count that item as passed.
            if (earnTime)
                Remove(false);

            Remove(true);

            AdjustArrayVertical();
            AdjustArrayHorizontal(direction);

            Generate();
            Move(direction);
        }
    }

    /// <summary>
    /// Returns the live array itself, not a copy, so callers see and can change the map.
    /// </summary>
    public bool[,] TimeItemExist
    {
        get { return timeItemExist; }
    }

    public int PassedTimeItemCount
    {
        get { return passedTimeItemCount; }
    }

    private void Generate()
    {
        // Type 0 when GenCount minus one is a multiple of 100 (GenCount 1, 101, 201...), otherwise
        // type 1.
        type = TimeItemType();

        // GenChance runs first and draws a random number even when a move tween is still running;
        // either branch appends exactly one step entry, keeping the list in step with moves.
        if (GenChance(type) && move == null)
        {
            // Takes the first hidden object of this type, places it at the newest block and moves
            // it from the hidden list to the shown list.
            timeItem = table.hidedTimeItemObj[type][0];
            timeItem.transform.SetParent(table.timeItemPrt.transform);
            timeItem.transform.localPosition = TimeItemPosition();
            timeItem.transform.localRotation = Quaternion.identity;
            timeItem.SetActive(true);

            table.shownTimeItemObj.Add(timeItem);
            table.hidedTimeItemObj[type].RemoveAt(0);

            timeItemTypeBuffer.Add(type);
            timeItemExistList.Add(true);
            // The new item enters the last row at the block's working column.
            timeItemExist[29, block.WorkingColumn] = true;
        }
        else
        {
            timeItemExistList.Add(false);
        }
    }

    /// <summary>
    /// Returns false when the type's pool is empty. Otherwise GenCount 1, 101, 201... always spawn;
    /// GenCount 2 to 11, 202 to 211 and so on up to 1802 to 1811 never do; any other count spawns
    /// when the roll in 0 to 99 is below 10 (a 10 percent chance), and never in hard mode.
    /// </summary>
    private bool GenChance(int type)
    {
        rndValue = Random.Range(0, 100);

        if(table.hidedTimeItemObj[type].Count > 0)
        {
            if ((block.GenCount - 1) % 100 == 0)
                return true;

            for (int i = 0; i < 10; i++)
                if (block.GenCount > i * 200 + 1 && block.GenCount <= i * 200 + 11)
                    return false;

            if (rndValue < 10 && !gm.play.hardMode.isHardMode)
                return true;
            else
                return false;
        }
        else
        {
            return false;
        }
    }

    private int TimeItemType()
    {
        return ((block.GenCount - 1) % 100 == 0) ? 0 : 1;
    }

    private Vector3 TimeItemPosition()
    {
        // Uses the local position of the last entry in the shown block list, so at least one shown
        // block is expected.
        return table.shownBlockObj[table.shownBlockObj.Count - 1].transform.localPosition;
    }

    /// <summary>
    /// Kills any running move tween; if its callback never ran, the pending shift is applied first
    /// so items are not left a unit behind.
    /// </summary>
    private void Move(int direction)
    {
        passTimeItem = false;
        DOTween.Kill("moveTimeItem");
        if (move != null) ResetPivot(moveBuffer);

        prt = table.timeItemPrt.transform;

        // Tweens the parent to local -1 on X (direction 0) or Z (direction 1) over 0.08 s; the
        // callback then snaps the parent back to 0 and moves each child by -1, so a child at local
        // x 5 ends at 4 with no visible jump. Other directions start no tween.
        if (direction == 0)
        {
            moveBuffer = 0;

            move = DOTween.Sequence().SetId("moveTimeItem");
            move.Append(prt.DOLocalMoveX(-1f, 0.08f).SetEase(Ease.Linear));
            move.AppendCallback(() => ResetPivot(direction));
        }
        else if(direction == 1)
        {
            moveBuffer = 1;

            move = DOTween.Sequence().SetId("moveTimeItem");
            move.Append(prt.DOLocalMoveZ(-1f, 0.08f).SetEase(Ease.Linear));
            move.AppendCallback(() => ResetPivot(direction));
        }

        // After the map shift, any item in row 0 adds one passed item for this step, however many
        // columns hold one.
        for (int i = 0; i < 17; i++)
        {
            if (timeItemExist[0, i])
            {
                passTimeItem = true;
                break;
            }
        }

        if (passTimeItem) passedTimeItemCount++;

        moveCount++;
    }

    // 타임아이템을 다시 피봇 이동
    private void ResetPivot(int direction)
    {
        // Clearing move lets Generate spawn again and tells the next Move that no shift is
        // pending.
        move = null;

        // The parent returns to the origin, so each child is shifted by the same one unit to keep
        // its world position.
        table.timeItemPrt.transform.localPosition = Vector3.zero;

        if (direction == 0)
        {
            for (int i = 0; i < table.shownTimeItemObj.Count; i++)
            {
                x = table.shownTimeItemObj[i].transform.localPosition.x;
                y = table.shownTimeItemObj[i].transform.localPosition.y;
                z = table.shownTimeItemObj[i].transform.localPosition.z;

                pivotPos.x = x - 1f;
                pivotPos.y = y;
                pivotPos.z = z;

                timeItem = table.shownTimeItemObj[i];
                timeItem.transform.localPosition = pivotPos;
            }
        }
        else if (direction == 1)
        {
            for (int i = 0; i < table.shownTimeItemObj.Count; i++)
            {
                x = table.shownTimeItemObj[i].transform.localPosition.x;
                y = table.shownTimeItemObj[i].transform.localPosition.y;
                z = table.shownTimeItemObj[i].transform.localPosition.z;

                pivotPos.x = x;
                pivotPos.y = y;
                pivotPos.z = z - 1f;

                timeItem = table.shownTimeItemObj[i];
                timeItem.transform.localPosition = pivotPos;
            }
        }
    }

    private void Remove(bool removeLast)
    {
        // Once ten steps are done, the head step entry is dropped each step; if that entry was a
        // spawn, the oldest shown item at index 0 is returned to its pool.
        if (moveCount >= 10 && removeLast)
        {
            if (timeItemExistList[0])
            {
                type = timeItemTypeBuffer[0];

                timeItem = table.shownTimeItemObj[0];
                timeItem.gameObject.SetActive(false);
                timeItem.transform.SetParent(table.timeItemPoolPrt.transform);
                timeItem.transform.localPosition = outPos;

                table.hidedTimeItemObj[type].Add(timeItem);
                table.shownTimeItemObj.RemoveAt(0);

                timeItemTypeBuffer.RemoveAt(0);
                
                // Index 0 of the shown list has just been removed, so the passed count is lowered
                // to match.
                passedTimeItemCount--;
            }
            timeItemExistList.RemoveAt(0);
        }
        else if (!removeLast)
        {
            // Index passedTimeItemCount is the first shown item past the passed ones; with 2
            // passed items, for example, shown[2] is recycled as collected.
            type = timeItemTypeBuffer[passedTimeItemCount];

            timeItem = table.shownTimeItemObj[passedTimeItemCount];
            timeItem.gameObject.SetActive(false);
            timeItem.transform.SetParent(table.timeItemPoolPrt.transform);
            timeItem.transform.localPosition = outPos;

            table.hidedTimeItemObj[type].Add(timeItem);
            table.shownTimeItemObj.RemoveAt(passedTimeItemCount);

            timeItemTypeBuffer.RemoveAt(passedTimeItemCount);

            // Clears the whole of row 1, which the vertical shift then moves into row 0.
            for (int i = 0; i < 17; i++)
                if (timeItemExist[1, i])
                    timeItemExist[1, i] = false;

            // Marks step entry 11 false, so that entry recycles nothing when it later reaches the
            // head of the list.
            timeItemExistList[11] = false;
        }
    }

    /// <summary>
    /// Returns every shown item to the hidden pool of its buffered type and empties the shown list;
    /// the type buffer is left for the caller to clear.
    /// </summary>
    private void Reset()
    {
        if (table.shownTimeItemObj.Count > 0)
        {
            for (int i = 0; i < table.shownTimeItemObj.Count; i++)
            {
                timeItem = table.shownTimeItemObj[i];
                timeItem.gameObject.SetActive(false);
                timeItem.transform.SetParent(table.timeItemPoolPrt.transform);
                timeItem.transform.localPosition = outPos;

                table.hidedTimeItemObj[timeItemTypeBuffer[i]].Add(timeItem);
            }
            table.shownTimeItemObj.Clear();
        }
    }

    /// <summary>
    /// Moves every row one step toward row 0 (row i takes row i+1) and empties row 29 for the next
    /// spawn.
    /// </summary>
    private void AdjustArrayVertical()
    {
        for (int i = 0; i < 30; i++)
        {
            for (int j = 0; j < 17; j++)
            {
                if (i < 29)     // 1 ~ 29 까지 i-1 에다 i의 배열 수치를 전달, 마지막만 예외
                {
                    timeItemExist[i, j] = timeItemExist[i + 1, j];
                }
                else if (i == 29)
                {
                    timeItemExist[i, j] = false;    // 마지막 row는 false로 초기화
                }
            }
        }
    }

    /// <summary>
    /// Rotates each row one column with wrap-around: direction 0 moves values toward column 0, so a
    /// true in column 0 lands in column 16; direction 1 does the reverse, so column 16 lands in
    /// column 0.
    /// </summary>
    private void AdjustArrayHorizontal(int direction)
    {
        if (direction == 0)
        {
            for (int i = 0; i < 30; i++)
            {
                archive = timeItemExist[i, 0];

                for (int j = 0; j < 17; j++)
                {
                    if (j < 16)     // 1 ~ 16 까지 j-1 에다 j의 배열 수치를 전달, 마지막만 예외
                    {
                        timeItemExist[i, j] = timeItemExist[i, j + 1];
                    }
                    else if (j == 16)   // 마지막은 아카이브한 첫번째 column에 해당하는 element
                    {
                        timeItemExist[i, j] = archive;
                    }
                }
            }
        }
        else if (direction == 1)
        {
            for (int i = 0; i < 30; i++)
            {
                archive = timeItemExist[i, 16];

                for (int j = 16; j > -1; j--)
                {
                    if (j > 0)     // 15 ~ 0 까지 j+1 에다 j의 배열 수치를 전달, 첫번째만 예외
                    {
                        timeItemExist[i, j] = timeItemExist[i, j - 1];
                    }
                    else if (j == 0)    // 첫번째는 아카이브한 마지막 column에 해당하는 element
                    {
                        timeItemExist[i, j] = archive;
                    }
                }
            }
        }
    }
}
