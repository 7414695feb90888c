/*
 * Drives the player model for one run. It takes a character object from the pool, sets its damage
 * from the selected character's data, and on each input turns, hops and fires an animator trigger,
 * or plays a fall after a wrong move. Every step works on table.shownCharacter[0], so Initialize
 * must run first. characterState holds the current facing and becomes LoseFooting after a fall,
 * while characterStateBuffer keeps the last facing for TurnCharacterForRevive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayCharacter : MonoBehaviour
{
	#region : Enum Function :
	public enum CharacterMode
	{
		NormalMode,
		AutoMode
	}
	public enum CharacterState
	{
		LookingRight,
		LookingLeft,
		LoseFooting,
		Damage,
		AutoMode
	}
	#endregion

	#region : Public Objects :
	public ResourceTable table;
	public DataController data;
	#endregion

	#region : Private Shared Objects :
	/// <summary>
	/// After a fall this is LoseFooting, so TurnCharacter and MoveCharacter do nothing until a
	/// revive restores a facing.
	/// </summary>
	private CharacterState characterState;
	/// <summary>
	/// Last facing set by a correct turn; a fall leaves it unchanged so the revive can return to
	/// it.
	/// </summary>
	public CharacterState characterStateBuffer;
	private CharacterMode characterMode = CharacterMode.NormalMode;
	private Coroutine co_MoveCharacter;
	#endregion

	#region : Private Objects :
	private GameObject character;
	private Transform characterPos;
	private int damage = 10;
	/// <summary>
	/// Matches the 0.08 s tweens so the rise finishes before the return starts.
	/// </summary>
	private WaitForSeconds delay1 = new WaitForSeconds(0.08f);
	/// <summary>
	/// LookingRight pose; rotation2 is the LookingLeft pose.
	/// </summary>
	private Vector3 rotation1 = new Vector3(0, 90, 0);
	private Vector3 rotation2 = new Vector3(0, 0, 0);
	private Vector3 outPos = new Vector3(1000, 1000, 0);
	#endregion

	#region Unity Member Function
	/// <summary>
	/// Reset must precede Generate, which expects the new model at index 0 of the emptied shown
	/// list.
	/// </summary>
	public void Initialize()
	{
		Reset();
		Generate();

		characterState = CharacterState.LookingLeft;
		characterStateBuffer = CharacterState.LookingLeft;
		co_MoveCharacter = null;
	}
	/// <summary>
	/// Trace: no attack and inputIndex 1 gives type 2 (LeftStep); attack without kill and
	/// inputIndex 0 gives type 5 (RightAttack); a kill counts as a step.
	/// </summary>
	public void PlaySequence(bool turn, bool attack, bool kill, bool correction, int inputIndex)
	{
		int animationType = 0;

		if (turn) //turn == button: true
		{
			// Runs before the hop so MoveCharacter reads the new facing; with correction false the
			// model rotates but the state stays.
			TurnCharacter(correction);
		}
		if (correction) //correction == true
		{
			if(!attack || kill) //attack: false
			{
				if (inputIndex == 1) //LookingRight
				{
					animationType = 2;
				}
				else if (inputIndex == 0) //LookingLeft
				{
					animationType = 3;
				}
			}
			else if (attack) //attack: true
			{
				if (inputIndex == 1) //LookingRight
				{
					animationType = 4;
				}
				else if (inputIndex == 0) //LookingLeft
				{
					animationType = 5;
				}
			}

			if (co_MoveCharacter != null)
				StopCoroutine(co_MoveCharacter);
			co_MoveCharacter = StartCoroutine(MoveCharacter());

			if (inputIndex == 0)
			{
				Animation(animationType);
			}
			else if (inputIndex == 1)
			{
				Animation(animationType);
			}
		}
		else //correction == false
		{
			// The LoseFooting state set below stops later turns and hops.
			FallCharacter();
			characterState = CharacterState.LoseFooting;
		}
	}
	#endregion

	#region Inspector Function
	public int Damage
	{
		get { return damage; }
	}
	public CharacterState State
	{
		get { return characterState; }
	}
	public CharacterMode Mode
	{
		set { characterMode = value; }
		get { return characterMode; }
	}
	#endregion

	/// <summary>
	/// Needs a pooled model; moves the first hidden one to the shown list at the parent's origin,
	/// turned -135 degrees on Y.
	/// </summary>
	private void Generate()
	{
		character = table.hidedCharacter[0];
		SetDamage();
		character.gameObject.SetActive(true);
		character.transform.SetParent(table.characterPrt.transform);
		character.transform.localPosition = Vector3.zero;
		character.transform.localRotation = Quaternion.Euler(new Vector3(0, -135, 0));

		table.shownCharacter.Add(character);
		table.hidedCharacter.RemoveAt(0);
		characterPos = table.shownCharacter[0].transform;
	}

	/// <summary>
	/// Slots outside 0 to 5 keep the previous damage, which is 10 at start.
	/// </summary>
	public void SetDamage()
	{
		switch (data.table.gameData.currentCharacter)
		{
			case 0:
				damage = data.table.characterData_00.damage;
				break;
			case 1:
				damage = data.table.characterData_01.damage;
				break;
			case 2:
				damage = data.table.characterData_02.damage;
				break;
			case 3:
				damage = data.table.characterData_03.damage;
				break;
			case 4:
				damage = data.table.characterData_04.damage;
				break;
			case 5:
				damage = data.table.characterData_05.damage;
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// Rises 0.3 and shifts -0.25 on Z (looking left) or X (looking right) in 0.08 s, then eases
	/// back. Killing the "movePlayer" tweens and snapping to zero first stops an interrupted hop
	/// from leaving an offset.
	/// </summary>
	private IEnumerator MoveCharacter()
	{
		characterPos = table.shownCharacter[0].transform;
		DOTween.Kill("movePlayer");
		characterPos.localPosition = Vector3.zero;

		if(characterState == CharacterState.LookingLeft)
		{
			characterPos.DOLocalMoveY(0.3f, 0.08f).SetEase(Ease.OutSine).SetId("movePlayer");
			characterPos.DOLocalMoveZ(-0.25f, 0.08f).SetEase(Ease.OutSine).SetId("movePlayer");
			yield return delay1;
			characterPos.DOLocalMoveZ(0, 0.08f).SetEase(Ease.InSine).SetId("movePlayer");
			characterPos.DOLocalMoveY(0, 0.08f).SetEase(Ease.InSine).SetId("movePlayer");
		}
		else if(characterState == CharacterState.LookingRight)
		{
			characterPos.DOLocalMoveY(0.3f, 0.08f).SetEase(Ease.OutSine).SetId("movePlayer");
			characterPos.DOLocalMoveX(-0.25f, 0.08f).SetEase(Ease.OutSine).SetId("movePlayer");
			yield return delay1;
			characterPos.DOLocalMoveX(0, 0.08f).SetEase(Ease.InSine).SetId("movePlayer");
			characterPos.DOLocalMoveY(0, 0.08f).SetEase(Ease.InSine).SetId("movePlayer");
		}
	}

	private void TurnCharacter(bool correction)
	{
		if (characterState == CharacterState.LookingLeft)
		{
			table.shownCharacter[0].transform.localRotation = Quaternion.Euler(rotation1);
			if (correction)
			{
				characterState = CharacterState.LookingRight;
				characterStateBuffer = CharacterState.LookingRight;
			}
		}
		else if (characterState == CharacterState.LookingRight)
		{
			table.shownCharacter[0].transform.localRotation = Quaternion.Euler(rotation2);
			if (correction)
			{
				characterState = CharacterState.LookingLeft;
				characterStateBuffer = CharacterState.LookingLeft;
			}
		}
	}
	/// <summary>
	/// Reads the buffer because characterState is LoseFooting after a fall.
	/// </summary>
	public void TurnCharacterForRevive()
	{
		if (characterStateBuffer == CharacterState.LookingLeft)
		{
			table.shownCharacter[0].transform.localRotation = Quaternion.Euler(rotation2);
			characterState = CharacterState.LookingLeft;
		}
		else if (characterStateBuffer == CharacterState.LookingRight)
		{
			table.shownCharacter[0].transform.localRotation = Quaternion.Euler(rotation1);
			characterState = CharacterState.LookingRight;
		}
	}

	private void FallCharacter()
	{
		characterPos = table.shownCharacter[0].transform;
		Animation(6);
	}

	/// <summary>
	/// PlaySequence sends types 2 to 6; values outside 0 to 8 do nothing.
	/// </summary>
	public void Animation(int type)
	{
		Animator animator = table.shownCharacter[0].GetComponent<Animator>();

		switch (type)
		{
			case 0: // idle
				animator.SetTrigger("Lobby");
				break;
			case 1: // gameReady
				animator.SetTrigger("GameReady");
				break;
			case 2: // leftStep 
				animator.SetTrigger("LeftStep");
				break;
			case 3: // rightStep
				animator.SetTrigger("RightStep");
				break;
			case 4: // leftAttack
				animator.SetTrigger("LeftAttack");
				break;
			case 5: // rightAttack
				animator.SetTrigger("RightAttack");
				break;
			case 6: // lose footing
				animator.SetTrigger("Drop");
				break;
			case 7: // fever mode
				animator.SetTrigger("FeverEnter");
				break;
			case 8: // revive
				animator.SetTrigger("Revive");
				break;			
			default:
				break;
		}
	}

	private void Remove()
	{
	}

	/// <summary>
	/// Deactivates each shown model, parks it under the pool object at outPos and returns it to the
	/// hidden list.
	/// </summary>
	private void Reset()
	{
		if (table.shownCharacter.Count > 0)
		{
			for (int ii = 0; ii < table.shownCharacter.Count; ii++)
			{
				GameObject showCharacter = table.shownCharacter[ii];
				showCharacter.gameObject.SetActive(false);
				showCharacter.transform.SetParent(table.characterPoolPrt.transform);
				showCharacter.transform.localPosition = outPos;
				table.hidedCharacter.Add(showCharacter);
			}
			table.shownCharacter.Clear();
		}
	}
}
