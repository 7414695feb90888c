/*
 * Serializable record of player progress, currencies, per-character tables and settings. The
 * Header attributes only group the fields in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class GameData
{
    [Header("STATE")]
    public int currentCharacter;

    [Header("POSSESS")]
    public int coin;
    public int gem;
    public bool removeAds;
    [Header("SCORE")]
    public int highScore;
    public int totalScore;
    [Header("MISSION")]
    public bool[] missionClear = new bool[100];
    [Header("GuideDialogue")]
    public bool[] clearTutorial = new bool[2];
    public bool[] clearStage = new bool[10];
    /// <summary>
    /// Only slot 0 starts owned, so a new save has the first character available.
    /// </summary>
    public bool[] possessCharacter = new bool[10] { true, false, false, false, false, false, false, false, false, false };

    [Header("KILL COUNT")]
    public int[] killEnemy = new int[5];

    [Header("CHARACTER COST")]
    public int[] characterCost = new int[10] { 9000, 9000, 9000, 9000, 50, 50, 50, 50, 50, 50 };
    public int[] characterCostType = new int[10] { 0, 0, 0, 0, 1, 1, 1, 1, 1, 1 };

    [Header("ENHANCE COST")]
    public int[] enhanceCost = new int[29] { 1000, 1050, 1100, 1150, 1200, 1250, 1300, 1350, 1400, 1450, 1500, 1550, 1600, 1650, 1700, 1750, 1800, 1850, 1900, 1950, 2000, 2050, 2100, 2150, 2200, 2250, 2300, 2350, 2400 };

    [Header("GAME SETTINGS")]
    public float renderingQuality = 1f;
    public bool bgm = true;
    public bool fxSound = true;
    /// <summary>
    /// OptionController.SetLanguage switches this between "kr" and "en".
    /// </summary>
    public string language = "kr";
}
