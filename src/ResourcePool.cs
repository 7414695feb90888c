/*
 * Builds object pools for a game scene by instantiating copies of the prefabs listed in a shared
 * ResourceTable, deactivating them and parenting them under the table's pool containers. Each Init
 * method replaces the table's hidden and shown lists, or its fixed instance arrays, with fresh
 * ones and fills only the hidden side, so the shown lists start empty. Initialize must build the
 * character pool before the attack, speed and fever-enter effects, because those are parented to
 * the first entry of table.hidedCharacter. ResetCharacter rebuilds that pool and its dependent
 * effects in the same order. Most pooled objects are parked at an off-screen local position until
 * used.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcePool : MonoBehaviour {

	/// <summary>
	/// Holds both the source prefab arrays and every resulting pool, so it must be assigned before
	/// Initialize or ResetCharacter runs.
	/// </summary>
	public ResourceTable table;
	/// <summary>
	/// Scratch fields reused by every loop; after a call they hold only the last instance created,
	/// not the pool.
	/// </summary>
	GameObject obj;
	GameObject fx;
	GameObject gui;

	/// <summary>
	/// Local offset used to park inactive pooled objects away from view, relative to each pool's
	/// parent.
	/// </summary>
	private Vector3 outPos = new Vector3 (1000, 1000, 0);

	/// <summary>
	/// Each call instantiates a fresh set of copies and replaces the table's lists with new ones.
	/// </summary>
	public void Initialize (){

		InitCharacterPool ();
		InitEnemyPool ();
		InitTimeItemPool ();
		InitBlockPool ();
		InitDecoBlockPool ();
		InitSubBlockPool ();
		InitCoinPool ();
		InitGemPool ();
		InitStartUpFxPool ();
		InitAttackFxPool ();
		InitFeverEnterFxPool ();
		InitSpeedFxPool ();
		InitEnemyDieFxPool ();
		InitStepDustFxPool ();
		InitEarnCoinFxPool ();
		InitEarnGemFxPool ();
		InitEarnTimeFxPool ();
		InitBlockLineFxPool ();
		InitEnemyGuiPool ();
	}

	public void Reset (){

	}

	/// <summary>
	/// InitCharacterPool has to run first, because the three character effects read
	/// hidedCharacter[0] when they pick their parent.
	/// </summary>
	public void ResetCharacter () {
		InitCharacterPool ();
		InitAttackFxPool ();
		InitFeverEnterFxPool ();
		InitSpeedFxPool ();
		InitStepDustFxPool ();
	}

	/// <summary>
	/// Creates one instance per character prefab, all named "Player" and placed at the parent's
	/// origin. If characterObj is empty, the later effect pools fail when they index
	/// hidedCharacter[0].
	/// </summary>
	void InitCharacterPool () {

		table.hidedCharacter = new List<GameObject> ();
		table.shownCharacter = new List<GameObject> ();

		for (int i = 0; i < table.characterObj.Length; i++) {
			
			obj = Instantiate (table.characterObj[i]);
			obj.gameObject.SetActive (false);
			obj.transform.SetParent (table.characterPoolPrt.transform);
			obj.transform.name = "Player";
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			table.hidedCharacter.Add (obj);

		}
	}

	void InitEnemyPool () {

		for (int i = 0; i < table.enemyObj.Length; i++) {
			
			// The arrays are allocated only when at least one prefab exists. With an empty prefab
			// array, hidedEnemy and shownEnemy keep whatever value they already had.
			if (i == 0) {
				table.hidedEnemy = new List<GameObject>[table.enemyObj.Length];
				table.shownEnemy = new List<GameObject> ();
			}
			table.hidedEnemy [i] = new List<GameObject> ();
		}

		// Ten copies per enemy type, bucketed by type index. For example, 3 enemy prefabs give 30
		// instances, and the last one is named Enemy_02_09.
		for (int i = 0; i < table.hidedEnemy.Length; i++) {
			for (int j = 0; j < 10; j++) {
				obj = Instantiate (table.enemyObj [i]);
				obj.SetActive (false);
				obj.transform.name = "Enemy_" + i.ToString ("00") + "_" + j.ToString ("00");
				obj.transform.SetParent (table.enemyPoolPrt.transform);
				obj.transform.localPosition = outPos;
				obj.transform.localRotation = Quaternion.identity;
				table.hidedEnemy [i].Add (obj);
			}
		}
	}

	void InitBlockPool () {

		for (int i = 0; i < table.blockObj.Length; i++) {
			
			if (i == 0) {
				table.hidedBlockObj = new List<GameObject>[table.blockObj.Length];
				table.shownBlockObj = new List<GameObject> ();
			}
			table.hidedBlockObj [i] = new List<GameObject> ();
		}

		for (int i = 0; i < table.hidedBlockObj.Length; i++) {
			// Eleven copies of each block type, kept in one list per type index.
			for (int j = 0; j < 11; j++) {

				obj = Instantiate (table.blockObj [i]);
				obj.SetActive (false);
				obj.transform.name = "Block_" + i.ToString ("00") + "_" + j.ToString ("00");
				obj.transform.SetParent (table.blockPoolPrt.transform);
				obj.transform.localPosition = outPos;
				obj.transform.localRotation = Quaternion.identity;
				table.hidedBlockObj [i].Add (obj);

			}
		}
	}

	void InitDecoBlockPool () {

		for (int i = 0; i < table.decoBlockObj.Length; i++) {

			if (i == 0) {
				table.hidedDecoBlockObj = new List<GameObject>[table.decoBlockObj.Length];
				table.shownDecoBlockObj = new List<GameObject> ();
			}
			table.hidedDecoBlockObj [i] = new List<GameObject> ();
		}

		// Twenty copies per decoration type; each name is the prefab's own name plus a two-digit
		// copy index.
		for (int i = 0; i < table.decoBlockObj.Length; i++) {
			for (int j = 0; j < 20; j++) {

				obj = Instantiate (table.decoBlockObj [i]);
				obj.SetActive (false);
				obj.transform.name = table.decoBlockObj [i].transform.name + "_" + j.ToString ("00");
				obj.transform.SetParent (table.decoBlockPoolPrt.transform);
				obj.transform.localPosition = outPos;
				obj.transform.localRotation = Quaternion.identity;
				table.hidedDecoBlockObj [i].Add (obj);

			}
		}
	}

	void InitSubBlockPool () {

		for (int i = 0; i < table.subBlockObj.Length; i++) {

			if (i == 0) {
				table.hidedSubBlockObj = new List<GameObject>[table.subBlockObj.Length];
				table.shownSubBlockObj = new List<GameObject> ();
			}
			table.hidedSubBlockObj [i] = new List<GameObject> ();
		}

		for (int i = 0; i < table.hidedSubBlockObj.Length; i++) {
			// Two copies of each sub block type.
			for (int j = 0; j < 2; j++) {

				obj = Instantiate (table.subBlockObj [i]);
				obj.SetActive (false);
				obj.transform.name = "SubBlock_" + i.ToString ("00") + "_" + j.ToString ("00");
				obj.transform.SetParent (table.subBlockPoolPrt.transform);
				obj.transform.localPosition = outPos;
				obj.transform.localRotation = Quaternion.identity;
				table.hidedSubBlockObj [i].Add (obj);

			}
		}
	}

	void InitCoinPool () {
		
		table.hidedCoinObj = new List<GameObject> ();
		table.shownCoinObj = new List<GameObject> ();

		// The outer loop counts copies and the inner loop counts prefabs, so one flat list
		// interleaves the types. With 2 coin prefabs the list is c0, c1, c0, c1 and so on, 40 in
		// total, and index k holds prefab k % 2.
		for (int i = 0; i < 20; i++) {
			for (int j = 0; j < table.coinObj.Length; j++) {
					
				obj = Instantiate (table.coinObj [j]);
				obj.SetActive (false);
				obj.transform.name = "Coin_" + i.ToString ("00") + "_" + j.ToString ("00");
				obj.transform.SetParent (table.coinPoolPrt.transform);
				obj.transform.localPosition = outPos;
				obj.transform.localRotation = Quaternion.identity;
				table.hidedCoinObj.Add (obj);

			}
		}
	}

	void InitGemPool () {

		table.hidedGemObj = new List<GameObject> ();
		table.shownGemObj = new List<GameObject> ();

		// Two rounds over the gem prefabs, interleaved into one flat list as with coins.
		for (int i = 0; i < 2; i++) {
			for (int j = 0; j < table.gemObj.Length; j++) {

				obj = Instantiate (table.gemObj [j]);
				obj.SetActive (false);
				obj.transform.name = "Gem_" + i.ToString ("00") + "_" + j.ToString ("00");
				obj.transform.SetParent (table.gemPoolPrt.transform);
				obj.transform.localPosition = outPos;
				obj.transform.localRotation = Quaternion.identity;
				table.hidedGemObj.Add (obj);

			}
		}
	}

	void InitTimeItemPool () {

		for (int i = 0; i < table.timeItemObj.Length; i++) {

			if (i == 0) {
				table.hidedTimeItemObj = new List<GameObject>[table.timeItemObj.Length];
				table.shownTimeItemObj = new List<GameObject> ();
			}
			table.hidedTimeItemObj [i] = new List<GameObject> ();
		}

		for (int i = 0; i < table.hidedTimeItemObj.Length; i++) {
			// Only one copy per time item type; the inner loop runs once.
			for (int j = 0; j < 1; j++) {

				obj = Instantiate (table.timeItemObj [i]);
				obj.SetActive (false);
				obj.transform.name = "TimeItem_" + i.ToString ("00") + "_" + j.ToString ("00");
				obj.transform.SetParent (table.timeItemPoolPrt.transform);
				obj.transform.localPosition = outPos;
				obj.transform.localRotation = Quaternion.identity;
				table.hidedTimeItemObj [i].Add (obj);

			}
		}
	}

	void InitStartUpFxPool () {

		// One instance per prefab in a fixed array indexed like startUpFx, with no hidden/shown
		// split.
		table.instancedStartUpFx = new GameObject[table.startUpFx.Length];

		for (int i = 0; i < table.startUpFx.Length; i++) {

			fx = Instantiate (table.startUpFx [i]);
			fx.gameObject.SetActive (false);
			fx.transform.name = "StartUpFx_" + i.ToString ("00");
			fx.transform.SetParent (table.startUpFxPoolPrt.transform);
			fx.transform.localPosition = new Vector3 (0, 0, 0);
			fx.transform.localRotation = Quaternion.identity;
			table.instancedStartUpFx [i] = fx;
		}
	}

	void InitAttackFxPool () {

		table.instancedAttackFx = new GameObject[table.attackFx.Length];

		for (int i = 0; i < table.attackFx.Length; i++) {

			fx = Instantiate (table.attackFx [i]);
			fx.gameObject.SetActive (false);
			fx.transform.name = "AttackFx_" + i.ToString ("00");
			// Parenting to the first character makes the effect follow it, offset 0.8 up and 0.8
			// forward in the character's local space.
			fx.transform.SetParent (table.hidedCharacter [0].transform);
			fx.transform.localPosition = new Vector3 (0, 0.8f, 0.8f);
			fx.transform.localRotation = Quaternion.identity;
			table.instancedAttackFx [i] = fx;
		}
	}

	void InitSpeedFxPool () {

		table.instancedSpeedFx = new GameObject[table.speedFx.Length];

		for (int i = 0; i < table.speedFx.Length; i++) {

			fx = Instantiate (table.speedFx [i]);
			fx.gameObject.SetActive (false);
			fx.transform.name = "SpeedFx";
			// Sits at the character's origin, with the same parenting as the attack effect.
			fx.transform.SetParent (table.hidedCharacter [0].transform);
			fx.transform.localPosition = Vector3.zero;
			fx.transform.localRotation = Quaternion.identity;
			table.instancedSpeedFx [i] = fx;
		}
	}

	void InitFeverEnterFxPool () {

		table.instancedFeverEnterFx = new GameObject[table.feverEnterFx.Length];

		for (int i = 0; i < table.feverEnterFx.Length; i++) {

			fx = Instantiate (table.feverEnterFx [i]);
			fx.gameObject.SetActive (false);
			fx.transform.name = "FeverEnterFx";
			// No local position or rotation is set here, so the effect keeps the world placement
			// that SetParent preserves by default.
			fx.transform.SetParent (table.hidedCharacter [0].transform);
			table.instancedFeverEnterFx [i] = fx;
		}
	}

	void InitStepDustFxPool () {

		table.hidedStepDustFx = new List<GameObject> ();
		table.shownStepDustFx = new List<GameObject> ();

		// Eight rounds over the step dust prefabs, interleaved into one flat list.
		for (int i = 0; i < 8; i++) {
			for (int j = 0; j < table.stepDustFx.Length; j++) {

				fx = Instantiate (table.stepDustFx [j]);
				fx.SetActive (false);
				fx.transform.name = "StepDustFx_" + i.ToString ("00") + "_" + j.ToString ("00");
				fx.transform.SetParent (table.stepDustFxPoolPrt.transform);
				fx.transform.localPosition = outPos;
				fx.transform.localRotation = Quaternion.identity;
				table.hidedStepDustFx.Add (fx);

			}
		}
	}

	void InitEnemyDieFxPool () {

		for (int i = 0; i < table.enemyDieFx.Length; i++) {

			if (i == 0) {
				table.hidedEnemyDieFx = new List<GameObject>[table.enemyDieFx.Length];
				table.shownEnemyDieFx = new List<GameObject> ();
			}
			table.hidedEnemyDieFx [i] = new List<GameObject> ();
		}

		for (int i = 0; i < table.enemyDieFx.Length; i++) {
			// Eleven copies per death effect type. Deactivation comes after positioning here, but
			// the final state matches the other pools.
			for (int j = 0; j < 11; j++) {

				fx = Instantiate (table.enemyDieFx [i]);
				fx.transform.SetParent (table.enemyDieFxPoolPrt.transform);
				fx.transform.localPosition = outPos;
				fx.transform.localRotation = Quaternion.identity;
				fx.transform.name = "EnemyDieEffect_" + i.ToString ("00") + "_" + j.ToString ("00");
				fx.SetActive (false);
				table.hidedEnemyDieFx [i].Add (fx);
			}
		}
	}

	void InitEarnCoinFxPool () {
		
		table.hidedEarnCoinFx = new List<GameObject> ();
		table.shownEarnCoinFx = new List<GameObject> ();

		// Twenty-one rounds over the coin pickup effects, interleaved into one list.
		for (int i = 0; i < 21; i++) {
			for (int j = 0; j < table.earnCoinFx.Length; j++) {

				fx = Instantiate (table.earnCoinFx [j]);
				fx.SetActive (false);
				fx.transform.name = "EarnCoinEffect_" + i.ToString ("00") + "_" + j.ToString ("00");
				fx.transform.SetParent (table.earnCoinFxPoolPrt.transform);
				fx.transform.localPosition = outPos;
				fx.transform.localRotation = Quaternion.identity;
				table.hidedEarnCoinFx.Add (fx);

			}
		}
	}

	void InitEarnGemFxPool () {

		table.hidedEarnGemFx = new List<GameObject> ();
		table.shownEarnGemFx = new List<GameObject> ();

		// Two rounds over the gem pickup effects.
		for (int i = 0; i < 2; i++) {
			for (int j = 0; j < table.earnGemFx.Length; j++) {

				fx = Instantiate (table.earnGemFx [j]);
				fx.SetActive (false);
				fx.transform.name = "EarnGemEffect_" + i.ToString ("00") + "_" + j.ToString ("00");
				fx.transform.SetParent (table.earnGemFxPoolPrt.transform);
				fx.transform.localPosition = outPos;
				fx.transform.localRotation = Quaternion.identity;
				table.hidedEarnGemFx.Add (fx);

			}
		}
	}

	void InitEarnTimeFxPool () {

		table.hidedEarnTimeFx = new List<GameObject> ();
		table.shownEarnTimeFx = new List<GameObject> ();

		// Three rounds over the time pickup effects.
		for (int i = 0; i < 3; i++) {
			for (int j = 0; j < table.earnTimeFx.Length; j++) {

				fx = Instantiate (table.earnTimeFx [j]);
				fx.SetActive (false);
				fx.transform.name = "EarnTimeEffect_" + i.ToString ("00") + "_" + j.ToString ("00");
				fx.transform.SetParent (table.earnTimeFxPoolPrt.transform);
				fx.transform.localPosition = outPos;
				fx.transform.localRotation = Quaternion.identity;
				table.hidedEarnTimeFx.Add (fx);

			}
		}
	}

	void InitBlockLineFxPool () {

		// One instance per prefab in a fixed array.
		table.instancedBlockLineFx = new GameObject[table.blockLineFx.Length];

		for (int i = 0; i < table.blockLineFx.Length; i++) {

			fx = Instantiate (table.blockLineFx [i]);
			// Unlike the other pools, these are left active as soon as they are created, raised
			// 0.01 on y above the parent's origin.
			fx.gameObject.SetActive (true);
			fx.transform.name = "BlockLineFx";
			fx.transform.SetParent (table.blockLineFxPoolPrt.transform);
			fx.transform.localPosition = new Vector3 (0, 0.01f, 0);
			table.instancedBlockLineFx [i] = fx;
		}
	}

	void InitEnemyGuiPool () {
		
		table.hidedEnemyGui = new List<GameObject> ();
		table.shownEnemyGui = new List<GameObject> ();

		// Eighteen rounds over the enemy HP GUI prefabs, interleaved into one flat list.
		for (int i = 0; i < 18; i++) {
			for (int j = 0; j < table.enemyGui.Length; j++) {

				gui = Instantiate (table.enemyGui [j]);
				gui.SetActive (false);
				gui.transform.name = "EnemyHPGUI_" + i.ToString ("00") + "_" + j.ToString ("00");
				gui.transform.SetParent (table.enemyGuiPoolPrt.transform);
				// This sets the world position, not the local one, parking the element at (2000,
				// 2000). Scale and rotation are reset afterwards because SetParent keeps world
				// values and can change the local scale under a scaled parent.
				gui.transform.GetComponent<RectTransform> ().position = new Vector2 (2000, 2000);
				gui.GetComponent<RectTransform> ().localScale = Vector3.one;
				gui.GetComponent<RectTransform> ().localRotation = Quaternion.identity;
				table.hidedEnemyGui.Add (gui);

			}
		}
	}
}
