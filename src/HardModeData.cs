/*
 * Eleven identical serializable records, each holding a high score and a total score: one base
 * HardModeData and ten numbered variants C00 to C09, each kept in its own DataTable field. They
 * are distinct types with no common base, so code must reach each one by name rather than by
 * index.
 */
using UnityEngine;

[System.Serializable]
public class HardModeData
{
    public int highScore;
    public int totalScore;
}

[System.Serializable]
public class HardModeData_C00
{
    public int highScore;
    public int totalScore;
}

[System.Serializable]
public class HardModeData_C01
{
    public int highScore;
    public int totalScore;
}

[System.Serializable]
public class HardModeData_C02
{
    public int highScore;
    public int totalScore;
}

[System.Serializable]
public class HardModeData_C03
{
    public int highScore;
    public int totalScore;
}

[System.Serializable]
public class HardModeData_C04
{
    public int highScore;
    public int totalScore;
}

[System.Serializable]
public class HardModeData_C05
{
    public int highScore;
    public int totalScore;
}

[System.Serializable]
public class HardModeData_C06
{
    public int highScore;
    public int totalScore;
}

[System.Serializable]
public class HardModeData_C07
{
    public int highScore;
    public int totalScore;
}

[System.Serializable]
public class HardModeData_C08
{
    public int highScore;
    public int totalScore;
}

[System.Serializable]
public class HardModeData_C09
{
    public int highScore;
    public int totalScore;
}
