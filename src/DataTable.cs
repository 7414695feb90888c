/*
 * Holds every saved data group of the game in one MonoBehaviour: the general game state, dialogue,
 * achievements, ten numbered CharacterData types, the base hard mode record with ten numbered
 * variants, and coupons. Each field is created by its initializer, so none is null before
 * something else assigns it. Other components reach these groups through a DataTable reference.
 * GpgsController does this when it reads the gameData and hardModeData high scores.
 */
using UnityEngine;

public class DataTable : MonoBehaviour
{
    public DialogueData dialogueData = new DialogueData();
    public GameData gameData = new GameData();
    public AchievementData achievement = new AchievementData();

    public CharacterData_00 characterData_00 = new CharacterData_00();
    public CharacterData_01 characterData_01 = new CharacterData_01();
    public CharacterData_02 characterData_02 = new CharacterData_02();
    public CharacterData_03 characterData_03 = new CharacterData_03();
    public CharacterData_04 characterData_04 = new CharacterData_04();
    public CharacterData_05 characterData_05 = new CharacterData_05();
    public CharacterData_06 characterData_06 = new CharacterData_06();
    public CharacterData_07 characterData_07 = new CharacterData_07();
    public CharacterData_08 characterData_08 = new CharacterData_08();
    public CharacterData_09 characterData_09 = new CharacterData_09();

    /// <summary>
    /// The base hard mode record is the one whose highScore GpgsController passes to ReportScore
    /// with toHardMode set to true.
    /// </summary>
    public HardModeData hardModeData = new HardModeData();
    public HardModeData_C00 hardModeData_C00 = new HardModeData_C00();
    public HardModeData_C01 hardModeData_C01 = new HardModeData_C01();
    public HardModeData_C02 hardModeData_C02 = new HardModeData_C02();
    public HardModeData_C03 hardModeData_C03 = new HardModeData_C03();
    public HardModeData_C04 hardModeData_C04 = new HardModeData_C04();
    public HardModeData_C05 hardModeData_C05 = new HardModeData_C05();
    public HardModeData_C06 hardModeData_C06 = new HardModeData_C06();
    public HardModeData_C07 hardModeData_C07 = new HardModeData_C07();
    public HardModeData_C08 hardModeData_C08 = new HardModeData_C08();
    public HardModeData_C09 hardModeData_C09 = new HardModeData_C09();

    public CouponData couponData = new CouponData();
}
