/*
 * Loads the active character's prefab from Resources into characterObj[0], writing its index as
 * two digits, so index 3 gives Player_T03.
 */
using UnityEngine;

public class ResourceLoad : MonoBehaviour
{
    // 리소스 테이블
    public ResourceTable table;
    // 데이터 컨트롤러
    public DataController data;

    public void CharacterLoading()
    {        
        // A missing resource or a non-GameObject result leaves the slot null.
        table.characterObj[0] = Resources.Load("Prefabs/Prefabs_Character/Player_T" + data.table.gameData.currentCharacter.ToString("00"), typeof(GameObject)) as GameObject;
    }
}
