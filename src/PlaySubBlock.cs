/*
 * Keeps extra sub block shapes next to the main blocks. Each play step shifts a 30 by 17 occupancy
 * grid one row down and one column sideways. It then looks for a bend shape in the main block grid
 * and, when room, timing and a pooled object allow, places a matching sub block and marks its
 * cells. Shown objects come from per-case pools in the resource table and return to them first-in
 * first-out, with subBlockTypeBuffer kept parallel to table.shownSubBlockObj. Each visual move is
 * a short parent tween finished by ResetPivot, and a pending move also blocks generation.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;

public class PlaySubBlock : MonoBehaviour
{
    public ResourceTable table;
    public PlayBlock block;
    private int workingColumn = 0;
    /// <summary>
    /// Column offsets of the four bend shapes in the main block grid, read from row 29 downward by
    /// CheckCase; each one starts and ends at offset 0.
    /// </summary>
    int[] caseLT0 = new int[]{0, 1, 2, 3, 2, 1, 0};
    int[] caseLT1 = new int[]{0, 1, 2, 3, 4, 3, 2, 1, 0};
    int[] caseRT0 = new int[]{0, -1, -2, -3, -2, -1, 0};
    int[] caseRT1 = new int[]{0, -1, -2, -3, -4, -3, -2, -1, 0};
    /// <summary>
    /// Columns the sub block fills, relative to workingColumn, written from row 28 upward. The
    /// 5-entry arrays match caseRowSize 23 (rows 28 to 24). The 7-entry arrays match caseRowSize 21
    /// (rows 28 to 22).
    /// </summary>
    private int[] caseLT0_Ref = new int[]{-1, -2, -3, -2, -1};
    private int[] caseLT1_Ref = new int[]{-1, -2, -3, -2, -3, -2, -1};
    private int[] caseRT0_Ref = new int[]{1, 2, 3, 2, 1};
    private int[] caseRT1_Ref = new int[]{1, 2, 3, 2, 3, 2, 1};
    /// <summary>
    /// Occupancy grid indexed [row, column]; PlayLogic reads row 1 at columns 7 and 9.
    /// </summary>
    private bool[,] subBlockExist = new bool[30,17];
    /// <summary>
    /// One entry per play step. Initialize fills 30 falses, each Generate appends one, and Remove
    /// drops the front once moveCount reaches 10, so the list grows to 40 and then keeps that
    /// length. A true entry at the front makes Remove recycle the oldest shown sub block.
    /// </summary>
    private List<bool> subBlockExistList = new List<bool>();
    /// <summary>
    /// Case number of each shown sub block, in the same order as table.shownSubBlockObj, so each
    /// block goes back to the pool it came from.
    /// </summary>
    private List<int> subBlockTypeBuffer = new List<int>();
    private int moveBuffer = 0;
    private int moveCount = 0;
    /// <summary>
    /// Non-null from Move until ResetPivot runs; Check refuses to generate while it is set, and
    /// moveBuffer holds the direction that ResetPivot still owes.
    /// </summary>
    private Sequence move;
    private Vector3 genPos = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 resetPos = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 outPos = new Vector3(1000, 1000, 0.0f);
    private GameObject subBlock;
    private Transform prt;
    private int[] caseRef;
    private int type;
    private int caseNum;
    private int caseRowSize;
    private int caseColumn;
    private float x, y, z;
    private bool itemExist;
    private bool clearExist;
    private bool archive;

    public void Initialize()
    {
        Reset();
        // Cleared only after Reset, because Reset reads the case of each shown object from this
        // buffer.
        subBlockTypeBuffer.Clear();
        //reset
        workingColumn = 0;

        moveBuffer = 0;
        moveCount = 0;
        move = null;

        //sub block existance
        for(int scanY=0; scanY<30; scanY++)
        {
            for(int scanX=0; scanX<17; scanX++)
            {
                subBlockExist[scanY,scanX] = false;
            }
        }

        subBlockExistList.Clear();
        for(int scanList=0; scanList<30; scanList++)
        {
            subBlockExistList.Add(false);
        }
    }

    public bool[,] SubBlockExist
    {
        get {return subBlockExist;}
    }

    public void PlaySequence(int direction, bool notMove, bool kill)
    {
        // Skipped only when notMove is true and kill is false. The grid is shifted before
        // Generate, so the check and the write see the grid as it stands after this step's shift.
        if(!notMove || kill)
        {
            Remove();
            AdjustArrayVertical();
            AdjustArrayHorizontal(direction);
            Generate();
            Move(direction);
        } 
    }

    private void Generate()
    {
        caseNum = CheckCase();
        if(Check())
        {
            genPos = SubBlockPosition();
            // Takes the first pooled object of this case and places it at the newest main block's
            // local position.
            subBlock = table.hidedSubBlockObj[caseNum][0];
            subBlock.transform.SetParent(table.subBlockPrt.transform);
            subBlock.transform.localPosition = genPos;
            subBlock.gameObject.SetActive(true);
            table.hidedSubBlockObj[caseNum].RemoveAt(0);
            table.shownSubBlockObj.Add(subBlock);

            subBlockTypeBuffer.Add(caseNum);
            WriteArray(caseNum);
            // Appends this step's entry as false and sets the entry before it to true; the else
            // branch appends the same false entry, so every step adds exactly one.
            subBlockExistList.Add(false);
            subBlockExistList[(subBlockExistList.Count)-2] = true;
        }
        else
        {
            subBlockExistList.Add(false);
        }
    }

    private void WriteArray(int caseNum)
    {
        switch(caseNum)
        {
            case 0: 
                caseRowSize = 23;
                caseRef = caseLT0_Ref;
                break;
            case 1:
                caseRowSize = 21;
                caseRef = caseLT1_Ref;
                break;
            case 2:
                caseRowSize = 23;
                caseRef = caseRT0_Ref;
                break;
            case 3:
                caseRowSize = 21;
                caseRef = caseRT1_Ref;
                break;
            default: 
                caseRowSize = 23;
                caseRef = caseLT0_Ref;
                break;
        }

        // Example: case 0 with workingColumn 10 marks rows 28 to 24 at columns 9, 8, 7, 8, 9.
        for(int writeY=28; writeY>caseRowSize; writeY--)
        {
            caseColumn = workingColumn + caseRef[28 - writeY];
            subBlockExist[writeY,caseColumn] = true;
        }
    }

    private Vector3 SubBlockPosition()
    {
        subBlock = table.shownBlockObj[table.shownBlockObj.Count - 1];
        genPos = subBlock.transform.localPosition;
        return genPos;
    }

    private bool Check()
    {
        // All of these must hold: a shape was found, no move is pending, GenCount is outside a
        // reset window, the top rows are empty and the case's pool has an object. The checks stop
        // at the first failure.
        if(caseNum < 4 && move == null && CheckResetPoint() && CheckExist(caseNum) && CheckPool(caseNum)) return true;
        else return false;
    }

    private bool CheckPool(int caseNum)
    {
        itemExist = false;
        if(table.hidedSubBlockObj[caseNum].Count > 0) itemExist = true;
        return itemExist;
    }

    private bool CheckExist(int caseNum)
    {
        clearExist = false;
        // Cases 1 and 3 scan rows 29 to 23, cases 0 and 2 rows 29 to 21. Any set cell returns
        // false at once. Reaching column 16 of a clear row leaves the result true. WriteArray sets
        // the shared caseRowSize again before it writes.
        if(caseNum == 1 || caseNum == 3) caseRowSize = 22;
        else caseRowSize = 20;
        
        for(int scanY=29; scanY>caseRowSize; scanY--)
        {
            for(int scanX=0; scanX<17; scanX++)
            {
                if(!subBlockExist[scanY,scanX])
                {
                    if(scanX == 16) clearExist = true;
                }
                else
                {
                    clearExist = false;
                    return clearExist;
                }
            }
        }
        return clearExist;
    }

    private bool CheckResetPoint()
    {
        if(block.GenCount >= 10)
        {
        // Below 10 generated blocks there is no restriction. Otherwise generation stops within 10
        // of a multiple of 100: GenCount 195 (95) and 210 (10) block it, 215 passes.
        if(block.GenCount%100 >= 90 || block.GenCount%100 <= 10) return false;
        }
        return true;
    }

    /// <summary>
    /// Scans columns 4 to 12, top row downward, for a bend shape in the main blocks. The check
    /// order, LT0, LT1, RT0, RT1, decides which shape wins. workingColumn is taken from the last
    /// matched cell.
    /// </summary>
    private int CheckCase()
    {   
        caseNum = 4;
        // scanX runs from 4 to 12, so offsets of up to 4 stay within columns 0 to 16. Each pattern
        // stops at its first missing cell, and because every pattern ends at offset 0,
        // workingColumn equals scanX. Example: LT0 at scanX 6 needs blocks in rows 29 to 23 at
        // columns 6, 7, 8, 9, 8, 7, 6.
        for(int scanX=4; scanX<13; scanX++)
        {
            for(int scanY=29; scanY>22; scanY--)
            {
                caseColumn = scanX + caseLT0[29 - scanY];
                if(block.BlockExist[scanY, caseColumn])
                {
                    if(scanY == 23)
                    {
                        caseNum = 0;
                        workingColumn = caseColumn;
                        return caseNum;
                    }
                }
                else
                {
                    caseNum = 4;
                    break;
                }
            }

            for(int scanY=29; scanY>20; scanY--)
            {
                caseColumn = scanX + caseLT1[29 - scanY];
                if(block.BlockExist[scanY, caseColumn])
                {
                    if(scanY == 21)
                    {
                        caseNum = 1;
                        workingColumn = caseColumn;
                        return caseNum;
                    }
                }
                else
                {
                    caseNum = 4;
                    break;
                } 
            }

            for(int scanY=29; scanY>22; scanY--)
            {
                caseColumn = scanX + caseRT0[29 - scanY];
                if(block.BlockExist[scanY, caseColumn])
                {
                    if(scanY == 23)
                    {
                        caseNum = 2;
                        workingColumn = caseColumn;
                        return caseNum;
                    }
                }
                else
                {
                    caseNum = 4;
                    break;
                }
            }

            for(int scanY=29; scanY>20; scanY--)
            {
                caseColumn = scanX + caseRT1[29 - scanY];
                if(block.BlockExist[scanY, caseColumn])
                {
                    if(scanY == 21)
                    {
                        caseNum = 3;
                        workingColumn = caseColumn;
                        return caseNum;
                    }
                }
                else
                {
                    caseNum = 4;
                    break;
                }
            }
        }
        return caseNum;
    }

    private void Move(int direction)
    {
        // Kill stops the old tween without running its callback, so a still-pending ResetPivot is
        // applied here with the old direction; otherwise that step's one-unit shift would be lost.
        DOTween.Kill("moveSubBlock");
        if(move != null) ResetPivot(moveBuffer);

        prt = table.subBlockPrt.transform;

        // Direction 0 slides the parent to local x -1 and direction 1 to local z -1 over 0.08 s;
        // any other value starts no tween and leaves move null.
        if(direction == 0)
        {
            moveBuffer = 0;
            move = DOTween.Sequence().SetId("moveSubBlock");
            move.Append(prt.DOLocalMoveX(-1, 0.08f).SetEase(Ease.Linear));
            move.AppendCallback(() => ResetPivot(direction));
        }
        else if(direction == 1)
        {
            moveBuffer = 1;
            move = DOTween.Sequence().SetId("moveSubBlock");
            move.Append(prt.DOLocalMoveZ(-1, 0.08f).SetEase(Ease.Linear));
            move.AppendCallback(() => ResetPivot(direction));
        }

        // Counted on every call, whatever the direction; Remove starts recycling once this reaches
        // 10.
        moveCount++;
    }

    private void ResetPivot(int direction)
    {
        move = null;
        // Moves the tween's offset into the children: after a finished tween, a child at local x 5
        // under a parent at x -1 becomes x 4 under a parent at 0, keeping its place on screen.
        table.subBlockPrt.transform.localPosition = Vector3.zero;
        if(direction == 0)
        {
            for(int cnt=0; cnt<table.shownSubBlockObj.Count; cnt++)
            {
                x = table.shownSubBlockObj[cnt].transform.localPosition.x;
                y = table.shownSubBlockObj[cnt].transform.localPosition.y;
                z = table.shownSubBlockObj[cnt].transform.localPosition.z;
                resetPos.x = x - 1;
                resetPos.y = y;
                resetPos.z = z;
                subBlock = table.shownSubBlockObj[cnt];
                subBlock.transform.localPosition = resetPos;
            }
        }
        else if(direction == 1)
        {
            for(int cnt=0; cnt<table.shownSubBlockObj.Count; cnt++)
            {
                x = table.shownSubBlockObj[cnt].transform.localPosition.x;
                y = table.shownSubBlockObj[cnt].transform.localPosition.y;
                z = table.shownSubBlockObj[cnt].transform.localPosition.z;
                resetPos.x = x;
                resetPos.y = y;
                resetPos.z = z - 1;
                subBlock = table.shownSubBlockObj[cnt];
                subBlock.transform.localPosition = resetPos;
            }
        }
    }

    private void Remove()
    {
        // Nothing is removed during the first ten moves. After that, each step drops the front
        // list entry and, when it is true, returns the oldest shown object to the pool of its
        // recorded case.
        if(moveCount >= 10)
        {
            if(subBlockExistList[0] == true)
            {
                type = subBlockTypeBuffer[0];
                subBlock = table.shownSubBlockObj[0];
                subBlock.gameObject.SetActive(false);
                subBlock.transform.SetParent(table.subBlockPoolPrt.transform);
                subBlock.transform.localPosition = outPos;
                table.hidedSubBlockObj[type].Add(subBlock);
                table.shownSubBlockObj.RemoveAt(0);
                subBlockTypeBuffer.RemoveAt(0);
            }
            subBlockExistList.RemoveAt(0);
        }
    }

    private void Reset()
    {
        if(table.shownSubBlockObj.Count > 0)
        {
            for(int cnt=0; cnt<table.shownSubBlockObj.Count; cnt++)
            {
                subBlock = table.shownSubBlockObj[cnt];
                subBlock.gameObject.SetActive(false);
                subBlock.transform.SetParent(table.subBlockPoolPrt.transform);
                subBlock.transform.localPosition = outPos;
                table.hidedSubBlockObj[subBlockTypeBuffer[cnt]].Add(subBlock);
            }
            table.shownSubBlockObj.Clear();
        }
    }

    private void AdjustArrayVertical()
    {
        for(int scanY=0; scanY<30; scanY++)
        {
            for(int scanX=0; scanX<17; scanX++)
            {
                // Rows move down by one: row 0 is dropped, each row takes the one above it and row
                // 29 is cleared. The ascending loop reads each row before it is overwritten.
                if(scanY < 29) subBlockExist[scanY,scanX] = subBlockExist[scanY+1,scanX];
                else if(scanY == 29) subBlockExist[scanY,scanX] = false;
            }
        }
    }

    private void AdjustArrayHorizontal(int direction)
    {
        // Direction 0 shifts every row one column left and direction 1 one column right, wrapping
        // the edge column round to the other side. Together with the vertical shift, a cell at row
        // 1 column 7 ends at row 0 column 8 for direction 1.
        if(direction == 0)
        {
            for(int scanY=0; scanY<30; scanY++)
            {
                archive = subBlockExist[scanY,0];
                for(int scanX=0; scanX<17; scanX++)
                {
                    if(scanX < 16) subBlockExist[scanY,scanX] = subBlockExist[scanY,scanX+1];
                    else if(scanX == 16) subBlockExist[scanY,scanX] = archive;
                }
            }
        }
        else if(direction == 1)
        {
            for(int scanY=0; scanY<30; scanY++)
            {
                archive = subBlockExist[scanY,16];
                for(int scanX=16; scanX>-1; scanX--)
                {
                    if(scanX > 0) subBlockExist[scanY,scanX] = subBlockExist[scanY,scanX-1];
                    else if(scanX == 0) subBlockExist[scanY,scanX] = archive;
                }
            }
        }
    }
}
