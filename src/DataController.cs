/*
 * Keeps the save records in PlayerPrefs as JSON, one key per record, with each key taken from the
 * object's ToString. Initialize writes defaults for every record not yet stored, flushes, and then
 * loads every record back into the shared DataTable. DataSaveStream writes all 24 records from the
 * table. DataLoadStream replaces all 24 table fields with freshly deserialized objects.
 * CharacterData_00 to _09 share one field layout, and DialogueData takes no part in the save or
 * load streams.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class DataController : MonoBehaviour
{
    /// <summary>
    /// Initialize and DataLoadStream replace this table's fields with new instances, so read
    /// records through the table rather than holding older references.
    /// </summary>
    public DataTable table;

    /// <summary>
    /// DeleteAll clears every PlayerPrefs key, including keys not written here; the in-memory table
    /// keeps its values, and the next Initialize reseeds defaults because the gameData key is then
    /// missing.
    /// </summary>
    public void DeleteData()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Must run before any save or load, since it makes sure each key exists. On a first launch on
    /// a Korean system, gameData gets "kr", 1000 coins and 10 gems. The other 23 records are then
    /// written from their current default values.
    /// </summary>
    public void Initialize()
    {
        // The gameData key acts as the first-run marker, so language, coins and gems are set only
        // when it is absent and an existing save keeps its values.
        if (!PlayerPrefs.HasKey(this.table.gameData.ToString()))
        {
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                this.table.gameData.language = "kr";
            }
            else
            {
                this.table.gameData.language = "en";
            }

            Debug.Log(Application.systemLanguage);

            this.table.gameData.coin = 1000;
            this.table.gameData.gem = 10;
            PlayerPrefs.SetString(this.table.gameData.ToString(), Serialize(this.table.gameData));
        }

        // Each record is written only when its key is absent, so a record class added later gets
        // its defaults without overwriting older saves; gameData is left out because the branch
        // above handles it.
        WriteIfMissing(this.table.characterData_00);
        WriteIfMissing(this.table.achievement);
        WriteIfMissing(this.table.characterData_01);
        WriteIfMissing(this.table.characterData_02);
        WriteIfMissing(this.table.characterData_03);
        WriteIfMissing(this.table.characterData_04);
        WriteIfMissing(this.table.characterData_05);
        WriteIfMissing(this.table.characterData_06);
        WriteIfMissing(this.table.characterData_07);
        WriteIfMissing(this.table.characterData_08);
        WriteIfMissing(this.table.characterData_09);
        WriteIfMissing(this.table.hardModeData);
        WriteIfMissing(this.table.hardModeData_C00);
        WriteIfMissing(this.table.hardModeData_C01);
        WriteIfMissing(this.table.hardModeData_C02);
        WriteIfMissing(this.table.hardModeData_C03);
        WriteIfMissing(this.table.hardModeData_C04);
        WriteIfMissing(this.table.hardModeData_C05);
        WriteIfMissing(this.table.hardModeData_C06);
        WriteIfMissing(this.table.hardModeData_C07);
        WriteIfMissing(this.table.hardModeData_C08);
        WriteIfMissing(this.table.hardModeData_C09);
        WriteIfMissing(this.table.couponData);

        // One flush after all the writes, before loading.
        PlayerPrefs.Save();
        // Loading last swaps each table field for the stored copy; a key with no stored string
        // would load as null instead.
        DataLoadStream();
    }

    /// <summary>
    /// obj must be non-null because its ToString supplies the key; the shown record classes don't
    /// override ToString, so the key is the type name, e.g. CharacterData_03.
    /// </summary>
    private void WriteIfMissing(object obj)
    {
        string key = obj.ToString();

        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetString(key, Serialize(obj));
        }
    }

    /// <summary>
    /// Uses the same key scheme as Initialize; SaveData flushes after each record, so one full save
    /// calls PlayerPrefs.Save 24 times.
    /// </summary>
    public void DataSaveStream()
    {
        SaveData(this.table.gameData);
        SaveData(this.table.achievement);
        SaveData(this.table.characterData_00);
        SaveData(this.table.characterData_01);
        SaveData(this.table.characterData_02);
        SaveData(this.table.characterData_03);
        SaveData(this.table.characterData_04);
        SaveData(this.table.characterData_05);
        SaveData(this.table.characterData_06);
        SaveData(this.table.characterData_07);
        SaveData(this.table.characterData_08);
        SaveData(this.table.characterData_09);
        SaveData(this.table.hardModeData);
        SaveData(this.table.hardModeData_C00);
        SaveData(this.table.hardModeData_C01);
        SaveData(this.table.hardModeData_C02);
        SaveData(this.table.hardModeData_C03);
        SaveData(this.table.hardModeData_C04);
        SaveData(this.table.hardModeData_C05);
        SaveData(this.table.hardModeData_C06);
        SaveData(this.table.hardModeData_C07);
        SaveData(this.table.hardModeData_C08);
        SaveData(this.table.hardModeData_C09);
        SaveData(this.table.couponData);
    }

    /// <summary>
    /// Each current field must be non-null because it supplies its own key. If a stored string is
    /// empty, that field becomes null, and a later LoadData on it fails at obj.ToString().
    /// </summary>
    public void DataLoadStream()
    {
        this.table.gameData = LoadData(this.table.gameData);
        this.table.achievement = LoadData(this.table.achievement);
        this.table.characterData_00 = LoadData(this.table.characterData_00);
        this.table.characterData_01 = LoadData(this.table.characterData_01);
        this.table.characterData_02 = LoadData(this.table.characterData_02);
        this.table.characterData_03 = LoadData(this.table.characterData_03);
        this.table.characterData_04 = LoadData(this.table.characterData_04);
        this.table.characterData_05 = LoadData(this.table.characterData_05);
        this.table.characterData_06 = LoadData(this.table.characterData_06);
        this.table.characterData_07 = LoadData(this.table.characterData_07);
        this.table.characterData_08 = LoadData(this.table.characterData_08);
        this.table.characterData_09 = LoadData(this.table.characterData_09);
        this.table.hardModeData = LoadData(this.table.hardModeData);
        this.table.hardModeData_C00 = LoadData(this.table.hardModeData_C00);
        this.table.hardModeData_C01 = LoadData(this.table.hardModeData_C01);
        this.table.hardModeData_C02 = LoadData(this.table.hardModeData_C02);
        this.table.hardModeData_C03 = LoadData(this.table.hardModeData_C03);
        this.table.hardModeData_C04 = LoadData(this.table.hardModeData_C04);
        this.table.hardModeData_C05 = LoadData(this.table.hardModeData_C05);
        this.table.hardModeData_C06 = LoadData(this.table.hardModeData_C06);
        this.table.hardModeData_C07 = LoadData(this.table.hardModeData_C07);
        this.table.hardModeData_C08 = LoadData(this.table.hardModeData_C08);
        this.table.hardModeData_C09 = LoadData(this.table.hardModeData_C09);
        this.table.couponData = LoadData(this.table.couponData);
    }

    /// <summary>
    /// The value is JsonUtility JSON of the object's serializable fields; renaming a shown record
    /// class changes its key, leaving the old save under the old name.
    /// </summary>
    public void SaveData<T>(T obj)
    {
        string key = obj.ToString();
        string value = Serialize(obj);

        PlayerPrefs.SetString(key, value);
        // Flushing here makes a single SaveData persist on its own.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The argument only supplies the key; its field values are ignored and a new instance is
    /// returned, which the caller must assign back.
    /// </summary>
    public T LoadData<T>(T obj)
    {
        string key = obj.ToString();
        string value = PlayerPrefs.GetString(key, string.Empty);

        return Deserialize<T>(value);
    }

    private static string Serialize(object obj)
    {
        return JsonUtility.ToJson(obj);
    }

    /// <summary>
    /// Null or empty input returns default(T), which is null for the class records here, instead of
    /// calling JsonUtility.
    /// </summary>
    private static T Deserialize<T>(string json)
    {
        if (json != null && json != string.Empty)
        {
            return JsonUtility.FromJson<T>(json);
        }

        return default(T);
    }
}

/// <summary>
/// Three lists of achievement ID strings, serialized as JSON arrays.
/// </summary>
[Serializable]
public class AchievementData
{
    public List<string> archiveAchievementIDs;
    public List<string> unsyncedAchievementIDs;
    public List<string> syncedAchievementIDs;

    /// <summary>
    /// A new record starts with ACHIEVEMENT_ID_01 to ACHIEVEMENT_ID_19 in the archive list and both
    /// other lists empty.
    /// </summary>
    public AchievementData()
    {
        List<string> archives = new List<string>();
        archives.Add("ACHIEVEMENT_ID_01");
        archives.Add("ACHIEVEMENT_ID_02");
        archives.Add("ACHIEVEMENT_ID_03");
        archives.Add("ACHIEVEMENT_ID_04");
        archives.Add("ACHIEVEMENT_ID_05");
        archives.Add("ACHIEVEMENT_ID_06");
        archives.Add("ACHIEVEMENT_ID_07");
        archives.Add("ACHIEVEMENT_ID_08");
        archives.Add("ACHIEVEMENT_ID_09");
        archives.Add("ACHIEVEMENT_ID_10");
        archives.Add("ACHIEVEMENT_ID_11");
        archives.Add("ACHIEVEMENT_ID_12");
        archives.Add("ACHIEVEMENT_ID_13");
        archives.Add("ACHIEVEMENT_ID_14");
        archives.Add("ACHIEVEMENT_ID_15");
        archives.Add("ACHIEVEMENT_ID_16");
        archives.Add("ACHIEVEMENT_ID_17");
        archives.Add("ACHIEVEMENT_ID_18");
        archives.Add("ACHIEVEMENT_ID_19");

        this.archiveAchievementIDs = archives;
        this.unsyncedAchievementIDs = new List<string>();
        this.syncedAchievementIDs = new List<string>();
    }
}

/// <summary>
/// CharacterData_00 to CharacterData_09 share one layout; as distinct types, each gets its own
/// type-name key and saved JSON. Scores and levels start at 0 and damage at 10.
/// </summary>
[Serializable]

public class CharacterData_00
{
    public int highScore = 0;
    public int totalScore = 0;
    public int level = 0;
    public int fellLevel = 0;
    public int damage = 10;
}

[Serializable]

public class CharacterData_01
{
    public int highScore = 0;
    public int totalScore = 0;
    public int level = 0;
    public int fellLevel = 0;
    public int damage = 10;
}

[Serializable]

public class CharacterData_02
{
    public int highScore = 0;
    public int totalScore = 0;
    public int level = 0;
    public int fellLevel = 0;
    public int damage = 10;
}

[Serializable]

public class CharacterData_03
{
    public int highScore = 0;
    public int totalScore = 0;
    public int level = 0;
    public int fellLevel = 0;
    public int damage = 10;
}

[Serializable]

public class CharacterData_04
{
    public int highScore = 0;
    public int totalScore = 0;
    public int level = 0;
    public int fellLevel = 0;
    public int damage = 10;
}

[Serializable]

public class CharacterData_05
{
    public int highScore = 0;
    public int totalScore = 0;
    public int level = 0;
    public int fellLevel = 0;
    public int damage = 10;
}

[Serializable]

public class CharacterData_06
{
    public int highScore = 0;
    public int totalScore = 0;
    public int level = 0;
    public int fellLevel = 0;
    public int damage = 10;
}

[Serializable]

public class CharacterData_07
{
    public int highScore = 0;
    public int totalScore = 0;
    public int level = 0;
    public int fellLevel = 0;
    public int damage = 10;
}

[Serializable]

public class CharacterData_08
{
    public int highScore = 0;
    public int totalScore = 0;
    public int level = 0;
    public int fellLevel = 0;
    public int damage = 10;
}

[Serializable]

public class CharacterData_09
{
    public int highScore = 0;
    public int totalScore = 0;
    public int level = 0;
    public int fellLevel = 0;
    public int damage = 10;
}

/// <summary>
/// A fresh record holds 100 flags, all false, so valid indices run from 0 to 99.
/// </summary>
[Serializable]
public class CouponData
{
    public bool[] couponUsage = new bool[100];
}

/// <summary>
/// Not marked Serializable. Each array starts with a bracketed speaker label, and \n inside the
/// strings breaks the displayed lines.
/// </summary>
public class DialogueData
{
    public string[] dialogue_0 = new string[]
    {
        "[ 莉莉 ]",
        "噔噔~! 欢迎光临!\n非常感谢您报名参加我们的基\n础修炼课程 [步步为赢]!",
        "我担任各位的向导和教练. \n请叫我莉莉老师. \n以后会经常见到的,好好相处吧!",
        "在这里, 为了能够锻炼成为勇士\n的重要基础[脚步], 提供假想的\n迷宫训修炼所.",
        "从迈出第一步开始! 勇士强有力\n的魔法, 华丽的剑舞和武术, 都是\n以稳定的站立和步伐为基础.",
        "无需武器和装备, 可以徒手进行\n简便的修炼! 嗯...轻松地做应\n更有助于锻炼舞步.",
        "修炼方法本身就很简单, 所以现\n在说明一次就可以知道. 你们会\n集中听吧?",
        "啊咳! 那么... 下面会看见两个\n圆圆的按钮. 分别相当于左脚\n和右脚.",
        "迈出第一步时, 不管先走哪边都\n无所谓. 那么, 首先随便按下按钮, \n迈出第一步呢?",

    };
    public string[] dialogue_1 = new string[]
    {
        "[ 莉莉 ]",
        "鼓掌! 做得很好!\n从现在开始才是核心.",
        "在两个按钮中按下最后按下\n的按钮和另一侧按钮, 就能向前\n进的方向前进.",
        "左脚! 右脚! 左脚! 右脚! 右脚!\n哈! 二! 哈! 二!\n这样的感觉......?",
        "说明太完美了吧,\n一听就能理解吧?",
        "如果到达拐角想改变方向的话,\n再次按下最后按的按钮!\n习惯了就会变得很有节奏感~",
        "为了实战化训练, 中间还特意安\n排了特制史莱姆, 不要紧张, 用同\n样的要领突破就行!",
        "注意一下上端的限定时间, 要不\n要练习一下? 如果没有标准, 不\n容易修炼, 所以要注意时间管理!",
        "嗯~ 除此之外...也许不用多说,\n做起来自然会知道的!\n因为重要的是舞步! 嘿嘿...",
        "百闻不如一见! 先以100分为\n目标吧! 我会帮助其他修炼生的,\n如果达到100分, 请叫我!"
    };
    public string[] dialogue_100 = new string[]
    {
        "[ 莉莉 ]",
        "哇~!  已经到达100分! 好像已经\n习惯了吧? 看似简单的舞步, 意外\n并不容易吧?",
        "中间碰到的史莱姆怎么样? \n因柔软看起来软弱, 所以更难以\n攻击.",
        "尽管如此, 努力修炼的话, 脚不\n知不觉地能一放过,可以衡量增\n长的, 非常合适的对手.",
        "我定期来检查你做得好不好! \n可以不受限制地使用迷宫, \n不要受伤, 请集中练习!"
    };
    public string[] dialogue_200 = new string[]
    {
        "[ 莉莉 ]",
        "已经达到200分了! 是不是想尽\n快看我, 加劲儿练习了吗? 果然有\n这么美丽的老师, 效率就会提高!",
        "哈哈...对不起. 开玩笑的... 难道\n做出那样的表情啊! 有点不好意思.\n嗯. 在等着你叫我过来.",
        "有话要对你说! 前面安排了新的史\n莱姆! 因他们是更扛打的, 更注意\n时间再走吧!",
        "如果太难突破的话, 在使用训练\n所之前, 为增强力量投资于升级\n也是不错的方法.",
        "那么现在向300分奋力奔跑吧!\n期待你达成目标, 用明亮的眼神\n叫我. 加油!"
    };
    public string[] dialogue_300 = new string[]
    {
        "[ 莉莉 ]",
        "오哇! 已经到这里了? 还是这个区间\n的提高速度太快了! 当然这是我们\n修炼生们努力的结果! 做得好!",
        "好像变得更加勇敢! 嘿嘿...不是\n空话! 自己不觉得心满意足吗? 看\n到各位的成长, 我感到非常满足!",
        "现在是否产生了自信心? 怎么样?\n素质固然重要, 但是能够坚持不懈,\n就没有战胜不了的才能!",
        "这是在基础课程中, 大家要学习\n的东西.",
        "那我们接着去吧. 对了, 虽然努力\n很重要, 但是累了一定要休息! \n因集中力下降, 很容易受伤. 加油!"
    };
    public string[] dialogue_400 = new string[]
    {
        "[ 莉莉 ]",
        "哇~! 到达400分! 怎么样? 因不\n熟悉而受苦的时期现在也记不起\n来了吗? 容易吗, 难吗?",
        "我也有和大家一样的时候! 嘿嘿.\n当时我比大家熟练速度更慢.\n总想着一下子就能做好.",
        "比别人做的要快,做不好的话好像\n就会落后. 没有必要那么着急, 过\n了很长时间后才会醒悟.",
        "我想世上一切都一样! \n好事都是在坚实地积累单纯的工\n作中出来的~",
        "即使继续摔倒, 坚持不放弃是最\n重要的, 现在能感觉到了吧?\n这个阶段过去之后会觉得没什么.",
        "那我们继续走吧! 这次也安排了\n符合成长实力的新史莱姆. \n加油加油! 加油吧!"
    };
    public string[] dialogue_500 = new string[]
    {
        "[ 莉莉 ]",
        "哇! 祝贺你达到500分! 如果可以\n到这里, 那么基础训练路线也可\n以算作获得了结业资格.",
        "之后是步法技术的中级成绩. \n现在一点也感觉不到初学者\n的感觉~!",
        "看到成长的各位的样子, 感到非\n常满意!",
        "虽然一直说了好话, 但是当上勇\n士后, 有可能会遇到无法忍受的\n瞬间.",
        "会带来挫折的对象可能是威胁生命\n的强大敌人, 也是令自己寒酸的亲\n近的同事, 也有可能是无力的自己.",
        "踏实, 勤奋努力, 遇到碰撞也没有\n办法的, 正面无法越过的巨大墙壁\n的话, 不逾越而回去也是好办法.",
        "这时候才能看到一条路! 人生的\n路不是像修炼用的迷宫一样的一\n条路. 挫折的时间,多探索挑战吧!"
    };

    public string[] dialogue_600 = new string[]
    {
        "[ 莉莉 ]",
        "啊啊啊啊...到了600分!\n做得真好!! 可是... 是一边充分休\n息一边练习的吧?",
        "健康恶化就本末倒置.",
        "你觉得如果史莱姆种类更多样的\n话修炼就不会那么无聊吗? 你变\n得非常有余裕了.",
        "...我向修炼院院长提出建议.",
        "虽然院长也对设施改善充满热情...\n但看来有事受苦.",
        "如果培训生多的话,我们的设施会\n好一点的...",
        "(莉莉老师带着复杂心情的眼神)\n.........\n(哔哩)"
    };
    public string[] dialogue_700 = new string[]
    {
        "[ 莉莉 ]",
        "700分! 幸运七~! 真了不起!! \n没想到能做到这点儿! 能和现役\n勇士们比肩!",
        "如果能做到这点儿, 再也不需主\n教练了! 舞步课程结业! \n盖章! 鼓掌!",
        "想起尴尬地迈出第一步的时候. \n都记不得你跌倒过多少次了.",
        "虽然这是基础中基础的步法过程, \n以后也要经过很多训练, 但一定\n要记住第一次取得的成就.",
        "什么困难的事, 最终能做到的! \n就像您做的.",
        "对结业生培训所总是免费开放的, \n请随时来使用.\n能带朋友过来就更好...嘿嘿.",
        "那么, 我的指导就到这里! 别忘了! \n在基础训练所学的! 我说的话你理\n解了吗? 来! 快往前走!"
    };
}
