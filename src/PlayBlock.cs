/*
 * Builds and scrolls a path of pooled block objects. Blocks are borrowed from per-type hidden
 * lists in the resource table, placed one unit beyond the previous block, and returned when they
 * drop off the back, while a 30-by-17 grid mirrors which cells hold blocks. Initialize lays down
 * the first 30 blocks. Each later step removes the oldest block once ten moves have passed, shifts
 * the grid, appends one block and tweens the parent one unit before shifting the blocks back.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayBlock : MonoBehaviour
{
    #region Object Class & GameObject, Value

    public ResourceTable table;

    bool[,] blockExist = new bool[30, 17]; // {y,x}

    /// <summary>
    /// Type of each shown block, kept index-aligned with table.shownBlockObj so that a block can go
    /// back to the hidden list of its own type.
    /// </summary>
    List<int> blockTypeBuffer = new List<int>();

    /// <summary>
    /// Length of the current straight run; BlockDirection forces a turn once it exceeds 7.
    /// </summary>
    int successionCount  = 0;
    int directionBuffer  = 0;
    /// <summary>
    /// Column of the newest block, starting at 8, the middle of 17 columns.
    /// </summary>
    int workingColumn    = 8;

    /// <summary>
    /// Row for the next block; it climbs to 29 during the initial fill and stays there, since each
    /// step frees row 29.
    /// </summary>
    int workingRow       = 0;
    /// <summary>
    /// Direction of the latest Move tween, used if that tween is killed before its callback runs.
    /// </summary>
    int moveBuffer       = 0;

    /// <summary>
    /// Remove waits until this reaches 10, so the shown list grows from 30 to 40 blocks before each
    /// step removes one block as it adds one.
    /// </summary>
    int moveCount = 0;
    int genCount = 0;

    Sequence move;
    GameObject block;
    Transform prt;
    float x, y, z;
    int rnd, blockType, blockDirection;
    bool selectComplete;
    Vector3 blockPosition = new Vector3(0, 0, 0);
    Vector3 outPos        = new Vector3(1000, 1000, 0);

    #endregion

    #region Initialize
    public void Initialize()
    {
        // Reset reads blockTypeBuffer, so it must run before the buffer is cleared.
        Reset();
        blockTypeBuffer.Clear();

        successionCount  = 0;
        directionBuffer  = 0;
        workingRow       = 0;
        workingColumn    = 8;

        moveBuffer       = 0;
        moveCount        = 0;
        genCount         = 0;
        move             = null;

        for(int i = 0; i < 30; i++)
        {
            for (int j = 0; j < 17; j++)
            {
                blockExist[i, j] = false;
            }
        }

        for (int i = 0; i < 30; i++)
        {
            Generate();
        }
    }
    #endregion

    #region Play Functions
    /// <summary>
    /// Advances only when notMove is false or kill is true. The grid is shifted up and sideways
    /// before Generate writes the new block into row 29.
    /// </summary>
    public void PlaySequence(int direction, bool notMove, bool kill)
    {
        if (!notMove || kill)
        {
            Remove();
            AdjustArrayVertical();
            AdjustArrayHorizontal(direction);
            Generate();
            Move(direction);
        }
    }
    public bool[,] BlockExist{get{return blockExist;}}
    public int GenCount{get{return genCount;}}
    public int DirectionBuffer{get{return directionBuffer;}}
    public int WorkingColumn{get{return workingColumn;}}
    public int MoveCount{get{return moveCount;}}
   
    void Generate()
    {
        blockType = BlockType();

        if (workingRow == 0)
        {
            blockExist[0, 8] = true;
            blockPosition = Vector3.zero;
        }
        else
        {
            blockDirection = BlockDirection();
            blockExist[workingRow, workingColumn] = true;
            // BlockPosition reads the last shown block, which is still the previous one because
            // the new object is only added below.
            blockPosition = BlockPosition(blockDirection);
        }

        table.shownBlockObj.Add(table.hidedBlockObj[blockType][0]);
        table.hidedBlockObj[blockType].RemoveAt(0);

        block = table.shownBlockObj[table.shownBlockObj.Count - 1];
        block.transform.SetParent(table.blockPrt.transform);
        block.transform.localPosition = blockPosition;
        block.SetActive(true);

        blockTypeBuffer.Add(blockType);
        // Capped at 29 so that later blocks land in the row the vertical shift has just cleared.
        if (workingRow < 30 && workingRow != 29)
        {
            workingRow++;
        }
        genCount++;
    }

    /// <summary>
    /// Keeps drawing until a type still has a hidden object, so the pool take in Generate has
    /// something to remove.
    /// </summary>
    int BlockType()
    {
        blockType = 0;
        selectComplete = false;

        do
        {
            blockType = Random.Range(0, table.blockObj.Length);

            if (table.hidedBlockObj[blockType].Count > 0)
            {
                selectComplete = true;
            }

        } while (!selectComplete);

        return blockType;
    }

    /// <summary>
    /// Direction 0 moves the working column down and 1 moves it up. The second block always takes
    /// 0; columns 4 or lower force 1, and columns 12 or higher force 0. In between, a draw below 3
    /// out of 0 to 9, or a run longer than 7, flips the direction; otherwise the direction repeats.
    /// Example: after eight 0-steps successionCount is 8, so the next call flips to 1 and the count
    /// ends at 1.
    /// </summary>
    int BlockDirection()
    {
        blockDirection = 0;
        rnd = Random.Range(0, 10);

        if (workingRow == 1)
        {
            blockDirection = 0;
            workingColumn--;
            
        }
        else if (workingColumn <= 4)
        {
            blockDirection = 1;
            if(directionBuffer == 0)
            {
                successionCount = 0;
            }
            workingColumn++;
        }
        else if (workingColumn >= 12)
        {
            blockDirection = 0;
            if(directionBuffer == 1)
            {
                successionCount = 0;
            }
            workingColumn--;
           
        }
        else
        {
            if(rnd < 3 || successionCount > 7)
            {
                if(directionBuffer == 0)
                {
                    blockDirection = 1;
                    workingColumn++;
                }
                else if(directionBuffer == 1)
                {
                    blockDirection = 0;
                    workingColumn--;
                }
                successionCount = 0;
            }
            else
            {
                blockDirection = directionBuffer;
                if(blockDirection == 0)
                {
                    workingColumn--;
                }
                else if(blockDirection == 1)
                {
                    workingColumn++;
                }
            }
        }
        
        directionBuffer = blockDirection;
        successionCount++;

        return blockDirection;
    }

    /// <summary>
    /// Direction 0 offsets the new block from the previous one by one unit along z; direction 1
    /// offsets it along x.
    /// </summary>
    Vector3 BlockPosition(int direction)
    {
        block = table.shownBlockObj[table.shownBlockObj.Count - 1];

        x = block.transform.localPosition.x;
        y = block.transform.localPosition.y;
        z = block.transform.localPosition.z;

        if (direction == 0)
        {
            blockPosition.x = x;
            blockPosition.y = y;
            blockPosition.z = z + 1;
        }
        if (direction == 1)
        {
            blockPosition.x = x + 1;
            blockPosition.y = y;
            blockPosition.z = z;
        }

        return blockPosition;
    }

    void Move(int direction)
    {
        DOTween.Kill("moveBlock");

        // A non-null move means the killed tween never ran its ResetPivot callback, so its shift
        // is applied here. The DOLocalMoveX and DOLocalMoveZ calls below tween to -1, not by -1,
        // so they need the parent back at zero.
        if (move != null) { ResetPivot(moveBuffer);}

        prt = table.blockPrt.transform;

        if (direction == 0)
        {
            moveBuffer = 0;
            move = DOTween.Sequence().SetId("moveBlock");
            move.Append(prt.DOLocalMoveX(-1, 0.08f).SetEase(Ease.Linear));
            move.AppendCallback(() => { ResetPivot(direction); });
        }
        else if (direction == 1)
        {
            moveBuffer = 1;
            move = DOTween.Sequence().SetId("moveBlock");
            move.Append(prt.DOLocalMoveZ(-1, 0.08f).SetEase(Ease.Linear));
            move.AppendCallback(() => { ResetPivot(direction); });
        }

        moveCount++;
    }

    /// <summary>
    /// Zeroes the parent and moves every shown block one unit back on the tweened axis, so nothing
    /// jumps on screen and the next tween starts from zero.
    /// </summary>
    void ResetPivot(int direction)
    {
        move = null;
        table.blockPrt.transform.localPosition = Vector3.zero;

        if (direction == 0)
        {
            for (int i = 0; i < table.shownBlockObj.Count; i++)
            {
                x = table.shownBlockObj[i].transform.localPosition.x;
                y = table.shownBlockObj[i].transform.localPosition.y;
                z = table.shownBlockObj[i].transform.localPosition.z;

                blockPosition.x = x - 1;
                blockPosition.y = y;
                blockPosition.z = z;

                block = table.shownBlockObj[i];
                block.transform.localPosition = blockPosition;
            }
        }
        else if (direction == 1)
        {
            for (int i = 0; i < table.shownBlockObj.Count; i++)
            {
                x = table.shownBlockObj[i].transform.localPosition.x;
                y = table.shownBlockObj[i].transform.localPosition.y;
                z = table.shownBlockObj[i].transform.localPosition.z;

                blockPosition.x = x;
                blockPosition.y = y;
                blockPosition.z = z - 1;

                block = table.shownBlockObj[i];
                block.transform.localPosition = blockPosition;
            }
        }
    }

    /// <summary>
    /// After the first 10 moves, returns the oldest block to its pool and drops the front entries
    /// of both parallel lists together.
    /// </summary>
    void Remove()
    {
        if (moveCount >= 10)
        {
            block = table.shownBlockObj[0];
            block.transform.SetParent(table.blockPoolPrt.transform);
            block.transform.localPosition = outPos;
            block.gameObject.SetActive(false);
            blockExist[0, 8] = false;

            table.hidedBlockObj[blockTypeBuffer[0]].Add(block);
            blockTypeBuffer.RemoveAt(0);

            table.shownBlockObj.RemoveAt(0);
        }
    }

    void Reset()
    {
        if (table.shownBlockObj.Count > 0)
        {
            for (int i = 0; i < table.shownBlockObj.Count; i++)
            {
                block = table.shownBlockObj[i];

                block.gameObject.SetActive(false);
                block.transform.SetParent(table.blockPoolPrt.transform);
                block.transform.localPosition = outPos;

                table.hidedBlockObj[blockTypeBuffer[i]].Add(block);
            }

            table.shownBlockObj.Clear();
        }
    }

    /// <summary>
    /// Row 0 takes the contents of row 1, and so on, and row 29 is emptied for the next block.
    /// </summary>
    void AdjustArrayVertical()
    {
        for (int y = 0; y < 30; y++)
        {
            for (int x = 0; x < 17; x++)
            {
                if (y < 29)
                {
                    blockExist[y, x] = blockExist[y + 1, x];
                }
                else if (y == 29)
                {
                    blockExist[y, x] = false;
                }
            }
        }
    }

    /// <summary>
    /// Rotates every row by one column with wraparound and moves workingColumn the same way. The
    /// edge column is held in buffer because it is overwritten before it is written to the other
    /// end.
    /// </summary>
    void AdjustArrayHorizontal(int direction)
    {
        if (direction == 0)
        {
            workingColumn--;
            for (int i = 0; i < 30; i++)
            {
                bool buffer = blockExist[i, 0];

                for (int j = 0; j < 17; j++)
                {
                    if (j < 16)
                    {
                        blockExist[i, j] = blockExist[i, j + 1];
                    }
                    else if (j == 16)
                    {
                        blockExist[i, j] = buffer;
                    }
                }
            }
        }
        else if (direction == 1)
        {
            workingColumn++;
            for (int i = 0; i < 30; i++)
            {
                bool buffer = blockExist[i, 16];

                for (int j = 16; j > -1; j--)
                {
                    if (j > 0)
                    {
                        blockExist[i, j] = blockExist[i, j - 1];
                    }
                    else if (j == 0)
                    {
                        blockExist[i, j] = buffer;
                    }
                }
            }
        }
    }
    #endregion


}
