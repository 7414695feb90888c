/*
 * Switches the stage between normal and hard presentation. ChangeMode flips isHardMode and moves
 * the banner, torch effects, line effect colour, block texture blend, and background and fog
 * colours toward the new state. Material changes run as 0.5 s DOTween tweens, each writing into a
 * buffer field while an OnUpdate callback pushes that buffer into the shared materials. Initialize
 * snaps the flag, block blend, banner, torches and line colour back to normal without tweening,
 * but it leaves background and fog colours as they are.
 */
using DG.Tweening;
using UnityEngine;

public class PlayHardMode : MonoBehaviour
{
    public GameMaster gm;
    public bool isHardMode;
    /// <summary>
    /// Holds the current block texture blend while a ChangeBlockTexture tween runs.
    /// </summary>
    private float lerpBuffer;
    /// <summary>
    /// Normal and hard palettes for the background top colour and the block fog colour. The two
    /// buffer fields carry the in-between colour during a switch.
    /// </summary>
    Color normalBGTopColor = new Color(0f, 0.349f, 0.388f);
    Color normalFogColor = new Color(0f, 0.230f, 0.25f);
    Color hardBGTopColor = new Color(0.5f, 0.1f, 0.1f);
    Color hardFogColor = new Color(0.35f, 0.08f, 0.08f);
    Color bgColorBuffer = new Color(0f, 0f, 0f);
    Color fogColorBuffer = new Color(0f, 0f, 0f);

    public void Initialize()
    {
        isHardMode = false;
        // Only the first five block materials get their texture blend reset to 0, the normal look.
        for (int i = 0; i < 5; i++)
        {
            gm.resource.table.blockMaterial[i].SetFloat("Vector1_EF7E6276", 0);
        }
        gm.resource.table.hardModeInfoBase.SetActive(false);
        gm.resource.table.hardModeInfoText.SetActive(false);
        TurnTorchFx(false);
        ChangeLineFxColor(false);
    }

    public void ChangeMode()
    {
        if (isHardMode == false)
        {
            isHardMode = true;
            TweenInfo();
            TurnTorchFx(true);
            ChangeLineFxColor(true);
        }
        else
        {
            isHardMode = false;
            CancelTweenInfo();
            TurnTorchFx(false);
            ChangeLineFxColor(false);
        }
        // These three calls run after the branch, so they always receive the new value of
        // isHardMode.
        ChangeBlockTexture(isHardMode);
        ChangeBGColor(isHardMode);
        ChangePlayButton(isHardMode);
    }

    private void ChangeLineFxColor(bool turnOnHardMode)
    {
        if (turnOnHardMode)
        {
            gm.resource.table.blockLineFxMaterial.DOColor(new Color32(50, 50, 50, 255), 0.5f);
        }
        else
        {
            gm.resource.table.blockLineFxMaterial.DOColor(new Color32(255, 255, 255, 255), 0.5f);
        }
    }

    private void ChangeBlockTexture(bool turnOnHardMode)
    {
        if (turnOnHardMode)
        {
            // The tween starts from a fixed endpoint (0 or 1), not the material's current blend,
            // so each switch plays the full 0.5 s sweep.
            DOTween.To(() => 0f, x => lerpBuffer = x, 1f, 0.5f).OnUpdate(() => SetBlockTexLerp(lerpBuffer));
        }
        else
        {
            DOTween.To(() => 1f, x => lerpBuffer = x, 0f, 0.5f).OnUpdate(() => SetBlockTexLerp(lerpBuffer));
        }
    }

    private void SetBlockTexLerp(float value)
    {
        // Touches exactly five materials, whereas SetFogColorLerp walks the whole blockMaterial
        // array.
        for (int i = 0; i < 5; i++)
        {
            gm.resource.table.blockMaterial[i].SetFloat("Vector1_EF7E6276", value);
        }
    }

    private void TweenInfo()
    {
        var infoRT = gm.resource.table.hardModeInfoBase.GetComponent<RectTransform>();
        var textRT = gm.resource.table.hardModeInfoText.GetComponent<RectTransform>();
        // Poses are reset first: the base is collapsed vertically and the text placed off to the
        // left. Text scale is restored to 1 because CancelTweenInfo leaves it squashed to 0 on Y.
        infoRT.localScale = new Vector3(1f, 0f, 1f);
        textRT.localScale = new Vector3(1f, 1f, 1f);
        textRT.localPosition = new Vector3(-1000f, 278f, 0f);
        gm.resource.table.hardModeInfoBase.SetActive(true);
        gm.resource.table.hardModeInfoText.SetActive(true);

        // The id lets CancelTweenInfo kill this sequence. The banner holds for about 2.5 s, exits
        // to x 1000 over 0.3 s and is deactivated at 3 s.
        Sequence tweenHardModeInfo = DOTween.Sequence().SetId("tweenHardModeInfo");
        tweenHardModeInfo.Append(textRT.DOLocalMoveX(0, 0.3f).SetEase(Ease.OutSine));
        tweenHardModeInfo.Insert(0f, infoRT.DOScaleY(1f, 0.3f));
        tweenHardModeInfo.Insert(2.5f, textRT.DOLocalMoveX(1000, 0.3f).SetEase(Ease.OutSine));
        tweenHardModeInfo.Insert(2.5f, infoRT.DOScaleY(0f, 0.3f));
        tweenHardModeInfo.InsertCallback(3f, () =>
        {
            gm.resource.table.hardModeInfoBase.SetActive(false);
            gm.resource.table.hardModeInfoText.SetActive(false);
        });
    }

    private void CancelTweenInfo()
    {
        var infoRT = gm.resource.table.hardModeInfoBase.GetComponent<RectTransform>();
        var textRT = gm.resource.table.hardModeInfoText.GetComponent<RectTransform>();

        // Stopping the show sequence first keeps its exit moves and its 3 s callback from running
        // after the cancel animation.
        DOTween.Kill("tweenHardModeInfo");
        Sequence cancelHardModeInfo = DOTween.Sequence().SetId("cancelHardModeInfo");
        cancelHardModeInfo.Append(textRT.DOScaleY(0f, 0.3f));
        cancelHardModeInfo.Insert(0f, infoRT.DOScaleY(0f, 0.3f));
        cancelHardModeInfo.InsertCallback(0.3f, () =>
        {
            gm.resource.table.hardModeInfoBase.SetActive(false);
            gm.resource.table.hardModeInfoText.SetActive(false);
        });
    }

    private void TurnTorchFx(bool turnOn)
    {
        // 하드 모드 진입시 turnOn은 true, 기본 모드 진입시 turnOn은 false다.
        // 페이드 아웃될 오브젝트들의 효과 켜고 끄기
        for (int i = 12; i < 15; i++)
        {
            for (int j = 0; j < gm.resource.table.hidedDecoBlockObj[i].Count; j++)
            {
                for (int k = 0; k < gm.resource.table.hidedDecoBlockObj[i][j].GetComponent<ChildEffects>().torchFxs.Count; k++)
                {
                    gm.resource.table.hidedDecoBlockObj[i][j].GetComponent<ChildEffects>().torchFxs[k].SetActive(turnOn);
                }
            }
        }

        // 활성화된 데코블럭들에게도 똑같이 적용
        for (int i = 0; i < gm.play.decoBlock.decoBlockTypeBuffer.Count; i++)
        {
            if (gm.play.decoBlock.decoBlockTypeBuffer[i] == 12 || gm.play.decoBlock.decoBlockTypeBuffer[i] == 13 || gm.play.decoBlock.decoBlockTypeBuffer[i] == 14)
            {
                for (int j = 0; j < gm.resource.table.shownDecoBlockObj[i].GetComponent<ChildEffects>().torchFxs.Count; j++)
                {
                    gm.resource.table.shownDecoBlockObj[i].GetComponent<ChildEffects>().torchFxs[j].SetActive(turnOn);
                }
            }

        }
    }

    private void ChangeBGColor(bool turnOnHardMode)
    {
        if (turnOnHardMode)
        {
            // Background and fog tween together over 0.5 s from the opposite palette. Each frame,
            // the buffer is written into the gradient material or into every block material
            // through OnUpdate.
            DOTween.To(() => normalBGTopColor, x => bgColorBuffer = x, hardBGTopColor, 0.5f).OnUpdate(() => SetBGColorLerp(bgColorBuffer));
            DOTween.To(() => normalFogColor, x => fogColorBuffer = x, hardFogColor, 0.5f).OnUpdate(() => SetFogColorLerp(fogColorBuffer));
        }
        else
        {
            DOTween.To(() => hardBGTopColor, x => bgColorBuffer = x, normalBGTopColor, 0.5f).OnUpdate(() => SetBGColorLerp(bgColorBuffer));
            DOTween.To(() => hardFogColor, x => fogColorBuffer = x, normalFogColor, 0.5f).OnUpdate(() => SetFogColorLerp(fogColorBuffer));
        }
    }

    private void SetBGColorLerp(Color color)
    {
        gm.resource.table.bgGradient.SetColor("Color_D7FD5BF9", color);
    }

    private void SetFogColorLerp(Color color)
    {
        for (int i = 0; i < gm.resource.table.blockMaterial.Length; i++)
        {
            gm.resource.table.blockMaterial[i].SetColor("Color_E4D6E33C", color);
        }
    }

    private void ChangePlayButton(bool turnOnHardMode)
    {
    }
}
