/*
 * Applies and toggles the player settings stored in gameData: render quality, music, effect sound
 * and language. Each toggle updates its option screen button and then saves through
 * DataSaveStream. Initialize restores the saved choices at start, choosing the render pipeline
 * asset by quality and setting the graphic, BGM and sound buttons. DOTween sequences show and hide
 * the credits popup, timing the fade and keeping its close button disabled until the fade has
 * ended.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DorsaRio.OptionManager;
using UnityEngine.Rendering;
using UnityEngine.Rendering.LWRP;

public class OptionController : MonoBehaviour
{
    public GameMaster gm;
    public DataController data;
    public ResourceTable table;
    public SceneController scene;
    public SoundController sound;
    public OptionLanguage language;
    public void Initialize()
    {
        // The frame rate is 60 in both branches. Only a quality of exactly 1 selects the high
        // asset; any other saved value falls back to scale 0.5.
        if (data.table.gameData.renderingQuality == 1f)
        {
            Application.targetFrameRate = 60;
            SetRenderScale(1f);

        }
        else
        {
            Application.targetFrameRate = 60;
            SetRenderScale(0.5f);
        }
        // The popup starts hidden and fully transparent so that ViewCredits can fade it in from
        // alpha 0.
        table.creditsPopup.SetActive(false);
        table.creditsPopup.GetComponent<CanvasGroup>().alpha = 0;
        language.Initialize();

        // Quality 1 sets the button label to "high" and 0.5 to "low".
        if (data.table.gameData.renderingQuality == 1f)
        {
            scene.option.SetButtonGraphic("high");
        }
        else if (data.table.gameData.renderingQuality == 0.5f)
        {
            scene.option.SetButtonGraphic("low");
        }
        if(data.table.gameData.bgm)
        {
            scene.option.SetButtonBgm(true);
        }
        else if (!data.table.gameData.bgm)
        {
            scene.option.SetButtonBgm(false);
        }
        if (data.table.gameData.fxSound)
        {
            scene.option.SetButtonFXSound(true);
        }
        else if (!data.table.gameData.fxSound)
        {
            scene.option.SetButtonFXSound(false);
        }
    }

    /// <summary>
    /// Toggles between 1 and 0.5. A stored value that is neither is left unchanged but is still
    /// saved.
    /// </summary>
    public void SetGraphicQuality()
    {
        if (data.table.gameData.renderingQuality == 1)
        {
            Application.targetFrameRate = 60;
            data.table.gameData.renderingQuality = 0.5f;
            SetRenderScale(0.5f);
            scene.option.SetButtonGraphic("low");
        }
        else if (data.table.gameData.renderingQuality == 0.5)
        {
            Application.targetFrameRate = 60;
            data.table.gameData.renderingQuality = 1f;
            SetRenderScale(1);
            scene.option.SetButtonGraphic("high");
        }
        data.DataSaveStream();
    }
    /// <summary>
    /// Scale 1 assigns the high quality asset and 0.5 the low one; any other value changes nothing.
    /// </summary>
    public void SetRenderScale(float scale)
    {
        if (scale == 1f)
        {    
            GraphicsSettings.renderPipelineAsset = table.highQuality;
        }
        else if (scale == 0.5f)
        {
            GraphicsSettings.renderPipelineAsset = table.lowQuality;
        }
    }
    public void SetBgm()
    {
        if(data.table.gameData.bgm)
        {
            data.table.gameData.bgm = false;
            scene.option.SetButtonBgm(false);
            sound.StopAllBGM();
        }
        else
        {
            data.table.gameData.bgm = true;
            scene.option.SetButtonBgm(true);
            // Turning music on always restarts the Lobby track, whatever screen is showing.
            StartCoroutine(sound.SetBGM("Lobby"));
        }
        data.DataSaveStream();
    }

    public void SetFXSound()
    {
        if (data.table.gameData.fxSound)
        {
            data.table.gameData.fxSound = false;
            scene.option.SetButtonFXSound(false);
        }
        else
        {
            data.table.gameData.fxSound = true;
            scene.option.SetButtonFXSound(true);
        }
        data.DataSaveStream();
    }

    public void SetLanguage()
    {
        // Only "kr" and "en" toggle; any other stored language is left unchanged but is still
        // saved.
        if (data.table.gameData.language == "kr")
        {
            data.table.gameData.language = "en";
            scene.option.SetButtonLanguage("en");
            language.ChangeCurrentLanguage("en");
        }
        else if (data.table.gameData.language == "en")
        {
            data.table.gameData.language = "kr";
            scene.option.SetButtonLanguage("kr");
            language.ChangeCurrentLanguage("kr");
        }
        data.DataSaveStream();
    }

    public void ResetDialogue()
    {
        scene.cp.SetPopupForOption();
    }
    public void ViewCredits()
    {
        Sequence credit = DOTween.Sequence().SetId("credits");
        // On an empty sequence the appended callback also fires at time 0, together with the
        // inserted ones.
        credit.AppendCallback(delegate() { table.creditsPopup.SetActive(true); });
        credit.InsertCallback(0, delegate ()
        {
            // Index 13 runs OptionSequence through GameMaster, the same step as the option back
            // button.
            gm.UserInput(13);
        });
        credit.InsertCallback(0, delegate ()
        {
            table.creditsPopup.transform.GetChild(0).gameObject.GetComponent<Button>().enabled = false;
        });
        // The fade runs from 0.4 to 1.4 seconds, and the close button is re-enabled at 1.5, after
        // the fade ends.
        credit.InsertCallback(0.4f, delegate ()
        {
            table.creditsPopup.GetComponent<CanvasGroup>().DOFade(1, 1);
        });
        credit.InsertCallback(1.5f, delegate ()
        {
            table.creditsPopup.transform.GetChild(0).gameObject.GetComponent<Button>().enabled = true;
        });
    }

    /// <summary>
    /// Reverses ViewCredits. The close button is disabled at once, the popup fades out over one
    /// second, and it is deactivated at the one second mark.
    /// </summary>
    public void CloseCredits()
    {
        Sequence credit = DOTween.Sequence().SetId("credits");
        credit.AppendCallback(delegate () { table.creditsPopup.transform.GetChild(0).gameObject.GetComponent<Button>().enabled = false; });
        credit.InsertCallback(0, delegate ()
        {
            table.creditsPopup.GetComponent<CanvasGroup>().DOFade(0, 1);
        });
        credit.InsertCallback(1f, delegate ()
        {
            table.creditsPopup.SetActive(false);
        });
    }
}
