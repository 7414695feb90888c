// The game runner: starts the game as the Unity player does, applies the start's commands (each at
// the next frame of 1/60 s) and tells what the screen shows. Tests drive the game through it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameHost
{
    public const float FrameTime = 1f / 60f;

    /// <summary>The buttons that call GameMaster.UserInput(N); any other N has no gate here.</summary>
    static readonly Dictionary<int, string> PressButtons = new Dictionary<int, string>
    {
        [0] = "mainFrame_L", [1] = "mainFrame_R", [2] = "pauseButton", [7] = "resultHomeButton",
        [8] = "resultDoubleButton", [9] = "resultRestartButton", [28] = "unlockButton", [29] = "selectButton",
        [30] = "enhanceButton", [40] = "socialMotionButton", [41] = "feedbackConfirmButton", [42] = "reviveButton",
    };

    /// <summary>How many of the effect sounds played in this start the previous show has named.</summary>
    int effectsShown;

    /// <summary>Resets the engine, registers the scenes and runs the first frame of the splash.</summary>
    public void Start()
    {
        effectsShown = 0;
        EngineLoop.Reset();
        Scenes.Register();
        SceneManager.LoadScene("00_SPLASH");
        Step();
    }

    /// <summary>The content scene's script of type T (null before that scene is loaded).</summary>
    public T Get<T>() where T : Component
    {
        Scenes.Scripts.TryGetValue(typeof(T), out Component script);
        return (T)script;
    }

    public void Step()
    {
        EngineLoop.Step(FrameTime);
    }

    public void Wait(float seconds)
    {
        for (int frame = (int)Math.Round(seconds / FrameTime); frame > 0; frame--)
        {
            Step();
        }
    }

    /// <summary>Applies one command at the next frame and returns what to print ("" for nothing).</summary>
    public string Execute(string command)
    {
        string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words.Length > 0 ? words[0] : "")
        {
            case "left":
                return Press(0);
            case "right":
                return Press(1);
            case "press":
                return Press(int.Parse(arg));
            case "key":
                KeyCode key = arg == "x" ? KeyCode.X : arg == "z" ? KeyCode.Z : arg == "space" ? KeyCode.Space : 0;
                return key == 0 ? "unknown key: " + arg : Apply(() => Input.PressKey(key));
            case "confirm":
                return Click("confirmButtonDouble", () => Get<SceneGuiCP>().Processing(0));
            case "ok":
                return Click("confirmButtonSingle", () => Get<SceneGuiCP>().Processing(1));
            case "cancel":
                return Click("cancelButtonDouble", () => Get<SceneGuiCP>().Processing(2));
            case "coupon":
                return Click("confirmButtonDouble_Coupon", () =>
                {
                    Scenes.Named["couponInputField"].GetComponent<InputField>().text = arg;
                    Get<SceneGuiCoupon>().Processing();
                });
            case "coupon-close":
                return Click("cancelButtonDouble_Coupon", Get<SceneGuiCoupon>().ClosePopup);
            case "credits-close":
                return Click("creditsCloseButton", Get<OptionController>().CloseCredits);
            case "graphics":
                return Apply(Get<OptionController>().SetGraphicQuality);
            case "delete-data":
                return Apply(Get<DataController>().DeleteData);
            case "achievements":
                return Apply(Get<GpgsController>().ShowAchievementUI);
            case "leaderboard":
                return Apply(Get<GpgsController>().ShowLeaderboardUI);
            case "buy":
                return Buy(arg);
            case "background":
                return Apply(() => EngineLoop.ApplicationPause(true));
            case "foreground":
                return Apply(() => EngineLoop.ApplicationPause(false));
            case "wait":
                Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                return "";
            case "show":
                return Show();
            default:
                return "unknown command: " + command;
        }
    }

    string Press(int input)
    {
        Action press = () => Get<GameMaster>().UserInput(input);
        return PressButtons.TryGetValue(input, out string button) ? Click(button, press) : Apply(press);
    }

    string Buy(string product)
    {
        PurchaseController purchase = Get<PurchaseController>();
        Action paid = product == "gem50" ? () => purchase.IAPButton_BuyGem(50)
            : product == "gem200" ? () => purchase.IAPButton_BuyGem(200)
            : product == "removeads" ? purchase.IAPButton_BuyRemoveAd : (Action)null;
        if (paid == null)
        {
            return "unknown product: " + product;
        }
        Action buy = () =>
        {
            purchase.TurnBlind(true);
            Store.Purchase(product, paid, purchase.IAPButton_Fail);
        };
        return product == "removeads" ? Click("buttonRemoveAd", buy) : Apply(buy);
    }

    /// <summary>A click reaches its handler only while the button is active and its Button enabled.</summary>
    string Click(string button, Action handler)
    {
        GameObject obj = Scenes.Named.GetValueOrDefault(button);
        if (obj == null || !obj.activeInHierarchy)
        {
            return "refused: " + button + " is not active";
        }
        Button component = obj.GetComponents().OfType<Button>().FirstOrDefault();
        if (component == null || !component.enabled)
        {
            return "refused: " + button + " is not enabled";
        }
        return Apply(handler);
    }

    string Apply(Action action)
    {
        action();
        Step();
        return "";
    }

    /// <summary>
    /// The screen state, the visible texts, the guide icons, the next block, the music and the effect
    /// sounds played since the previous show.
    /// </summary>
    public string Show()
    {
        if (SceneManager.activeSceneName != "01_CONTENT")
        {
            return "screen: splash";
        }
        SceneGui gui = Get<SceneGui>();
        PlayLogic logic = Get<PlayLogic>();
        ResourceTable table = Get<ResourceTable>();
        List<string> lines = new List<string> { "screen: " + gui.State + ", play: " + logic.State };
        if (gui.State == SceneGui.GuiState.play)
        {
            float timer = table.countdownFillGui.GetComponent<Image>().fillAmount;
            lines[0] += ", timer: " + (timer * 100).ToString("0") + "%";
        }
        foreach (GameObject root in Scenes.Made.Where(obj => obj.transform.parent == null))
        {
            AddTexts(root.transform, lines);
        }
        lines.Add("guide: left button " + Icon("_L") + ", right button " + Icon("_R"));
        if (gui.State == SceneGui.GuiState.play && logic.State != PlayLogic.GameState.End)
        {
            // The screen shows the path; this names the tap that reaches the next block.
            lines.Add("next block: " + (Reaches("right") ? "right" : Reaches("left") ? "left" : "none"));
        }
        lines.Add("music: " + Music());
        List<AudioClip> effects = Get<SoundController>().fxSource.oneShots;
        lines.Add("effects: " + (effects.Count > effectsShown
            ? string.Join(", ", effects.Skip(effectsShown).Select(clip => clip.name)) : "none"));
        effectsShown = effects.Count;
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>The music playing, or "none".</summary>
    public string Music()
    {
        AudioSource music = Get<SoundController>().bgmSource;
        return music.isPlaying && music.clip != null ? music.clip.name : "none";
    }

    /// <summary>True when the tap ("left" or "right") would reach a block; no input is recorded.</summary>
    public bool Reaches(string tap)
    {
        PlayLogic logic = Get<PlayLogic>();
        return logic.DiscernCorrection(logic.DiscernInput(tap == "right" ? 0 : 1, false));
    }

    static string Icon(string side)
    {
        string[] icons = { "left", "right", "sword" };
        GameObject[] objects =
        {
            Scenes.Named["iconLeft" + side], Scenes.Named["iconRight" + side], Scenes.Named["iconSword" + side],
        };
        int shown = Array.FindIndex(objects, obj => obj.activeInHierarchy);
        return shown < 0 ? "-" : icons[shown];
    }

    /// <summary>Texts and input fields that are active and not under a hidden canvas group.</summary>
    static void AddTexts(Transform transform, List<string> lines)
    {
        Component[] components = transform.gameObject.GetComponents();
        if (!transform.gameObject.activeSelf || components.OfType<CanvasGroup>().Any(group => group.alpha <= 0f))
        {
            return;
        }
        string name = (transform.parent != null ? transform.parent.name + "/" : "") + transform.name;
        foreach (Component component in components)
        {
            string text = component is Text label && label.enabled ? label.text
                : component is InputField field && field.enabled ? field.text : "";
            if (!string.IsNullOrEmpty(text))
            {
                lines.Add("  " + name + ": " + text.Replace("\n", " "));
            }
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            AddTexts(transform.GetChild(i), lines);
        }
    }
}
