/*
 * Places and recycles decorative pieces beside the rows of the play field. Pieces come from
 * per-type pools in the ResourceTable, and decoBlockTypeBuffer stays aligned index for index with
 * table.shownDecoBlockObj so each piece can go back to the pool of its own type. Initialize
 * returns all shown pieces and builds rows 0 to 27. After that, each PlaySequence call that goes
 * ahead recycles the oldest piece once ten moves have passed, adds a piece for row 27 and slides
 * the parent one unit on X or Z. DecoBlockType picks each piece's type and which of its two
 * children to hide from the block and sub-block grids around the row; a few types make Generate
 * rebuild the last rows instead. The slide is a DOTween sequence whose end returns the parent to
 * zero and shifts every piece by the same unit.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayDecoBlock : MonoBehaviour
{
    /// <summary>
    /// Holds the pools: hidedDecoBlockObj is indexed by type, which DecoBlockType keeps within 0 to
    /// 18, and each entry lists idle objects of that type; shownDecoBlockObj lists placed pieces in
    /// the order they were added.
    /// </summary>
    public ResourceTable table;

    /// <summary>
    /// Type of each shown piece, at the same index as in table.shownDecoBlockObj; every add and
    /// remove below touches both lists together so pieces return to the right pool.
    /// </summary>
    public List<int> decoBlockTypeBuffer = new List<int>();

    private int workingRow;
    private int workingColumn = 8;

    /// <summary>
    /// Source of the BlockExist and SubBlockExist grids that DecoBlockType reads.
    /// </summary>
    public PlayController play;

    /// <summary>
    /// Shared result of DecoBlockType: [0] is the type, which picks the pool, and [1] says which
    /// children to hide (0 child 0, 1 child 1, 2 both, 3 none). DecoBlockType fills and returns
    /// this same array, so each call overwrites the previous result.
    /// </summary>
    private int[] decoBlockTypeOption = new int[2];

    /// <summary>
    /// Scratch position reused for placing pieces and for the per-piece shift in ResetPivot.
    /// </summary>
    private Vector3 decoBlockPosition = new Vector3(0, 0, 0);
    /// <summary>
    /// Local position given to every piece that goes back to the pool.
    /// </summary>
    private Vector3 outPos = new Vector3(1000, 1000, 0);

    /// <summary>
    /// Direction of the last slide started by Move, used to finish that slide's shift if a new
    /// slide interrupts it.
    /// </summary>
    private int moveBuffer;
    /// <summary>
    /// Count of Move calls since Initialize; Remove recycles nothing until it reaches 10.
    /// </summary>
    private int moveCount;

    /// <summary>
    /// Net count of pieces placed since Initialize: a normal Generate adds one, and
    /// Generate_Exception takes seven away and adds eight. DecoBlockPosition uses it to tell the
    /// initial 28 rows from later inserts.
    /// </summary>
    private int genCount;
    /// <summary>
    /// Distance from row 27 of the row that Generate_Exception is rebuilding.
    /// </summary>
    private int rowOffset;

    /// <summary>
    /// Slide in progress; ResetPivot sets it to null once its shift is applied, so a non-null value
    /// in Move means a shift is still owed.
    /// </summary>
    private Sequence move;

    private GameObject decoBlock;
    /// <summary>
    /// Parent transform that the slide tween moves.
    /// </summary>
    private Transform prt;

    /// <summary>
    /// Scratch copies of a piece's local position, used in ResetPivot.
    /// </summary>
    private float x;
    private float y;
    private float z;

    private int rnd;

    private int decoBlockDirection;
    private bool selectComplete;

    /// <summary>
    /// Reset runs before the buffer is cleared because it reads decoBlockTypeBuffer to find each
    /// piece's pool. The 28 calls then build rows 0 to 27, and each Generate call, normal or
    /// exception, adds one net piece, so the lists end with 28 entries and genCount ends at 28.
    /// </summary>
    public void Initialize()
    {
        Reset();

        decoBlockTypeBuffer.Clear();

        workingRow = 0;
        workingColumn = 8;
        moveBuffer = 0;
        moveCount = 0;
        genCount = 0;

        // Clearing the reference keeps the next Move from applying a leftover shift through
        // ResetPivot.
        move = null;

        // 초기 데코블록 만들기
        for (int i = 0; i < 28; i++)
        {
            Generate(i);
        }
    }

    /// <summary>
    /// Does nothing when notMove is set, unless kill is also set. The order is Remove, then
    /// Generate(27), then Move, so the new piece is already in shownDecoBlockObj when the slide
    /// ends and ResetPivot shifts it with the rest. For the first ten calls Remove takes nothing,
    /// so the shown count grows from 28 to 38 and then stays there, one removed and one added per
    /// call.
    /// </summary>
    public void PlaySequence(int direction, bool notMove, bool kill)
    {
        if (!notMove || kill)
        {
            Remove();
            Generate(27);
            Move(direction);
        }
    }

    /// <summary>
    /// Builds one piece for a row. Types 2, 6, 7, 11, 16 and 18 are not placed here; they trigger
    /// Generate_Exception, which rebuilds the last eight rows instead.
    /// </summary>
    private void Generate(int row)
    {
        // The returned array is the decoBlockTypeOption field itself, so this assignment only
        // keeps the same reference.
        decoBlockTypeOption = DecoBlockType(row);

        if(decoBlockTypeOption[0] == 2 || decoBlockTypeOption[0] == 6 || decoBlockTypeOption[0] == 7
            || decoBlockTypeOption[0] == 11 || decoBlockTypeOption[0] == 16 || decoBlockTypeOption[0] == 18)
        {
            Generate_Exception();
        }
        else
        {
            // During the initial build the piece takes the position of shownBlockObj[row]; after
            // that it takes shownBlockObj[Count - 3] (see DecoBlockPosition).
            decoBlockPosition = DecoBlockPosition(row);

            table.shownDecoBlockObj.Add(table.hidedDecoBlockObj[decoBlockTypeOption[0]][0]);                    // 선택된 인덱스의 오브젝트를 표시 리스트에 추가
            table.hidedDecoBlockObj[decoBlockTypeOption[0]].RemoveAt(0);                                        // 선택된 인덱스의 오브젝트는 숨김 리스트에서 삭제

            // The piece just moved across is the last shown entry.
            decoBlock = table.shownDecoBlockObj[table.shownDecoBlockObj.Count - 1];

            // Parenting under decoBlockPrt makes the piece follow the slide tween started in Move.
            decoBlock.transform.SetParent(table.decoBlockPrt.transform);
            decoBlock.transform.localPosition = decoBlockPosition;

            // Children are hidden by index: 0 hides child 0, 1 hides child 1, 2 hides both, and
            // any other value (3 by default) leaves both on. Every return to the pool turns both
            // children back on, so a piece never keeps an earlier setting.
            if (decoBlockTypeOption[1] == 0)
            {
                // 왼쪽 블럭만 끄기
                decoBlock.transform.GetChild(0).transform.gameObject.SetActive(false);
            }
            else if (decoBlockTypeOption[1] == 1)
            {
                // 오른쪽 블럭만 끄기
                decoBlock.transform.GetChild(1).transform.gameObject.SetActive(false);
            }
            else if (decoBlockTypeOption[1] == 2)
            {
                decoBlock.transform.GetChild(0).transform.gameObject.SetActive(false);
                decoBlock.transform.GetChild(1).transform.gameObject.SetActive(false);
            }

            decoBlock.SetActive(true);                                    // 표시
            decoBlockTypeBuffer.Add(decoBlockTypeOption[0]);              // 선택된 타입을 버퍼에 추가
            // Incremented only here and in Generate_Exception; DecoBlockPosition switches to
            // insert positions once this reaches 28.
            genCount++;
        }
    }

    /// <summary>
    /// Takes back the seven newest pieces and lays eight rows, 20 to 27, in their place, a net gain
    /// of one piece just like a normal Generate. Types from DecoBlockType are placed here as given,
    /// including those that send Generate here, because this path does not check for them again.
    /// </summary>
    private void Generate_Exception()
    {
        for (int i = 0; i < 7; i++)
        {
            // Takes the newest piece on each pass, so the seven pieces go back newest first, and
            // the list, buffer and genCount all drop together.
            decoBlock = table.shownDecoBlockObj[table.shownDecoBlockObj.Count - 1];
            decoBlock.transform.SetParent(table.decoBlockPoolPrt.transform);
            decoBlock.transform.localPosition = outPos;
            decoBlock.gameObject.SetActive(false);
            //양쪽 블록 켜기
            decoBlock.transform.GetChild(0).gameObject.SetActive(true);
            decoBlock.transform.GetChild(1).gameObject.SetActive(true);

            // The pool is picked by the buffer's last entry, which is this piece's type because
            // the two lists stay aligned.
            table.hidedDecoBlockObj[decoBlockTypeBuffer[decoBlockTypeBuffer.Count - 1]].Add(decoBlock);
            decoBlockTypeBuffer.RemoveAt(decoBlockTypeBuffer.Count - 1);
            table.shownDecoBlockObj.RemoveAt(table.shownDecoBlockObj.Count - 1);

            genCount--;
        }

        for (int i = 0; i < 8; i++)
        {
            // rowOffset goes from 7 down to 0, so rows 20 through 27 are filled oldest first and list
            // order matches row order.
            rowOffset = 7 - i;

            // Each of rows 20 to 27 is classified again, in that order, from the current block and
            // sub-block grids.
            decoBlockTypeOption = DecoBlockType(27 - rowOffset);
            // Positions come from the end of the shown block list, offset by 3 and then rowOffset. For
            // example, rowOffset = 7 reads element Count - 10.
            decoBlockPosition = table.shownBlockObj[table.shownBlockObj.Count - 3 - rowOffset].transform.localPosition;

            table.shownDecoBlockObj.Add(table.hidedDecoBlockObj[decoBlockTypeOption[0]][0]);                    // 선택된 인덱스의 오브젝트를 표시 리스트에 추가
            table.hidedDecoBlockObj[decoBlockTypeOption[0]].RemoveAt(0);                                        // 선택된 인덱스의 오브젝트는 숨김 리스트에서 삭제

            decoBlock = table.shownDecoBlockObj[table.shownDecoBlockObj.Count - 1];

            decoBlock.transform.SetParent(table.decoBlockPrt.transform);
            decoBlock.transform.localPosition = decoBlockPosition;

            // Same child-hiding rule as in Generate.
            if (decoBlockTypeOption[1] == 0)
            {
                // 왼쪽 블럭만 끄기
                decoBlock.transform.GetChild(0).transform.gameObject.SetActive(false);
            }
            else if (decoBlockTypeOption[1] == 1)
            {
                // 오른쪽 블럭만 끄기
                decoBlock.transform.GetChild(1).transform.gameObject.SetActive(false);
            }
            else if (decoBlockTypeOption[1] == 2)
            {
                decoBlock.transform.GetChild(0).transform.gameObject.SetActive(false);
                decoBlock.transform.GetChild(1).transform.gameObject.SetActive(false);
            }

            decoBlock.SetActive(true);                                    // 표시
            decoBlockTypeBuffer.Add(decoBlockTypeOption[0]);              // 선택된 타입을 버퍼에 추가
            // Eight adds against seven removals leave genCount one higher than on entry.
            genCount++;
        }
    }

    /// <summary>
    /// Classifies a row from the blocks and sub-blocks around its first occupied column and returns
    /// the shared decoBlockTypeOption array. Rules go from most to least specific. Rows 2 and up
    /// first test patterns spanning rows row-2 to row+2 and return as soon as one matches.
    /// Otherwise rows 1 and up test rows row-1 and row+1, and row 0 starts from type 3 with no
    /// children hidden. A chosen type whose pool is empty is swapped for a random type that still
    /// has an object.
    /// </summary>
    private int[] DecoBlockType(int row)                    // 타입 정하기
    {
        // 생성할 데코블럭의 타입을 선정하는 함수
        decoBlockTypeOption[0] = 0;                            // 타입
        // These defaults, type 0 with both children shown, stand when a row of 1 or more matches
        // none of the rules below.
        decoBlockTypeOption[1] = 3;                              // 방향

        workingRow = row;       // 생성할 행

        // 비어있지 않은 블록에서 인덱스 추출하기
        for (int i = 0; i < 17; i++)
        {
            // If the row has no block, workingColumn keeps its value from the previous call, or 8
            // after Initialize.
            if (play.block.BlockExist[workingRow, i])
            {
                workingColumn = i;      // 비어있지않은 블록의 인덱스 번호 추출
                break;                  // 첫 번째 열만 검사 (검사 후 탈출)
            }
        }

        // 양 옆 블록의 인덱스 번호 추출
        int right;
        int subRight;
        int superSubRight;
        int left;
        int subLeft;
        int superSubLeft;
        // Columns wrap around 17. For example, with workingColumn = 16: right = 0, subRight = 1,
        // superSubRight = 2. With workingColumn = 0: left = 16, subLeft = 15.
        right = (workingColumn + 1) > 16 ? 0 + ((workingColumn + 1) - 17) : workingColumn + 1;
        // A single subtraction or addition of 17 is enough for offsets up to 3 because
        // workingColumn is always within 0 to 16.
        subRight = (workingColumn + 2) > 16 ? 0 + ((workingColumn + 2) - 17) : workingColumn + 2;
        superSubRight = (workingColumn + 3) > 16 ? 0 + ((workingColumn + 3) - 17) : workingColumn + 3;
        left = (workingColumn - 1) < 0 ? 17 + (workingColumn - 1) : workingColumn - 1;
        subLeft = (workingColumn - 2) < 0 ? 17 + (workingColumn - 2) : workingColumn - 2;
        superSubLeft = (workingColumn - 3) < 0 ? 17 + (workingColumn - 3) : workingColumn - 3;

        // Each outer test below matches one diagonal arrangement of blocks at rows row-2 to row+2
        // around workingColumn, and only the first outer test that holds gets its inner tests
        // checked. The inner tests read sub-blocks beside the column to pick the type and hidden
        // child. A match returns at once, so the random fallback at the end is not applied to
        // these results. An outer match with no inner match falls through to the row 1 rules.
        if(workingRow >= 2)
        {
            // 개천
            if (play.block.BlockExist[workingRow + 2, workingColumn] && play.block.BlockExist[workingRow + 1, right] &&
                play.block.BlockExist[workingRow - 1, left] && play.block.BlockExist[workingRow - 2, subLeft])
            {
                // Inner tests are tried in order and the first that holds wins, so a layout
                // matching several of them gets the earliest type.
                if (play.subBlock.SubBlockExist[workingRow, subRight] && play.subBlock.SubBlockExist[workingRow - 1, superSubLeft])
                {
                    decoBlockTypeOption[0] = 6;                                                                 // 개천 (여백 중앙 + 여백 오른쪽)
                    decoBlockTypeOption[1] = 1;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, right] && play.subBlock.SubBlockExist[workingRow - 1, superSubLeft])
                {
                    decoBlockTypeOption[0] = 15;                                                                // 개천 (여백 중앙 + 여백 왼쪽)
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, superSubLeft])
                {
                    decoBlockTypeOption[0] = 9;                                                                 // 여백 중앙 (왼쪽)
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
            }
            // 위 아래 여백 중앙
            else if (play.block.BlockExist[workingRow + 2, subRight] && play.block.BlockExist[workingRow + 1, right] &&
                play.block.BlockExist[workingRow - 1, left] && play.block.BlockExist[workingRow - 2, workingColumn])
            {
                // The enclosing test runs only when the first pattern fails. It shares the row+1
                // right and row-1 left blocks but needs row+2 two columns right and row-2 in the
                // same column.
                if (play.subBlock.SubBlockExist[workingRow + 1, superSubRight] && play.subBlock.SubBlockExist[workingRow, subLeft])
                {
                    decoBlockTypeOption[0] = 6;                                                                 // 개천 (여백 중앙 + 우측)
                    decoBlockTypeOption[1] = 0;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, left] && play.subBlock.SubBlockExist[workingRow + 1, superSubRight])
                {
                    decoBlockTypeOption[0] = 18;                                                                // 개천 (여백 중앙 + 여백 우측)
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, superSubRight])
                {
                    decoBlockTypeOption[0] = 2;                                                                 // 여백 중앙 (우측)
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
            }
            // 위 여백 중앙
            else if (play.block.BlockExist[workingRow + 2, workingColumn] && play.block.BlockExist[workingRow + 1, left] &&
                play.block.BlockExist[workingRow - 1, right] && play.block.BlockExist[workingRow - 2, subRight])
            {
                // The enclosing test has the opposite slope, with row+1 to the left and row-1 to
                // the right of workingColumn.
                if (play.subBlock.SubBlockExist[workingRow, subLeft] && play.subBlock.SubBlockExist[workingRow - 1, superSubRight])
                {
                    decoBlockTypeOption[0] = 7;                                                                 // 위 여백 중앙 + 아래 여백 우측
                    decoBlockTypeOption[1] = 0;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, left] && play.subBlock.SubBlockExist[workingRow - 1, superSubRight])
                {
                    decoBlockTypeOption[0] = 17;                                                                // 양쪽 여백 중앙
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, superSubRight])
                {
                    decoBlockTypeOption[0] = 5;                                                                 // 여백 중앙 (우측)
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
            }
            // 아래 여백 중앙
            else if (play.block.BlockExist[workingRow + 2, subLeft] && play.block.BlockExist[workingRow + 1, left] &&
                play.block.BlockExist[workingRow - 1, right] && play.block.BlockExist[workingRow - 2, workingColumn])
            {
                // The enclosing test is the opposite-slope counterpart of the second pattern, with
                // row+2 two columns left and row-2 in the same column.
                if (play.subBlock.SubBlockExist[workingRow + 1, superSubLeft] && play.subBlock.SubBlockExist[workingRow, subRight])
                {
                    decoBlockTypeOption[0] = 16;                                                                 // 아래 여백 중앙 + 위 여백 좌측
                    decoBlockTypeOption[1] = 1;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, right] && play.subBlock.SubBlockExist[workingRow + 1, superSubLeft])
                {
                    decoBlockTypeOption[0] = 16;                                                                // 양쪽 여백 중앙
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, superSubLeft])
                {
                    decoBlockTypeOption[0] = 11;                                                                 // 여백 중앙 (좌측)
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
            }
            // 아래 여백 중앙
            else if (play.block.BlockExist[workingRow + 2, subRight] && play.block.BlockExist[workingRow + 1, right] &&
                play.block.BlockExist[workingRow - 1, left] && play.block.BlockExist[workingRow - 2, subLeft])
            {
                // The enclosing test is a straight diagonal. For example, with workingColumn = 5
                // blocks must exist at (row+2, 7), (row+1, 6), (row-1, 4) and (row-2, 3); it is
                // reached only if the first two patterns fail.
                if (play.subBlock.SubBlockExist[workingRow + 1, superSubRight] && play.subBlock.SubBlockExist[workingRow - 1, superSubLeft])
                {
                    decoBlockTypeOption[0] = 6;                                                                 // 개천 (여백 중앙 + 여백 우측) 대각선방향
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow, subRight] && play.subBlock.SubBlockExist[workingRow - 1, superSubLeft])
                {
                    decoBlockTypeOption[0] = 6;                                                                 // 개천 (여백 중앙 + 아래 여백 우측) 대각선방향
                    decoBlockTypeOption[1] = 1;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, superSubRight] && play.subBlock.SubBlockExist[workingRow, subLeft])
                {
                    decoBlockTypeOption[0] = 6;                                                                 // 개천 (여백 중앙 + 우측) 대각선방향
                    decoBlockTypeOption[1] = 0;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, superSubLeft] && play.subBlock.SubBlockExist[workingRow - 1, right])
                {
                    decoBlockTypeOption[0] = 15;                                                                 // 개천 (여백 중앙 + 여백 우측) 대각선방향
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, left] && play.subBlock.SubBlockExist[workingRow + 1, superSubRight])
                {
                    decoBlockTypeOption[0] = 18;                                                                 // 개천 (여백 중앙 + 여백 좌측) 대각선방향
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, superSubLeft])
                {
                    decoBlockTypeOption[0] = 9;                                                                 // 여백 중앙 (우측) 대각선방향
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, superSubRight])
                {
                    decoBlockTypeOption[0] = 2;                                                                 // 여백 중앙 (좌측) 대각선방향
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
            }
            // 위 여백 중앙
            else if (play.block.BlockExist[workingRow + 2, subLeft] && play.block.BlockExist[workingRow + 1, left] &&
                play.block.BlockExist[workingRow - 1, right] && play.block.BlockExist[workingRow - 2, subRight])
            {
                // The enclosing test is the straight diagonal on the opposite slope. With
                // workingColumn = 5 it needs blocks at columns 3, 4, 6 and 7 for rows row+2,
                // row+1, row-1 and row-2.
                if (play.subBlock.SubBlockExist[workingRow + 1, superSubLeft] && play.subBlock.SubBlockExist[workingRow - 1, superSubRight])
                {
                    decoBlockTypeOption[0] = 7;                                                                 // 여백 중앙 (우측) 대각선방향
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow, subLeft] && play.subBlock.SubBlockExist[workingRow - 1, superSubRight])
                {
                    decoBlockTypeOption[0] = 7;                                                                 // 위 여백 중앙 + 아래 여백 우측 대각선방향
                    decoBlockTypeOption[1] = 0;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, superSubLeft] && play.subBlock.SubBlockExist[workingRow, subRight])
                {
                    decoBlockTypeOption[0] = 7;                                                                 // 위 여백 중앙 + 아래 여백 우측 대각선방향
                    decoBlockTypeOption[1] = 1;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, superSubRight] && play.subBlock.SubBlockExist[workingRow - 1, left])
                {
                    decoBlockTypeOption[0] = 17;                                                                 // 양쪽 여백 중앙 대각선방향
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, right] && play.subBlock.SubBlockExist[workingRow + 1, superSubLeft])
                {
                    decoBlockTypeOption[0] = 16;                                                                 // 아래 여백 중앙 + 위 여백 좌측 대각선방향
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, superSubRight])
                {
                    decoBlockTypeOption[0] = 5;                                                                 // 여백 중앙 (좌측) 대각선방향
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, superSubLeft])
                {
                    decoBlockTypeOption[0] = 11;                                                                 // 여백 중앙 (우측) 대각선방향
                    decoBlockTypeOption[1] = 3;
                    return decoBlockTypeOption;
                }
            }
        }

        // Reached for row 1, and for higher rows that returned nothing above. These rules read
        // only rows row+1 and row-1 and do not return, so their result still goes through the pool
        // check at the end.
        if (workingRow >= 1)
        {
            // 개천
            if (play.block.BlockExist[workingRow + 1, right] && play.block.BlockExist[workingRow - 1, left])
            {
                // The enclosing test needs the row+1 block on the right and the row-1 block on the
                // left. Sub-blocks two columns away in this row, or one column away in the
                // neighbouring rows, decide the type and which child to hide.
                if (play.subBlock.SubBlockExist[workingRow, subRight] && play.subBlock.SubBlockExist[workingRow, subLeft])
                {
                    decoBlockTypeOption[0] = 0;                                                                // 양쪽 여백 중앙
                    decoBlockTypeOption[1] = 2;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, right] && play.subBlock.SubBlockExist[workingRow, subLeft])
                {
                    decoBlockTypeOption[0] = 4;                                                                 // 우측 이음블록 + 좌측 여백 중앙
                    decoBlockTypeOption[1] = 0;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, left] && play.subBlock.SubBlockExist[workingRow, subRight])
                {
                    decoBlockTypeOption[0] = 8;                                                                 // 좌측 이음블록 + 우측 여백 중앙
                    decoBlockTypeOption[1] = 1;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, left] && play.subBlock.SubBlockExist[workingRow - 1, right])
                {
                    decoBlockTypeOption[0] = 14;                                                                 // 양쪽 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else if (play.subBlock.SubBlockExist[workingRow, subLeft])
                {
                    decoBlockTypeOption[0] = 9;                                                                 // 여백 중앙 (왼쪽)
                    decoBlockTypeOption[1] = 0;
                }
                else if (play.subBlock.SubBlockExist[workingRow, subRight])
                {
                    decoBlockTypeOption[0] = 1;                                                                 // 여백 중앙 (오른쪽)
                    decoBlockTypeOption[1] = 1;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, right])
                {
                    decoBlockTypeOption[0] = 1;                                                                 // 우측 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, left])
                {
                    decoBlockTypeOption[0] = 8;                                                                 // 좌측 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else
                {
                    decoBlockTypeOption[0] = 0;                                                                 // 이음블록만
                    decoBlockTypeOption[1] = 3;
                }
            }
            else if (play.block.BlockExist[workingRow + 1, left] && play.block.BlockExist[workingRow - 1, right])
            {
                if (play.subBlock.SubBlockExist[workingRow, subLeft] && play.subBlock.SubBlockExist[workingRow, subRight])
                {
                    decoBlockTypeOption[0] = 0;                                                                // 양쪽 여백 중앙
                    decoBlockTypeOption[1] = 2;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, left] && play.subBlock.SubBlockExist[workingRow, subRight])
                {
                    decoBlockTypeOption[0] = 8;                                                                 // 우측 이음블록 + 좌측 여백 중앙
                    decoBlockTypeOption[1] = 1;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, right] && play.subBlock.SubBlockExist[workingRow, subLeft])
                {
                    decoBlockTypeOption[0] = 4;                                                                 // 좌측 이음블록 + 우측 여백 중앙
                    decoBlockTypeOption[1] = 0;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, right] && play.subBlock.SubBlockExist[workingRow - 1, left])
                {
                    decoBlockTypeOption[0] = 14;                                                                 // 양쪽 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else if (play.subBlock.SubBlockExist[workingRow, subRight])
                {
                    decoBlockTypeOption[0] = 3;                                                                 // 여백 중앙 (왼쪽)
                    decoBlockTypeOption[1] = 1;
                }
                else if (play.subBlock.SubBlockExist[workingRow, subLeft])
                {
                    decoBlockTypeOption[0] = 3;                                                                 // 여백 중앙 (오른쪽)
                    decoBlockTypeOption[1] = 0;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, left])
                {
                    decoBlockTypeOption[0] = 10;                                                                  // 우측 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, right])
                {
                    decoBlockTypeOption[0] = 4;                                                                 // 좌측 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else
                {
                    decoBlockTypeOption[0] = 3;                                                                 // 이음블록만
                    decoBlockTypeOption[1] = 3;
                }
            }
            else if (play.block.BlockExist[workingRow + 1, right] && play.block.BlockExist[workingRow - 1, right])
            {
                if (play.subBlock.SubBlockExist[workingRow + 1, left] && play.subBlock.SubBlockExist[workingRow - 1, left])
                {
                    decoBlockTypeOption[0] = 14;                                                                 // 양쪽 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, left])
                {
                    decoBlockTypeOption[0] = 1;                                                                 // 좌측 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, left])
                {
                    decoBlockTypeOption[0] = 4;                                                                 // 우측 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else
                {
                    decoBlockTypeOption[0] = 13;                                                                 // 이음블록만
                    decoBlockTypeOption[1] = 3;
                }
            }
            else if (play.block.BlockExist[workingRow + 1, left] && play.block.BlockExist[workingRow - 1, left])
            {
                if (play.subBlock.SubBlockExist[workingRow + 1, right] && play.subBlock.SubBlockExist[workingRow - 1, right])
                {
                    decoBlockTypeOption[0] = 14;                                                                 // 양쪽 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else if (play.subBlock.SubBlockExist[workingRow - 1, right])
                {
                    decoBlockTypeOption[0] = 10;                                                                 // 좌측 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else if (play.subBlock.SubBlockExist[workingRow + 1, right])
                {
                    decoBlockTypeOption[0] = 8;                                                                 // 우측 이음블록
                    decoBlockTypeOption[1] = 3;
                }
                else
                {
                    decoBlockTypeOption[0] = 12;                                                                 // 이음블록만
                    decoBlockTypeOption[1] = 3;
                }
            }
        }

        // Row 0 is skipped by both rule sets above, which read row-1, and always starts as type 3
        // with no children hidden.
        if (workingRow == 0)
        {
            decoBlockTypeOption[0] = 3;                                                                 // 이음블록만
            decoBlockTypeOption[1] = 3;
        }

        // 블랭크블럭 생성확률
        if (table.hidedDecoBlockObj[decoBlockTypeOption[0]].Count <= 0)
        {
            // Random.Range with int bounds excludes 19, so types 0 to 18 are drawn until one has
            // an idle object; the loop ends only if at least one pool is non-empty. The flag in
            // [1] is kept, and a drawn type may be one that sends Generate to Generate_Exception.
            do
            {
                decoBlockTypeOption[0] = Random.Range(0, 19);
            } while (table.hidedDecoBlockObj[decoBlockTypeOption[0]].Count <= 0);
        }

        return decoBlockTypeOption;                            // 결정된 방향 리턴
    }

    /// <summary>
    /// While fewer than 28 pieces are counted, the row number indexes shownBlockObj directly, so
    /// row 5 takes shownBlockObj[5]'s position. After that each new piece is for row 27 and takes
    /// the third-last shown block, the same element Generate_Exception uses for row 27.
    /// </summary>
    private Vector3 DecoBlockPosition(int row)
    {
        if(genCount < 28)
        {
            return table.shownBlockObj[row].transform.localPosition;      // 배열 순서
        }
        else
        {
            return table.shownBlockObj[table.shownBlockObj.Count - 3].transform.localPosition;      // 삽입 시퀀스
        }
    }

    /// <summary>
    /// Kills a running slide without completing it. If that slide had not reached its callback yet,
    /// its whole shift is applied now with ResetPivot(moveBuffer), so a slide killed halfway at X =
    /// -0.5 still ends with every piece moved by one unit. The new tween sends decoBlockPrt to
    /// local X = -1 (direction 0) or Z = -1 (direction 1) over 0.08 seconds. Because the parent
    /// always starts from zero, that target is a one-unit shift. Any other direction starts no
    /// slide but still counts toward moveCount.
    /// </summary>
    private void Move(int direction)                         // 움직이기
    {
        DOTween.Kill("moveDecoBlock", false);
        if (move != null) ResetPivot(moveBuffer);
        prt = table.decoBlockPrt.transform;

        if (direction == 0)
        {
            // Recorded before the tween starts, so a later Move knows which axis the pending shift
            // belongs to.
            moveBuffer = 0;
            move = DOTween.Sequence().SetId("moveDecoBlock")
                .Append(prt.DOLocalMoveX(-1f, 0.08f).SetEase(Ease.Linear))
                .AppendCallback(() =>
                {
                    // Runs when the tween ends, swapping the parent's offset for an equal shift of
                    // every piece.
                    ResetPivot(direction);
                });
        }
        else if (direction == 1)
        {
            moveBuffer = 1;
            move = DOTween.Sequence().SetId("moveDecoBlock")
                .Append(prt.DOLocalMoveZ(-1f, 0.08f).SetEase(Ease.Linear))
                .AppendCallback(() =>
                {
                    ResetPivot(direction);
                });
        }
        moveCount++;
    }

    /// <summary>
    /// Puts the parent back at zero and moves each shown piece by -1 on X (direction 0) or Z
    /// (direction 1), so pieces stay where the finished slide left them. Clearing move first marks
    /// the shift as applied. Example: a piece at local (3, 0, 5) with direction 1 ends at (3, 0,
    /// 4).
    /// </summary>
    private void ResetPivot(int direction)
    {
        move = null;
        table.decoBlockPrt.transform.localPosition = Vector3.zero;

        if (direction == 0)
        {
            for (int i = 0; i < table.shownDecoBlockObj.Count; i++)
            {
                x = table.shownDecoBlockObj[i].transform.localPosition.x;
                y = table.shownDecoBlockObj[i].transform.localPosition.y;
                z = table.shownDecoBlockObj[i].transform.localPosition.z;

                decoBlockPosition.x = x - 1f;
                decoBlockPosition.y = y;
                decoBlockPosition.z = z;

                decoBlock = table.shownDecoBlockObj[i];
                decoBlock.transform.localPosition = decoBlockPosition;
            }
        }
        else if (direction == 1)
        {
            for (int i = 0; i < table.shownDecoBlockObj.Count; i++)
            {
                x = table.shownDecoBlockObj[i].transform.localPosition.x;
                y = table.shownDecoBlockObj[i].transform.localPosition.y;
                z = table.shownDecoBlockObj[i].transform.localPosition.z;

                decoBlockPosition.x = x;
                decoBlockPosition.y = y;
                decoBlockPosition.z = z - 1f;

                decoBlock = table.shownDecoBlockObj[i];
                decoBlock.transform.localPosition = decoBlockPosition;
            }
        }
    }

    /// <summary>
    /// Recycles the oldest piece, at index 0, once moveCount reaches 10. PlaySequence calls this
    /// before Move increments moveCount, so the first ten calls remove nothing and the eleventh
    /// removes the first piece. The pool comes from decoBlockTypeBuffer[0], and both lists drop
    /// their first entry together to stay aligned.
    /// </summary>
    private void Remove()
    {
        if (moveCount >= 10)
        {
            decoBlock = table.shownDecoBlockObj[0];
            decoBlock.transform.SetParent(table.decoBlockPoolPrt.transform);
            decoBlock.transform.localPosition = outPos;
            decoBlock.gameObject.SetActive(false);
            //양쪽 블록 켜기
            decoBlock.transform.GetChild(0).gameObject.SetActive(true);
            decoBlock.transform.GetChild(1).gameObject.SetActive(true);

            table.hidedDecoBlockObj[decoBlockTypeBuffer[0]].Add(decoBlock);
            decoBlockTypeBuffer.RemoveAt(0);
            table.shownDecoBlockObj.RemoveAt(0);
        }
    }

    /// <summary>
    /// Returns every shown piece to the pool of its buffered type, turning both children back on
    /// and parking it at outPos. It clears shownDecoBlockObj but not decoBlockTypeBuffer, which
    /// Initialize clears next, after this loop has read it.
    /// </summary>
    private void Reset()
    {
        if (table.shownDecoBlockObj.Count > 0)
        {
            for (int i = 0; i < table.shownDecoBlockObj.Count; i++)
            {
                decoBlock = table.shownDecoBlockObj[i];

                decoBlock.gameObject.SetActive(false);
                //양쪽 블록 켜기
                decoBlock.transform.GetChild(0).gameObject.SetActive(true);
                decoBlock.transform.GetChild(1).gameObject.SetActive(true);
                decoBlock.transform.SetParent(table.decoBlockPoolPrt.transform);
                decoBlock.transform.localPosition = outPos;
                // Indexes the buffer with the same i as the shown list, relying on the two lists
                // being aligned.
                table.hidedDecoBlockObj[decoBlockTypeBuffer[i]].Add(decoBlock);
            }

            table.shownDecoBlockObj.Clear();
        }
    }
}
