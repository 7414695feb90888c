/*
 * Spawns, slides and recycles coins along the block path and tracks them in a 30 by 17 grid, where
 * row 29 is where new coins appear and row 0 is the row being left. For each new block,
 * PlaySequence removes a collected coin, recycles the oldest, shifts the grid down and sideways,
 * maybe spawns a coin, then slides the coin parent one unit. coinExistList keeps one flag per
 * generated row, so its first entry tells whether shownCoinObj[0] is a real coin.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayCoin : MonoBehaviour
{
	#region : Public Objects :
	public GameMaster gm;
	public ResourceTable table;
	public PlayBlock block;
	public PlayEnemy enemy;
	public PlayTimeItem timeItem;
	public DataController data;
	#endregion

	#region : Private Shared Objects :
	/// <summary>
	/// Axis of the last slide, used to settle an unfinished one.
	/// </summary>
	private int moveBuffer = 0;
	/// <summary>
	/// Oldest rows are recycled only from the tenth step on.
	/// </summary>
	private int moveCount = 0;
	private int passedCoinCount = 0;
	private Sequence move;
	#endregion

	#region : Private Objects :
	private GameObject coin;
	private bool[,] coinExist = new bool[30, 17];
	/// <summary>
	/// Starts with 30 false entries; with moves only from PlaySequence it grows to 40 by the tenth
	/// step and then holds, one entry dropped and one added per step.
	/// </summary>
	private List<bool> coinExistList = new List<bool>();
	private Vector3 outPos = new Vector3(1000, 1000, 0);
	private Vector3 coinPos = new Vector3(0, 0, 0);
	private int rndValue;
	private bool passCoin = false;
	private bool archive = false;
	private Transform prt;
	private float x, y, z;
	#endregion

	#region Unity Member Function
	public void Initialize()
	{
		Reset();
		moveBuffer = 0;
		moveCount = 0;
		passedCoinCount = 0;
		move = null;

		// normal mode exist arrays
		for (int ii = 0; ii < 30; ii++)
			for (int kk = 0; kk < 17; kk++)
				coinExist[ii, kk] = false;

		// normal mode exist arrays
		coinExistList.Clear();
		for (int k = 0; k < 30; k++)
			coinExistList.Add(false);
	}

	public void PlaySequence(int direction, bool earnCoin, bool attack, bool kill)
	{
		// Coins change only for a plain step or a kill, not an attack without kill.
		if (!attack || kill) //new block under
		{
			// The collected coin goes first, while its grid flag is still in row 1 before the
			// vertical shift.
			if (earnCoin)
				Remove(false);
			Remove(true);
			AdjustArrayVertical();
			AdjustArrayHorizontal(direction);
			Generate();
			Move(direction);
		}
	}
	#endregion

	#region Inspector Function
	public bool[,] CoinExist
	{
		get { return coinExist; }
	}
	public int PassedCoinCount
	{
		get { return passedCoinCount; }
	}

	#endregion

	private void Generate()
	{
		// No coin is placed while a slide sequence is still running.
		if (GenChance() && move == null)
		{
			coin = table.hidedCoinObj[0];
			coin.transform.SetParent(table.coinPrt.transform);
			coin.transform.localPosition = CoinPosition();
			coin.transform.localRotation = Quaternion.identity;
			coin.SetActive(true);

			table.shownCoinObj.Add(coin);
			table.hidedCoinObj.RemoveAt(0);
			coinExistList.Add(true);
			coinExist[29, block.WorkingColumn] = true;
		}
		else
		{
			coinExistList.Add(false);
		}
	}
	/// <summary>
	/// Coins spawn only outside hard mode, when no enemy or time item sits anywhere in row 29 and a
	/// pooled coin is free. GenCount 202 to 211, 402 to 411 and so on up to 1802 to 1811 forces a
	/// coin; otherwise rndValue 0 to 99 must be below 15 for character 0, 25 for 1, 5 for 2 and 15
	/// for others.
	/// </summary>
	private bool GenChance()
	{
		if (!gm.play.hardMode.isHardMode)
		{
			rndValue = Random.Range(0, 100);

			for (int xx = 0; xx < 17; xx++)
			{
				if(enemy.EnemyExist[29,xx])
				{
					return false;
				}
				if(timeItem.TimeItemExist[29,xx])
				{
					return false;
				}
			}

			if (table.hidedCoinObj.Count > 0)
			{
				for (int ii = 1; ii < 10; ii++)
				{
					if (block.GenCount > ii * 200 + 1 && block.GenCount <= ii * 200 + 11)
					{
						return true;
					}
				}
				if (data.table.gameData.currentCharacter == 0)
				{
					if (rndValue < 15)
					{
						return true;
					}
					return false;
				}
				else if (data.table.gameData.currentCharacter == 1)
				{
					if (rndValue < 25)
					{
						return true;
					}
					return false;
				}
				else if (data.table.gameData.currentCharacter == 2)
				{
					if (rndValue < 5)
					{
						return true;
					}
					return false;
				}
				else
				{
					if (rndValue < 15)
					{
						return true;
					}
					return false;
				}
			}
			return false;
		}
		return false;
	}
	private Vector3 CoinPosition()
	{
		return table.shownBlockObj[table.shownBlockObj.Count - 1].transform.localPosition;
	}
	/// <summary>
	/// If the previous slide's callback never ran, it is settled at once so no coin misses its
	/// one-unit shift; the new slide moves the parent -1 on X or Z in 0.08 s.
	/// </summary>
	public void Move(int direction) //Left = 0 Right = 1
	{
		passCoin = false;
		DOTween.Kill("moveCoin");
		if(move != null)
		{
			ResetPivot(moveBuffer);
		}
		prt = table.coinPrt.transform;

		if (direction == 0)
		{
			moveBuffer = 0;
			move = DOTween.Sequence().SetId("moveCoin");
			move.Append(prt.DOLocalMoveX(-1, 0.08f).SetEase(Ease.Linear));
			move.AppendCallback(() =>
			{
				ResetPivot(direction);
			});
		}
		else if (direction == 1)
		{
			moveBuffer = 1;
			move = DOTween.Sequence().SetId("moveCoin");
			move.Append(prt.DOLocalMoveZ(-1, 0.08f).SetEase(Ease.Linear));
			move.AppendCallback(() =>
			{
				ResetPivot(direction);
			});
		}
		
		// True -> Passed
		for (int ii = 0; ii < 17; ii++)
		{
			// Checked after the grid shift, so a coin in row 0 is the one just passed.
			if (coinExist[0, ii])
			{
				passCoin = true;
				break;
			}
		}
		if (passCoin)
			passedCoinCount += 1;
		moveCount += 1;
	}
	/// <summary>
	/// Zeros the parent and moves each shown coin one unit the same way, e.g. (3, 0, 5) becomes (2,
	/// 0, 5) for direction 0, so coins stay where the tween left them.
	/// </summary>
	private void ResetPivot(int direction)
	{
		move = null;
		table.coinPrt.transform.localPosition = Vector3.zero;
		if (direction == 0)
		{
			for(int ii = 0; ii < table.shownCoinObj.Count; ii++)
			{
				x = table.shownCoinObj[ii].transform.localPosition.x;
				y = table.shownCoinObj[ii].transform.localPosition.y;
				z = table.shownCoinObj[ii].transform.localPosition.z;
				coinPos.x = x - 1;
				coinPos.y = y;
				coinPos.z = z;

				coin = table.shownCoinObj[ii];
				coin.transform.localPosition = coinPos;
			}
		}
		else if (direction == 1)
		{
			for(int ii = 0; ii < table.shownCoinObj.Count; ii++)
			{
				x = table.shownCoinObj[ii].transform.localPosition.x;
				y = table.shownCoinObj[ii].transform.localPosition.y;
				z = table.shownCoinObj[ii].transform.localPosition.z;
				coinPos.x = x;
				coinPos.y = y;
				coinPos.z = z - 1;

				coin = table.shownCoinObj[ii];
				coin.transform.localPosition = coinPos;
			}
		}
	}
	/// <summary>
	/// removeLast true recycles the oldest row from moveCount 10 on, returning shownCoinObj[0] only
	/// if its flag says a coin was made, and lowers passedCoinCount to match. removeLast false
	/// returns the coin at index passedCoinCount, clears row 1 and sets coinExistList[11] to false.
	/// </summary>
	public void Remove(bool removeLast)
	{
		if (moveCount >= 10 && removeLast)
		{
			if (coinExistList[0])
			{
				coin = table.shownCoinObj[0];
				coin.gameObject.SetActive(false);
				coin.transform.SetParent(table.coinPoolPrt.transform);
				coin.transform.localPosition = outPos;

				table.hidedCoinObj.Add(coin);
				table.shownCoinObj.RemoveAt(0);
				passedCoinCount--;
			}
			coinExistList.RemoveAt(0);
		}
		else if (!removeLast)
		{
			coin = table.shownCoinObj[passedCoinCount];
			coin.gameObject.SetActive(false);
			coin.transform.SetParent(table.coinPoolPrt.transform);
			coin.transform.localPosition = outPos;

			table.hidedCoinObj.Add(coin);
			table.shownCoinObj.RemoveAt(passedCoinCount);

			for (int ii = 0; ii < 17; ii++)
			{
				if (coinExist[1, ii])
				{
					coinExist[1, ii] = false;
				}
			}
			coinExistList[11] = false;
		}
	}

	/// <summary>
	/// Returns every shown coin to the pool; the grid and flags are cleared by Initialize, not
	/// here.
	/// </summary>
	public void Reset()
	{
		if (table.shownCoinObj.Count > 0)
		{
			for (int ii = 0; ii < table.shownCoinObj.Count; ii++)
			{
				coin = table.shownCoinObj[ii];
				coin.gameObject.SetActive(false);
				coin.transform.SetParent(table.coinPoolPrt.transform);
				coin.transform.localPosition = outPos;
				table.hidedCoinObj.Add(coin);
			}
			table.shownCoinObj.Clear();
		}
	}

	/// <summary>
	/// Ascending order reads each next row before it is overwritten; row 0 is dropped and row 29
	/// cleared for the new coin.
	/// </summary>
	private void AdjustArrayVertical()
	{
		// down
		for (int ii = 0; ii < 30; ii++)
		{
			for (int kk = 0; kk < 17; kk++)
			{
				if (ii < 29)
				{
					coinExist[ii, kk] = coinExist[ii + 1, kk];
				}
				else if (ii == 29)
				{
					coinExist[ii, kk] = false;
				}
			}
		}
	}

	/// <summary>
	/// Rotates every row with wraparound: left moves column 0 to 16, so flags at columns 0 and 5
	/// land on 16 and 4. The other direction loops downward so column kk - 1 is read before it
	/// changes.
	/// </summary>
	private void AdjustArrayHorizontal(int direction)
	{
		// left
		if (direction == 0)
		{
			for (int ii = 0; ii < 30; ii++)
			{
				archive = coinExist[ii, 0];

				for (int kk = 0; kk < 17; kk++)
				{
					if (kk < 16)
					{
						coinExist[ii, kk] = coinExist[ii, kk + 1];
					}
					else if (kk == 16)
					{
						coinExist[ii, kk] = archive;
					}
				}
			}
		}

		// bottom
		else if (direction == 1)
		{
			for (int ii = 0; ii < 30; ii++)
			{
				archive = coinExist[ii, 16];

				for(int kk = 16; kk > -1; kk--)
				{
					if (kk > 0)
					{
						coinExist[ii, kk] = coinExist[ii, kk - 1];
					}
					else if (kk == 0)
					{
						coinExist[ii, kk] = archive;
					}
				}
			}
		}
	}
}
