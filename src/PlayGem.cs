/*
 * Tracks gems on a 30-row by 17-column grid that shifts one row per step, and keeps pooled gem
 * objects in step with it. In each step, PlaySequence may remove a collected gem, then drops the
 * oldest step entry. It then shifts the grid down and rotates it sideways, maybe spawns a gem in
 * row 29, and slides the gem parent. Gem objects move between the table's hidden and shown lists,
 * with shown gems kept oldest first. gemExistList holds one flag per step, so the oldest object is
 * pooled when its entry reaches the head. Gems spawn only in hard mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayGem : MonoBehaviour
{
	// Set in inspector
	public GameMaster gm;
	public ResourceTable table;
	public PlayBlock block;
	public PlayEnemy enemy;
	public PlayTimeItem timeItem;
	public DataController data;
	
    /// <summary>
    /// Indexed [row, column]; rows shift toward 0 each step, so gems appear in row 29 and count as
    /// passed in row 0.
    /// </summary>
    private bool[,] gemExist = new bool[30, 17];
    /// <summary>
    /// One flag per step telling whether a gem spawned; Initialize seeds 30 false entries and
    /// Generate appends one per call.
    /// </summary>
    private List<bool> gemExistList = new List<bool>();
    /// <summary>
    /// Direction of the slide in progress, so Move can finish it instantly when a new step arrives
    /// first.
    /// </summary>
    private int moveBuffer;
    private int moveCount;
    /// <summary>
    /// Shown gems below this index have passed; Remove(false) uses it as the index of the gem to
    /// collect.
    /// </summary>
    private int passedGemCount;
    /// <summary>
    /// Non-null only while a slide animates; ResetPivot clears it.
    /// </summary>
    private Sequence move;
    private GameObject gem;
    private int rndValue;
    private bool passGem;
    private bool archive;
    private Vector3 outPos = new Vector3(1000, 1000, 0);
    private Vector3 gemPos = new Vector3(0, 0, 0);

    // for code optimization
    private Transform prt;
    private float x;
    private float y;
    private float z;

    public void Initialize()
    {
        Reset();
        moveBuffer = 0;
        moveCount = 0;
        passedGemCount = 0;
        move = null;

        for (int i = 0; i < 30; i++)
        {
            for (int j = 0; j < 17; j++)
            {
                gemExist[i, j] = false;
            }
        }

        gemExistList.Clear();

        for (int i = 0; i < 30; i++)
        {
            gemExistList.Add(false);
        }
    }
	
	public void PlaySequence(int direction, bool earnGem, bool attack, bool kill)
    {
		// Nothing advances on a hit that leaves the enemy alive.
		if(!attack || kill)
		{
			if(earnGem)
			{
				Remove(false);
			}
			
			Remove(true);
			AdjustArrayVertical();
			AdjustArrayHorizontal(direction);
			Generate();
			Move(direction);
		}
	}
	
	/// <summary>
	/// Returns the live array, not a copy, so callers see every later shift.
	/// </summary>
	public bool[,] GemExist
    {
        get { return gemExist; }
    }
	
	public int PassedGemCount
    {
        get { return passedGemCount; }
    }

    private void Generate()
    {
        // A gem spawns only after the previous slide finished; a step arriving inside the 0.08 s
        // slide gets a false entry.
        if (GenChance() && move == null)
        {
            gem = table.hidedGemObj[0];
            gem.transform.SetParent(table.gemPrt.transform);
            // Placed on the most recently shown block, so shownBlockObj must not be empty.
            gem.transform.localPosition = GemPosition();
            gem.transform.localRotation = Quaternion.identity;
            gem.SetActive(true);
            table.shownGemObj.Add(gem);
            table.hidedGemObj.RemoveAt(0);
            gemExistList.Add(true);
            gemExist[29, block.WorkingColumn] = true;
        }
        else
        {
            gemExistList.Add(false);
        }
    }

    private bool GenChance()
    {
        if (gm.play.hardMode.isHardMode)
        {
            // Drawn before the checks and used only by the 3-in-1000 fallback.
            rndValue = UnityEngine.Random.Range(0, 1000);

            // Any enemy or time item anywhere in row 29 blocks a gem.
            for (int i = 0; i < 17; i++)
            {
                if (enemy.EnemyExist[29, i])
                {
                    return false;
                }

                if (timeItem.TimeItemExist[29, i])
                {
                    return false;
                }
            }

            if (table.hidedGemObj.Count > 0)
            {
                // Guaranteed spawn windows: GenCount 202–211, 402–411, and so on up to 1802–1811.
                for (int i = 1; i < 10; i++)
                {
                    if ((block.GenCount > i * 200 + 1) && (block.GenCount <= i * 200 + 11))
                    {
                        return true;
                    }
                }

                if (rndValue < 3)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }
        else
        {
            return false;
        }
    }

    private Vector3 GemPosition()
    {
        return table.shownBlockObj[table.shownBlockObj.Count - 1].transform.localPosition;
    }

    public void Move(int direction)
    {
        passGem = false;

        DOTween.Kill("moveGem");

        // A slide still running is completed at once through its pivot reset, so gems land where
        // it would have put them.
        if (move != null)
        {
            ResetPivot(moveBuffer);
        }

		prt = table.gemPrt.transform;

        // Only directions 0 and 1 animate; any other value leaves the parent in place and move
        // null.
        if (direction == 0)
        {
            moveBuffer = 0;
            move = DOTween.Sequence().SetId("moveGem");
            // Sliding the parent moves all gems together; the callback then bakes the offset into
            // each gem.
            move.Append(prt.DOLocalMoveX(-1, 0.08f).SetEase(Ease.Linear));
            move.AppendCallback(delegate
            {
                ResetPivot(direction);
            });
        }

        else if (direction == 1)
        {
            moveBuffer = 1;
            move = DOTween.Sequence().SetId("moveGem");
            move.Append(prt.DOLocalMoveZ(-1, 0.08f).SetEase(Ease.Linear));
            move.AppendCallback(delegate
            {
                ResetPivot(direction);
            });
        }

        // Row 0 holds gems that just reached the front after the shift; any of them counts as one
        // passed gem.
        for (int i = 0; i < 17; i++)
        {
            if (gemExist[0, i])
            {
                passGem = true;
                break;
            }
        }

        if (passGem)
        {
            passedGemCount += 1;
        }

        moveCount += 1;
    }

    private void ResetPivot(int direction)
    {
        move = null;
        // Example: a gem at x 5 under a parent slid to -1 becomes x 4 under a parent at 0, so
        // nothing jumps on screen.
        table.gemPrt.transform.localPosition = Vector3.zero;

        if (direction == 0)
        {
            for (int i = 0; i < table.shownGemObj.Count; i++)
            {
                x = table.shownGemObj[i].transform.localPosition.x;
                y = table.shownGemObj[i].transform.localPosition.y;
                z = table.shownGemObj[i].transform.localPosition.z;

                gemPos.x = x - 1;
                gemPos.y = y;
                gemPos.z = z;
                        
                gem = table.shownGemObj[i];
                gem.transform.localPosition = gemPos;
            }
        }
        else if (direction == 1)
        {
            for (int i = 0; i < table.shownGemObj.Count; i++)
            {
                x = table.shownGemObj[i].transform.localPosition.x;
                y = table.shownGemObj[i].transform.localPosition.y;
                z = table.shownGemObj[i].transform.localPosition.z;
                
                gemPos.x = x;
                gemPos.y = y;
                gemPos.z = z - 1;
                        
                gem = table.shownGemObj[i];
                gem.transform.localPosition = gemPos;
            }
        }
    }

    public void Remove(bool removeLast)
    {
        // Entries drop only after ten moves; with one Remove, Generate and Move per step as in
        // PlaySequence, the list grows from 30 to 40 and then holds.
        if (moveCount >= 10 && removeLast)
        {
            // A true head means the oldest shown gem belongs to this entry; it returns to the pool
            // and stops counting as passed.
            if (gemExistList[0])
            {
                gem = table.shownGemObj[0];
                gem.gameObject.SetActive(false);
                gem.transform.SetParent(table.gemPoolPrt.transform);
                gem.transform.localPosition = outPos;
                table.hidedGemObj.Add(gem);
                table.shownGemObj.RemoveAt(0);

                passedGemCount -= 1;
            }
            gemExistList.RemoveAt(0);
        }

        else if (!removeLast)
        {
            // The first shown gem after the passed ones is the one collected.
            gem = table.shownGemObj[passedGemCount];
            gem.gameObject.SetActive(false);
            gem.transform.SetParent(table.gemPoolPrt.transform);
            gem.transform.localPosition = outPos;
            table.hidedGemObj.Add(gem);
            table.shownGemObj.RemoveAt(passedGemCount);

            // Row 1 becomes row 0 in AdjustArrayVertical, so clearing it keeps Move from counting
            // the collected gem as passed.
            for (int i = 0; i < 17; i++)
            {
                if (gemExist[1, i])
                {
                    gemExist[1, i] = false;
                }
            }

            // With this entry false, Remove(true) pools no object for it when it reaches the head.
            gemExistList[11] = false;
        }
    }

    public void Reset()
    {
        // Only objects return to the pool here; the grid flags are left for Initialize to clear.
        if (table.shownGemObj.Count > 0)
        {
            for (int i = 0; i < table.shownGemObj.Count; i++)
            {
                gem = table.shownGemObj[i];
                gem.gameObject.SetActive(false);
                gem.transform.SetParent(table.gemPoolPrt.transform);
                gem.transform.localPosition = outPos;
                table.hidedGemObj.Add(gem);
            }

            table.shownGemObj.Clear();
        }
    }
	
	private void AdjustArrayVertical()
	{
		// Row y takes row y+1 and row 29 is emptied, so a gem in row 0 drops off.
		for(int y = 0; y < 30; y++)
		{
			for(int x = 0; x < 17; x++)
			{
				if(y < 29)
				{
					gemExist[y, x] = gemExist[y + 1, x];
				}
				else if(y == 29)
				{
					gemExist[y, x] = false;
				}
			}
		}
	}
	
	private void AdjustArrayHorizontal(int direction)
	{
		// Direction 0 rotates each row left with column 0 wrapping to 16: [a, b, …, q] becomes [b,
		// …, q, a].
		if(direction == 0)
		{			
			for(int y = 0; y < 30; y++)
			{
				archive = gemExist[y, 0];
				
				for(int x = 0; x < 17; x++)
				{
					if(x < 16)
					{
						gemExist[y, x] = gemExist[y, x + 1];
					}
					else if(x == 16)
					{
						gemExist[y, x] = archive;
					}
				}
			}
		}
		else if(direction == 1)
		{
			// Direction 1 rotates right, walking down from column 16 so each cell is read before
			// it is overwritten; column 16 wraps to 0.
			for(int y = 0; y < 30; y++)
			{
				archive = gemExist[y, 16];
				
				for(int x = 16; x > -1; x--)
				{
					if(x > 0)
					{
						gemExist[y, x] = gemExist[y, x - 1];
					}
					else if(x == 0)
					{
						gemExist[y, x] = archive;
					}
				}
			}
		}
	}
}
