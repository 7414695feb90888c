/*
 * Swaps UI Text labels between Korean and English using per-screen string arrays set on the
 * component. Initialize reads the saved language code from the DataController and passes it to
 * ChangeCurrentLanguage. That method walks seven groups of Text components and gives each label
 * the string at the same index in its group's Korean or English array. Option entries 7 to 10 are
 * rewritten from their current text instead of from the arrays. Any code other than "kr" or "en"
 * leaves every label as it is.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OptionLanguage : MonoBehaviour
{
    /// <summary>
    /// Holds the saved language code that Initialize reads, so it must be assigned before
    /// Initialize is called.
    /// </summary>
    public DataController data;

    /// <summary>
    /// Each Text array pairs index by index with a Korean and an English array below. A string
    /// array shorter than its Text array throws IndexOutOfRangeException when that language is
    /// applied.
    /// </summary>
    public Text[] lobbyText;
    public Text[] OptionText;
    public Text[] ShopText;
    public Text[] CharacterText;
    public Text[] PlayText;
    public Text[] ResultText;
    public Text[] PopupText;

    public string[] lobbyKorean;
    public string[] lobbyEnglish;

    public string[] optionKorean;
    public string[] optionEnglish;

    public string[] shopKorean;
    public string[] shopEnglish;

    public string[] characterKorean;
    public string[] characterEnglish;

    public string[] playKorean;
    public string[] playEnglish;

    public string[] resultKorean;
    public string[] resultEnglish;

    public string[] popupKorean;
    public string[] popupEnglish;

    public void Initialize()
    {
        // Applies the stored language once at startup; later switches call ChangeCurrentLanguage
        // directly with the new code.
        ChangeCurrentLanguage(data.table.gameData.language);
    }

    public void ChangeCurrentLanguage(string language)
    {
        // Lobby, play and result strings are assigned as stored, so a typed backslash-n stays
        // literal in those groups.
        for(int i = 0; i < lobbyText.Length; i++)
        {
            if(language == "kr")
            {
                lobbyText[i].text = lobbyKorean[i];
            }
            else if(language == "en")
            {
                lobbyText[i].text = lobbyEnglish[i];
            }
        }

        for(int i = 0; i < OptionText.Length; i++)
        {
            // Positions 7 through 10 never read optionKorean or optionEnglish, but both arrays
            // still need entries past them for indexes 11 and up.
            if (!(i >= 7 && i <= 10))
            {
                if (language == "kr")
                {
                    // Replace turns the two-character sequence backslash followed by n, as typed
                    // in the inspector, into a real line break.
                    OptionText[i].text = optionKorean[i].Replace("\\n", "\n");
                }
                else if (language == "en")
                {
                    OptionText[i].text = optionEnglish[i].Replace("\\n", "\n");
                }
            }
            else
            {
                if (!(i >= 7 && 11 <= i))
                {
                    if(language == "kr")
                    {
                        // The result depends on what the label currently shows, and only the four
                        // exact forms are converted. For example, "ON" under "kr" becomes the
                        // Korean word followed by "( ON )", and switching to "en" matches that
                        // whole string and restores "ON".
                        if(OptionText[i].text == "HIGH")
                        {
                            OptionText[i].text = "높음 ( HIGH )";
                        }
                        else if (OptionText[i].text == "LOW")
                        {
                            OptionText[i].text = "낮음 ( LOW )";
                        }
                        else if (OptionText[i].text == "ON")
                        {
                            OptionText[i].text = "켜짐 ( ON )";
                        }
                        else if (OptionText[i].text == "OFF")
                        {
                            OptionText[i].text = "꺼짐 ( OFF )";
                        }
                    }
                    else if (language == "en")
                    {
                        // These strings must match the Korean forms above character for character,
                        // including the spaces inside the parentheses, or switching back to
                        // English leaves the Korean label in place.
                        if ( OptionText[i].text == "높음 ( HIGH )")
                        {
                            OptionText[i].text = "HIGH";
                        }
                        else if ( OptionText[i].text == "낮음 ( LOW )")
                        {
                            OptionText[i].text = "LOW";
                        }
                        else if ( OptionText[i].text == "켜짐 ( ON )")
                        {
                            OptionText[i].text = "ON";
                        }
                        else if ( OptionText[i].text == "꺼짐 ( OFF )")
                        {
                            OptionText[i].text = "OFF";
                        }
                    }
                }
            }
        }

        for(int i = 0; i < ShopText.Length; i++)
        {
            if(language == "kr")
            {
                // Shop, character and popup strings get the same line-break conversion as the
                // option strings.
                ShopText[i].text = shopKorean[i].Replace("\\n", "\n");
            }
            else if(language == "en")
            {
                ShopText[i].text = shopEnglish[i].Replace("\\n", "\n");
            }
        }

        for (int i = 0; i < CharacterText.Length; i++)
        {
            if (language == "kr")
            {
                CharacterText[i].text = characterKorean[i].Replace("\\n", "\n");
            }
            else if (language == "en")
            {
                CharacterText[i].text = characterEnglish[i].Replace("\\n", "\n");
            }
        }

        for (int i = 0; i < PlayText.Length; i++)
        {
            if(language == "kr")
            {
                PlayText[i].text = playKorean[i];
            }
            else if (language == "en")
            {
                PlayText[i].text = playEnglish[i];
            }
        }

        for (int i = 0; i < ResultText.Length; i++)
        {
            if (language == "kr")
            {
                ResultText[i].text = resultKorean[i];
            }
            else if (language == "en")
            {
                ResultText[i].text = resultEnglish[i];
            }
        }

        for (int i = 0; i < PopupText.Length; i++)
        {
            if (language == "kr")
            {
                PopupText[i].text = popupKorean[i].Replace("\\n", "\n");
            }
            else if (language == "en")
            {
                PopupText[i].text = popupEnglish[i].Replace("\\n", "\n");
            }
        }
    }
}
