// The game's two scenes and its character prefabs, built as the Unity editor would have saved them:
// one object per script, every inspector field filled with a blank object or asset, the UI laid
// out in its screens, and the few links and labels that the scripts expect to find set up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Register ties each scene name to a builder. Each builder first empties the three shared tables
/// below, then creates the objects that the scene's scripts and GameHost look up by type or by
/// name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The assembly whose MonoBehaviour types become content scripts; only fields declared in it
    /// are filled, and only its [Serializable] types are created by default.
    /// </summary>
    static readonly Assembly Game = typeof(GameMaster).Assembly;
    /// <summary>
    /// These scripts get no object of their own in the content scene: SplashScene is built by
    /// BuildSplash, CharacterEyeTex is added to the character prefabs, and ChildEffects to some
    /// deco block prefabs.
    /// </summary>
    static readonly string[] NotInContent = { "SplashScene", "CharacterEyeTex", "ChildEffects" };

    /// <summary>Array lengths: what the scripts index (a loop over Length gets every entry filled).</summary>
    static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
    {
        // ResourceLoad sets entry 0; EnemyType gives 0..4 (enemy, die and attack effects);
        // TimeItemType 0..1; sub-block cases 0..3; deco types 0..18; 11 copies per block prefab
        // need 4 prefabs for the 40 shown blocks (5, one per block material); 8 copies per dust
        // prefab and one dust per frame for its 0.6 s need 5 prefabs.
        ["characterObj"] = 1, ["coinObj"] = 1, ["gemObj"] = 1, ["timeItemObj"] = 2, ["decoBlockObj"] = 19,
        ["blockObj"] = 5, ["subBlockObj"] = 4, ["enemyObj"] = 5, ["enemyGui"] = 1, ["blockLineFx"] = 1,
        ["startUpFx"] = 1, ["earnCoinFx"] = 1, ["earnGemFx"] = 1, ["earnTimeFx"] = 1, ["stepDustFx"] = 5,
        ["speedFx"] = 1, ["attackFx"] = 5, ["enemyDieFx"] = 5, ["feverEnterFx"] = 1,
        // Faces by character 0..9 and enemy type 0..4; grade ranks 0..3; sign 0..1.
        ["characterFaceNormal2D"] = 10, ["characterFaceCloseEye2D"] = 10, ["enemyFaceNormal2D"] = 5,
        ["enemyFaceDamage2D"] = 5, ["gradeTextSprite"] = 4, ["gradeDecoSprite"] = 2, ["signTextSprite"] = 2,
        // Screens have three panels each; six characters on view; PlayHardMode uses materials 0..4.
        ["lobbySubGui"] = 3, ["optionSubGui"] = 3, ["shopSubGui"] = 3, ["characterSubGui"] = 3,
        ["playSubGui"] = 3, ["resultSubGui"] = 3, ["characterPortraitIcon"] = 6,
        ["characterPortraitSprite"] = 6, ["characterPortraitFrameSprite"] = 2, ["blockMaterial"] = 5,
    };

    /// <summary>
    /// Array fields with these names get their entries from Prefab instead of Make. Those entries
    /// are standalone objects that never enter Made or Named, so the text walk in GameHost.Show
    /// never reaches them.
    /// </summary>
    static readonly HashSet<string> Prefabs = new HashSet<string>
    {
        "characterObj", "coinObj", "gemObj", "timeItemObj", "decoBlockObj", "blockObj", "subBlockObj",
        "enemyObj", "enemyGui", "blockLineFx", "startUpFx", "earnCoinFx", "earnGemFx", "earnTimeFx",
        "stepDustFx", "speedFx", "attackFx", "enemyDieFx", "feverEnterFx",
    };

    /// <summary>The UI hierarchy: "parent: children".</summary>
    static readonly string[] Layout =
    {
        "topDecoFrameGui: gemText coinText",
        "lobbyGuiSession: lobbySubGui0 lobbySubGui1 lobbySubGui2 hardModeInfoBase hardModeInfoText",
        "lobbySubGui0: titleLogoGui",
        "lobbySubGui1: socialMotionButton",
        "optionGuiSession: optionSubGui0 optionSubGui1 optionSubGui2",
        "optionSubGui1: buttonGraphicMainText buttonBgmMainText buttonFXSoundMainText buttonLanguageMainText"
            + " buttonReviewDialogueMainText buttonCreditsMainText buttonGraphicSubText buttonBgmSubText"
            + " buttonFXSoundSubText buttonLanguageSubText",
        "shopGuiSession: shopSubGui0 shopSubGui1 shopSubGui2",
        "shopSubGui2: buttonRemoveAd",
        "characterGuiSession: characterSubGui0 characterSubGui1 characterSubGui2",
        "characterSubGui0: characterPortraitIcon0 characterPortraitIcon1 characterPortraitIcon2"
            + " characterPortraitIcon3 characterPortraitIcon4 characterPortraitIcon5",
        "characterSubGui1: selectedCharacterPortrait selectedCharacterName selectedCharacterLevel"
            + " selectedCharacterDamage selectedCharacterSkill_0 selectedCharacterSkill_1",
        "characterSubGui2: unlockButton selectButton enhanceButton",
        "unlockButton: unlockCostIcon_coin unlockCostText_coin unlockCostIcon_gem unlockCostText_gem",
        "selectButton: selectStateText",
        "enhanceButton: enhanceCostIcon enhanceCostText enhanceCompleteText",
        "playGuiSession: playSubGui0 playSubGui1 playSubGui2",
        "playSubGui0: timerGui countdownFillGui scoreGui highScoreGui earnCoinGui pauseButton feverGaugeFill"
            + " feverGaugeText gradeGaugeFill gradeGaugeText",
        "playSubGui1: gradeText gradeTextShade gradeDeco gradeReward feverText feverTextShade feverDeco"
            + " signText signTextShade signDeco",
        "playSubGui2: mainFrame_L mainFrame_R",
        "mainFrame_L: playButtonIcon_L subFrame_L subFrameRivet_L frameRivet_L guideFrame_L",
        "mainFrame_R: playButtonIcon_R subFrame_R subFrameRivet_R frameRivet_R guideFrame_R",
        "guideFrame_L: iconLeft_L iconRight_L iconSword_L",
        "guideFrame_R: iconLeft_R iconRight_R iconSword_R",
        "resultGuiSession: resultSubGui0 resultSubGui1 resultSubGui2",
        "resultSubGui0: resultScoreGui resultEarnCoinGui",
        "resultSubGui1: resultTotalScoreGui resultChaTotalScoreGui resultHighScoreGui resultChaHighScoreGui",
        "resultSubGui2: resultHomeButton resultDoubleButton resultRestartButton reviveButton",
        "dialogueSession: dialogueFrame dialoguePortrait",
        "dialogueFrame: dialogueNameText dialogueText dialogueSkipButton",
        "dialoguePortrait: apPortrait",
        "confirmPopupSession: confirmPopupFrame",
        "confirmPopupFrame: confirmText confirmButtonSingle confirmButtonDouble cancelButtonDouble",
        "confirmPopupSession_Coupon: confirmPopupFrame_Coupon",
        "confirmPopupFrame_Coupon: confirmText_Coupon confirmButtonDouble_Coupon cancelButtonDouble_Coupon"
            + " couponInputField",
        "feedbackPopupSession: feedbackItemFrame feedbackConfirmButton beamCircle sparkleForCoin sparkleForGem"
            + " sparkleForEnhance sparkleForUnlock",
        "feedbackItemFrame: feedbackItem feedbackText",
    };

    /// <summary>
    /// Deactivated at the end of BuildContent, after the hierarchy and labels are in place; each
    /// name must already be in Named or the indexer throws.
    /// </summary>
    static readonly string[] StartInactive =
    {
        "introGuiSession", "lobbyGuiSession", "optionGuiSession", "shopGuiSession", "characterGuiSession",
        "bgGuiSession", "playGuiSession", "resultGuiSession", "playPauseSession", "dialogueSession",
        "confirmPopupSession", "confirmPopupSession_Coupon", "feedbackPopupSession", "topDecoFrameGui",
        "botDecoFrameGui", "botInnerDecoFrameGui", "creditsPopup", "blind",
    };

    /// <summary>Objects that are clicked: they hold a Button.</summary>
    public static readonly string[] Buttons =
    {
        "mainFrame_L", "mainFrame_R", "pauseButton", "resultHomeButton", "resultDoubleButton",
        "resultRestartButton", "reviveButton", "unlockButton", "selectButton", "enhanceButton",
        "socialMotionButton", "confirmButtonSingle", "confirmButtonDouble", "cancelButtonDouble",
        "confirmButtonDouble_Coupon", "cancelButtonDouble_Coupon", "feedbackConfirmButton", "buttonRemoveAd",
    };

    /// <summary>
    /// OptionLanguage's Text arrays: each label is "where|English|Korean", where is an object, an
    /// object's child by index ("scoreGui/0") or a new label object ("lobbySubGui2/playLabel").
    /// The scene's labels are written in Korean, the game's default language.
    /// </summary>
    static readonly Dictionary<string, string[]> Labels = new Dictionary<string, string[]>
    {
        ["lobbyText"] = new[]
        {
            "lobbySubGui2/playLabel|Play|플레이", "lobbySubGui2/shopLabel|Shop|상점",
            "lobbySubGui2/characterLabel|Characters|캐릭터", "lobbySubGui2/optionLabel|Options|옵션",
            "lobbySubGui1/hardModeLabel|Hard mode|하드 모드", "lobbySubGui1/couponLabel|Coupon|쿠폰",
            "hardModeInfoText|Hard mode on|하드 모드 켜짐",
        },
        ["OptionText"] = new[]
        {
            "buttonGraphicMainText|Graphics|그래픽", "buttonBgmMainText|Music|배경음",
            "buttonFXSoundMainText|Sound effects|효과음", "buttonLanguageMainText|Language|언어",
            "buttonReviewDialogueMainText|Review dialogue|대화 다시 보기", "buttonCreditsMainText|Credits|제작진",
            "optionSubGui0/optionTitle|Options|옵션",
            "buttonGraphicSubText|HIGH|높음 ( HIGH )", "buttonBgmSubText|ON|켜짐 ( ON )",
            "buttonFXSoundSubText|ON|켜짐 ( ON )", "buttonLanguageSubText|ENGLISH|한국어 ( KOREAN )",
            "creditsPopup/creditsTitle|Credits|제작진",
        },
        ["ShopText"] = new[]
        {
            "shopSubGui0/shopTitle|Shop|상점", "shopSubGui1/coin500Label|500 coins for an ad|광고 보고 500 코인",
            "shopSubGui1/coin2000Label|2000 coins for 10 gems|보석 10개로 2000 코인",
            "shopSubGui1/coin9000Label|9000 coins for 40 gems|보석 40개로 9000 코인",
            "shopSubGui2/gem50Label|50 gems|보석 50개", "shopSubGui2/gem200Label|200 gems|보석 200개",
            "buttonRemoveAd/removeAdLabel|Remove ads|광고 제거",
        },
        ["CharacterText"] = new[]
        {
            "characterSubGui0/characterTitle|Characters|캐릭터", "unlockButton/unlockLabel|Unlock|잠금 해제",
            "enhanceButton/enhanceLabel|Enhance|강화", "enhanceCompleteText|Max level|최대 레벨",
        },
        ["PlayText"] = new[]
        {
            "earnCoinGui/0|Coins|획득 코인", "scoreGui/0|Score|점수", "highScoreGui/0|Best|최고 점수",
            "playPauseSession/pauseTitle|Paused|일시 정지",
        },
        ["ResultText"] = new[]
        {
            "resultScoreGui/1|Score|점수", "resultTotalScoreGui/1|Total score|누적 점수",
            "resultHighScoreGui/1|Best score|최고 점수", "resultEarnCoinGui/1|Coins earned|획득 코인",
            "resultChaTotalScoreGui/1|Character total|캐릭터 누적 점수",
            "resultChaHighScoreGui/1|Character best|캐릭터 최고 점수", "resultHomeButton/homeLabel|Home|홈",
            "resultDoubleButton/doubleLabel|Double coins|코인 두 배", "resultRestartButton/restartLabel|Restart|다시 하기",
            "reviveButton/0|Revive|부활",
        },
        ["PopupText"] = new[]
        {
            "confirmButtonSingle/okLabel|OK|확인", "confirmButtonDouble/confirmLabel|Confirm|확인",
            "cancelButtonDouble/cancelLabel|Cancel|취소", "confirmText_Coupon|Enter a coupon code|쿠폰 번호를 입력하세요",
            "confirmButtonDouble_Coupon/couponConfirmLabel|Confirm|확인",
            "cancelButtonDouble_Coupon/couponCancelLabel|Close|닫기", "feedbackConfirmButton/feedbackOkLabel|OK|확인",
        },
    };

    /// <summary>The content scene's scripts by type.</summary>
    public static readonly Dictionary<Type, Component> Scripts = new Dictionary<Type, Component>();

    /// <summary>The scene objects that the scene file holds, by name (the first of a name).</summary>
    public static readonly Dictionary<string, GameObject> Named = new Dictionary<string, GameObject>();

    /// <summary>Every object of the current scene's file, in order.</summary>
    public static readonly List<GameObject> Made = new List<GameObject>();

    /// <summary>
    /// GameHost.Start calls this before loading "00_SPLASH", so both names resolve to their
    /// builders.
    /// </summary>
    public static void Register()
    {
        SceneManager.RegisterScene("00_SPLASH", BuildSplash);
        SceneManager.RegisterScene("01_CONTENT", BuildContent);
    }

    /// <summary>
    /// Clearing first empties Scripts, so GameHost.Get returns null for every content script while
    /// the splash is up; the one SplashScene object gets its fields filled like any content script.
    /// </summary>
    static void BuildSplash()
    {
        Clear();
        Fill(Blank("SplashScene").AddComponent<SplashScene>());
    }

    /// <summary>
    /// Every script object is created before any is filled, so a field typed as another script
    /// receives that script's single instance from Scripts rather than a fresh blank object.
    /// </summary>
    static void BuildContent()
    {
        Clear();
        // Sorting by name fixes the creation order, and with it the order of Made and which object
        // keeps a name in Named when two share it.
        foreach (Type type in Game.GetTypes().Where(t => t.IsSubclassOf(typeof(MonoBehaviour))
            && !NotInContent.Contains(t.Name)).OrderBy(t => t.Name))
        {
            // Each script's object is named after its type, so Named["ResourceTable"] is the
            // object holding the ResourceTable script.
            Scripts[type] = Blank(type.Name).AddComponent(type);
        }
        foreach (Component script in Scripts.Values.ToList())
        {
            // Fill can add objects to Made and Named but never to Scripts.
            Fill(script);
        }

        // The UI hierarchy, the buttons, OptionLanguage's labels, the screens that start hidden.
        foreach (string line in Layout)
        {
            // parts[0] is the parent and parts[1] the space-separated children; RemoveEmptyEntries
            // drops the blank left after the colon. Every name must already exist, either as a
            // filled field or as an array entry such as shopSubGui2, the third entry of
            // shopSubGui.
            string[] parts = line.Split(':');
            foreach (string child in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // Parenting only links transforms, so Layout's lines can come in any order, e.g.
                // unlockButton under characterSubGui2 and its cost icons under unlockButton.
                Named[child].transform.SetParent(Named[parts[0]].transform);
            }
        }
        foreach (string button in Buttons)
        {
            // Without this component GameHost.Click refuses the object as "not enabled".
            Named[button].AddComponent<Button>();
        }
        // Whatever object is creditsPopup's first child at this point becomes the credits close
        // button. It is stored under its new name so GameHost's "credits-close" command finds it.
        GameObject close = Named["creditsPopup"].transform.GetChild(0).gameObject;
        close.name = "creditsCloseButton";
        close.AddComponent<Button>();
        Named[close.name] = close;

        OptionLanguage language = (OptionLanguage)Scripts[typeof(OptionLanguage)];
        foreach (KeyValuePair<string, string[]> array in Labels)
        {
            // Each row splits into three parts: where, English and Korean.
            string[][] rows = array.Value.Select(row => row.Split('|')).ToArray();
            // The key minus its final "Text", with its first letter lowered. "lobbyText" (9 chars)
            // gives 'l' + Substring(1, 4) = "lobby", so the English and Korean arrays go to
            // lobbyEnglish and lobbyKorean.
            string strings = char.ToLower(array.Key[0]) + array.Key.Substring(1, array.Key.Length - 5);
            // The field named exactly as the key receives the Text components themselves, in the
            // same order as the two string arrays.
            Set(language, array.Key, rows.Select(row => LabelText(row[0], row[2])).ToArray());
            Set(language, strings + "English", rows.Select(row => row[1]).ToArray());
            Set(language, strings + "Korean", rows.Select(row => row[2]).ToArray());
        }

        foreach (string name in StartInactive)
        {
            // The sessions are hidden only now, once the labels have been found and written.
            Named[name].SetActive(false);
        }
        // The platform object and the coupon button wait hidden for the scripts that switch them on.
        ((PlatformBaseActivate)Scripts[typeof(PlatformBaseActivate)]).activeObject.SetActive(false);
        ((CouponButtonActivate)Scripts[typeof(CouponButtonActivate)]).activeObject.SetActive(false);

        // The character prefabs that ResourceLoad loads by the current character's number.
        for (int i = 0; i < 10; i++)
        {
            // For example, character 3 becomes "Player_T03" and is registered at
            // "Prefabs/Prefabs_Character/Player_T03".
            GameObject player = new GameObject("Player_T" + i.ToString("00"));
            player.AddComponent<Animator>();
            GameObject face = new GameObject("Face");
            face.transform.SetParent(player.transform);
            face.AddComponent<Renderer>();
            // The eye script on the face learns its character index directly, since it has no
            // content-scene object to be filled from.
            face.AddComponent<CharacterEyeTex>().characterIndex = i;
            player.MakePrefab();
            Resources.Register("Prefabs/Prefabs_Character/" + player.name, player);
        }
    }

    /// <summary>
    /// These tables are shared with GameHost and are rebuilt on every scene build, so nothing from
    /// the previous scene stays reachable through them.
    /// </summary>
    static void Clear()
    {
        Scripts.Clear();
        Named.Clear();
        Made.Clear();
    }

    /// <summary>
    /// Every scene object goes through here. Made keeps all of them, so Show can walk from the root
    /// objects. TryAdd keeps the first object of a name, so a later duplicate is in Made but not
    /// reachable by name.
    /// </summary>
    static GameObject Blank(string name)
    {
        GameObject obj = new GameObject(name);
        Made.Add(obj);
        Named.TryAdd(name, obj);
        return obj;
    }

    /// <summary>Fills the script's public fields left null, as the inspector would.</summary>
    static void Fill(Component script)
    {
        // GetFields also returns inherited public fields. The assembly test skips the engine's own
        // fields, and value-type fields are never null, so they keep their values.
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields that already hold a value keep it. AudioTable's clips start as null and so
            // are filled; menuSound, for example, becomes an AudioClip named "menuSound".
            if (field.DeclaringType.Assembly == Game && field.GetValue(script) == null)
            {
                field.SetValue(script, Make(field.FieldType, field.Name));
            }
        }
    }

    /// <summary>
    /// The checks run in order, and script types come first. SceneGuiFB.table, typed ResourceTable,
    /// therefore gets the scene's ResourceTable script rather than a new component.
    /// </summary>
    static object Make(Type type, string name)
    {
        if (Scripts.TryGetValue(type, out Component script))
        {
            return script;
        }
        if (type == typeof(GameObject))
        {
            // The blank object takes the field's name, which is how Named["feedbackPopupSession"]
            // and the Layout and StartInactive names resolve.
            return Blank(name);
        }
        if (typeof(Transform).IsAssignableFrom(type))
        {
            return Blank(name).transform;
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            // Any other component type gets its own new object named after the field.
            return Blank(name).AddComponent(type);
        }
        if (typeof(Object).IsAssignableFrom(type))
        {
            // Assets such as clips, sprites and materials are plain objects with no GameObject, so
            // they are neither in Made nor in Named.
            Object asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        if (type == typeof(string))
        {
            return "";
        }
        if (type.IsArray)
        {
            // A name missing from Lengths leaves length at 0 and yields an empty array.
            Lengths.TryGetValue(name, out int length);
            Array array = Array.CreateInstance(type.GetElementType(), length);
            for (int i = 0; i < length; i++)
            {
                // Entries are named by appending the index: lobbySubGui gives lobbySubGui0,
                // lobbySubGui1 and lobbySubGui2, the names that Layout uses.
                array.SetValue(Prefabs.Contains(name) ? Prefab(name, i) : Make(type.GetElementType(), name + i), i);
            }
            return array;
        }
        bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        // Lists and the game's own [Serializable] types get a default instance whose fields are
        // not filled in turn. Any other type returns null, so the field stays null.
        if (list || type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly == Game)
        {
            return Activator.CreateInstance(type);
        }
        return null;
    }

    /// <summary>A blank prefab; deco blocks have their two side pieces, and 12 to 14 a torch.</summary>
    static GameObject Prefab(string name, int index)
    {
        // A direct new GameObject rather than Blank, so the prefab stays out of Made and Named.
        GameObject prefab = new GameObject(name + index);
        if (name == "decoBlockObj")
        {
            prefab.transform.GetChild(1);
            // Only deco types 12, 13 and 14 get a torch; the torch is both parented under the
            // prefab and listed in its ChildEffects.torchFxs.
            if (index >= 12 && index <= 14)
            {
                GameObject torch = new GameObject("torch");
                torch.transform.SetParent(prefab.transform);
                prefab.AddComponent<ChildEffects>().torchFxs.Add(torch);
            }
        }
        prefab.MakePrefab();
        return prefab;
    }

    /// <summary>
    /// "scoreGui/0" takes child 0 of scoreGui, "lobbySubGui2/playLabel" makes a new playLabel
    /// object under lobbySubGui2, and "hardModeInfoText" uses that object itself. The Text found
    /// there gets the Korean string.
    /// </summary>
    static Text LabelText(string where, string korean)
    {
        string[] parts = where.Split('/');
        GameObject obj = Named[parts[0]];
        // A second part made only of digits is always read as a child index, never as a new
        // label's name.
        if (parts.Length > 1 && int.TryParse(parts[1], out int child))
        {
            obj = obj.transform.GetChild(child).gameObject;
        }
        else if (parts.Length > 1)
        {
            // Blank records the new label in Made and Named, so Show lists it under its parent's
            // name, e.g. "lobbySubGui2/playLabel".
            GameObject labelObject = Blank(parts[1]);
            labelObject.transform.SetParent(obj.transform);
            obj = labelObject;
        }
        Text label = obj.GetComponent<Text>();
        label.text = korean;
        return label;
    }

    static void Set(object target, string field, object value)
    {
        // GetField finds public fields only and returns null for an unknown name, so a label array
        // that OptionLanguage lacks makes this line throw.
        target.GetType().GetField(field).SetValue(target, value);
    }
}
