using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the value labels of the option screen (graphics, music, effects, language). Each label
/// is written in the language saved in gameData.language, in the exact forms that
/// OptionLanguage.ChangeCurrentLanguage converts between, so a later language change relabels it.
/// </summary>
public class SceneOption : MonoBehaviour
{
    public ResourceTable table;
    public DataController data;

    Text graphicText, bgmText, fxSoundText, languageText;

    /// <summary>
    /// Only the language label is written here; OptionController.Initialize writes the other three
    /// from the saved settings.
    /// </summary>
    public void Initialize()
    {
        graphicText = table.buttonGraphicSubText.GetComponent<Text>();
        bgmText = table.buttonBgmSubText.GetComponent<Text>();
        fxSoundText = table.buttonFXSoundSubText.GetComponent<Text>();
        languageText = table.buttonLanguageSubText.GetComponent<Text>();

        SetButtonLanguage(data.table.gameData.language);
    }

    /// <summary>
    /// "high" or "low"; any other value leaves the label as it is.
    /// </summary>
    public void SetButtonGraphic(string quality)
    {
        if (quality == "high")
        {
            graphicText.text = LabelText("높음 ( HIGH )", "HIGH");
        }
        else if (quality == "low")
        {
            graphicText.text = LabelText("낮음 ( LOW )", "LOW");
        }
    }

    public void SetButtonBgm(bool on)
    {
        if (on)
        {
            bgmText.text = LabelText("켜짐 ( ON )", "ON");
        }
        else
        {
            bgmText.text = LabelText("꺼짐 ( OFF )", "OFF");
        }
    }

    public void SetButtonFXSound(bool on)
    {
        if (on)
        {
            fxSoundText.text = LabelText("켜짐 ( ON )", "ON");
        }
        else
        {
            fxSoundText.text = LabelText("꺼짐 ( OFF )", "OFF");
        }
    }

    /// <summary>
    /// Names the language in use: "kr" or "en". ChangeCurrentLanguage does not convert this label,
    /// so OptionController.SetLanguage calls this with the new language after saving it.
    /// </summary>
    public void SetButtonLanguage(string language)
    {
        if (language == "kr")
        {
            languageText.text = "한국어 ( KOREAN )";
        }
        else if (language == "en")
        {
            languageText.text = "ENGLISH";
        }
    }

    // 저장된 언어로 라벨 선택 : kr이면 한글 표기, 그 외에는 영문 표기
    private string LabelText(string korean, string english)
    {
        if (data.table.gameData.language == "kr")
        {
            return korean;
        }
        return english;
    }
}
