/*
 * Handles shop actions for the character currently shown in the GUI: buying it with coins or gems,
 * selecting it as the active character, and raising its level for coins. Each action writes to
 * data.table.gameData and saves through DataSaveStream. Selecting tears down the current
 * character's objects and effects, reloads its prefab, then resets the pool and the play
 * character, in that order.
 */
using UnityEngine;

public class PurchaseCharacter : MonoBehaviour
{
    // 데이터 컨트롤러
    public DataController data;
    // 씬 컨트롤러
    public SceneController scene;
    // 리소스 컨트롤러
    public ResourceController res;
    // 플레이 컨트롤러
    public PlayController play;

    private int cvCharacter;

    public int CurrentViewCharacter()
    {
        return scene.gui.currentViewCharacter;
    }

    public void BuyCharacter()
    {
        cvCharacter = CurrentViewCharacter();

        // Cost type 0 means coins and any other value means gems; the cost is deducted and
        // ownership set only when the balance covers it.
        if (data.table.gameData.characterCostType[cvCharacter] == 0)     // For coin
        {
            if (data.table.gameData.coin >= data.table.gameData.characterCost[cvCharacter])
            {
                data.table.gameData.coin -= data.table.gameData.characterCost[cvCharacter];
                data.table.gameData.possessCharacter[cvCharacter] = true;
            }
            else
            {
                // Coin 부족
            }
        }
        else    // For gem
        {
            if (data.table.gameData.gem >= data.table.gameData.characterCost[cvCharacter])
            {
                data.table.gameData.gem -= data.table.gameData.characterCost[cvCharacter];
                data.table.gameData.possessCharacter[cvCharacter] = true;
            }
            else
            {
                // Gem 부족
            }
        }

        // Saves whether or not the purchase went through.
        data.DataSaveStream();
    }

    public void SelectCharacter()
    {
        // The choice is stored and saved before loading, because CharacterLoading builds the
        // prefab path from currentCharacter.
        data.table.gameData.currentCharacter = scene.gui.currentViewCharacter;
        data.DataSaveStream();

        // New character load
        res.table.shownStepDustFx.Clear();
        res.table.hidedStepDustFx.Clear();

        for (int i = 0; i < res.table.instancedAttackFx.Length; i++)
            res.table.instancedAttackFx[i] = null;

        // Only the first shown character object is destroyed before both character lists are
        // cleared.
        Destroy(res.table.shownCharacter[0]);

        res.table.shownCharacter.Clear();
        res.table.hidedCharacter.Clear();

        res.load.CharacterLoading();
        res.pool.ResetCharacter();

        play.character.Initialize();

        scene.gui.InitCharacterGui(false);
    }

    public void EnhanceCharacter()
    {
        // Cost tiers by current level: below 29 pays enhanceCost[level]; 29 pays 3000; 30 to 57
        // pays three times enhanceCost[level - 29], e.g. level 35 pays 3 * enhanceCost[6]; 58 and
        // above pays 8000. Each success raises level by 1 and damage by 2, saves, and refreshes
        // the play character's damage.
        int sceneBuffer = ViewCharacterLevel(scene.gui.currentViewCharacter);

        if (sceneBuffer < 29)
        {
            if (data.table.gameData.coin >= data.table.gameData.enhanceCost[sceneBuffer])
            {
                data.table.gameData.coin -= data.table.gameData.enhanceCost[sceneBuffer];
                EnhanceCharacterLevel(scene.gui.currentViewCharacter);
                data.DataSaveStream();
                play.character.SetDamage();
            }
        }
        else if (sceneBuffer == 29)
        {
            if (data.table.gameData.coin >= 3000)
            {
                data.table.gameData.coin -= 3000;
                EnhanceCharacterLevel(scene.gui.currentViewCharacter);
                data.DataSaveStream();
                play.character.SetDamage();
            }
        }
        else if (sceneBuffer > 29 && sceneBuffer < 58)
        {
            if (data.table.gameData.coin >= data.table.gameData.enhanceCost[sceneBuffer - 29] * 3)
            {
                data.table.gameData.coin -= data.table.gameData.enhanceCost[sceneBuffer - 29] * 3;
                EnhanceCharacterLevel(scene.gui.currentViewCharacter);
                data.DataSaveStream();
                play.character.SetDamage();
            }
        }
        else // >= 58
        {
            if (data.table.gameData.coin >= 8000)
            {
                data.table.gameData.coin -= 8000;
                EnhanceCharacterLevel(scene.gui.currentViewCharacter);
                data.DataSaveStream();
                play.character.SetDamage();
            }
        }
    }

    // 캐릭터별 강화 수치를 리턴
    public int ViewCharacterLevel(int index)
    {
        // Indexes 0 to 5 map to their own data records; any other index reads as level 0.
        switch (index)
        {
            case 0:
                return data.table.characterData_00.level;
            case 1:
                return data.table.characterData_01.level;
            case 2:
                return data.table.characterData_02.level;
            case 3:
                return data.table.characterData_03.level;
            case 4:
                return data.table.characterData_04.level;
            case 5:
                return data.table.characterData_05.level;
            default:
                return 0;
        }
    }

    // 캐릭터 강화
    private void EnhanceCharacterLevel(int index)
    {
        // Indexes outside 0 to 5 change nothing.
        switch (index)
        {
            case 0:
                data.table.characterData_00.level += 1;
                data.table.characterData_00.damage += 2;
                break;
            case 1:
                data.table.characterData_01.level += 1;
                data.table.characterData_01.damage += 2;
                break;
            case 2:
                data.table.characterData_02.level += 1;
                data.table.characterData_02.damage += 2;
                break;
            case 3:
                data.table.characterData_03.level += 1;
                data.table.characterData_03.damage += 2;
                break;
            case 4:
                data.table.characterData_04.level += 1;
                data.table.characterData_04.damage += 2;
                break;
            case 5:
                data.table.characterData_05.level += 1;
                data.table.characterData_05.damage += 2;
                break;
        }
    }
}
