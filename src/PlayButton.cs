/*
 * Drives the two play buttons of the game screen and the guide panels beside them, using DOTween
 * tweens on objects held by the ResourceTable. Initialize puts every guide frame, rivet and guide
 * icon back into the closed layout with input switched off; EnableButton then fades the button
 * icons in and switches input on, and the DisableButton coroutine fades them out and switches
 * input off. Each press goes through PlaySequence, which stores the index, picks one guide icon
 * per side from the block, sub-block, enemy and character state, and flashes the pressed button.
 * OpenGuideFrame and CloseGuideFrame are coroutines that slide the guide panels out and back over
 * about 0.8 seconds, raising inAnimate while they run. Tweens are grouped by the ids "enable",
 * "disable", "buttonLighting", "guide" and "updateIcon", and Initialize, DisableButton,
 * UpdateGuide and ButtonLighting kill ids by name before starting anew so older tweens stop
 * writing to the same objects.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every method reaches its GameObjects through table, which must be assigned before any of them
/// runs; block, subBlock, character and enemy are needed only on the PlaySequence path.
/// </summary>
public class PlayButton : MonoBehaviour
{
    //Control 관련
    public ResourceTable table;
    /// <summary>
    /// Read only by DiscernGuide, which looks at cells [1,7] and [1,9] of BlockExist, SubBlockExist
    /// and EnemyExist and at character.State.
    /// </summary>
    public PlayBlock block;
    public PlaySubBlock subBlock;
    public PlayCharacter character;
    public PlayEnemy enemy;
    /// <summary>
    /// Set by PlaySequence and replayed by ForReviveSetting; ButtonLighting treats 1 and 0 as the
    /// two presses and any other value, such as -1, as a request to hide both button icons.
    /// </summary>
    public int lastInputIndex; //0:좌, 1: 우, -1: 없음
    /// <summary>
    /// True only while OpenGuideFrame or CloseGuideFrame is running; Initialize clears it because
    /// StopAllCoroutines can cut one of them off before it resets the flag itself.
    /// </summary>
    public bool inAnimate = false; //움직이고 있는지
    /// <summary>
    /// Set true at the end of OpenGuideFrame and false at the end of CloseGuideFrame and in
    /// Initialize.
    /// </summary>
    public bool opendGuide = false; //가이드가 떠있는지

    //Tween
    Sequence enable; //버튼 활성화(최초에 버튼 전부 깜빡)
    Sequence disable; //버튼 비활성화
    /// <summary>
    /// Both lighting sequences share the id "buttonLighting", so one DOTween.Kill call clears the
    /// pair.
    /// </summary>
    Sequence buttonLightingL; //버튼 눌렀을 때 깜빡
    Sequence buttonLightingR;

    //Color
    Color32 color1 = new Color32(189, 188, 73, 255);
    /// <summary>
    /// color2 is the bright tint reached first by EnableButton and at the end of a press flash.
    /// </summary>
    Color32 color2 = new Color32(255, 243, 236, 255);
    /// <summary>
    /// color3 is the resting tint of an icon that was not pressed.
    /// </summary>
    Color32 color3 = new Color32(90, 83, 74, 255);
    /// <summary>
    /// Same RGB as color3 with zero alpha, so tweening to it fades an icon out without shifting its
    /// hue.
    /// </summary>
    Color32 color4 = new Color32(90, 83, 74, 0);

    //Scale
    Vector3 scale1 = new Vector3(0.6f, 0.6f, 0.6f);
    /// <summary>
    /// Each even-numbered scale is the one before it with x negated, which draws the image
    /// mirrored; the 1 scales are resting sizes, 0.6 is the press squash and 0.5 is the start of a
    /// guide icon pop-in.
    /// </summary>
    Vector3 scale2 = new Vector3(-0.6f, 0.6f, 0.6f);
    Vector3 scale3 = new Vector3(1, 1, 1);
    Vector3 scale4 = new Vector3(-1, 1, 1);
    Vector3 scale5 = new Vector3(0.5f, 0.5f, 0.5f);
    Vector3 scale6 = new Vector3(-0.5f, 0.5f, 0.5f);

    //Move
    Vector3 position1 = new Vector3(55, 58, 0);
    /// <summary>
    /// Positions come in pairs, odd for the left-side object and even for its x-mirrored right-side
    /// twin: 5/6 and 7/8 are the closed rest spots of sub-frames and rivets, 3/4 the hidden spot of
    /// the guide frames, 9/10 the open spot of guide frames and rivets, and 1/2 then 11/12 the
    /// waypoints of a sliding sub-frame.
    /// </summary>
    Vector3 position2 = new Vector3(-55, 58, 0);
    Vector3 position3 = new Vector3(14, 14, 0);
    Vector3 position4 = new Vector3(-14, 14, 0);
    Vector3 position5 = new Vector3(45, 48, 0);
    Vector3 position6 = new Vector3(-45, 48, 0);
    Vector3 position7 = new Vector3(74, 77, 0);
    Vector3 position8 = new Vector3(-74, 77, 0);
    Vector3 position9 = new Vector3(84, 87, 0);
    Vector3 position10 = new Vector3(-84, 87, 0);
    Vector3 position11 = new Vector3(25, 28, 0);
    Vector3 position12 = new Vector3(-25, 28, 0);

    //Delay
    WaitForSeconds delay1 = new WaitForSeconds(0.2f);
    /// <summary>
    /// Cached so the coroutines yield the same objects each time; delay1 matches the 0.2 s moves
    /// and delay2 the 0.4 s ones, so each step starts only after the previous tweens finish.
    /// </summary>
    WaitForSeconds delay2 = new WaitForSeconds(0.4f);

    /// <summary>
    /// Returns both buttons and guides to the closed layout with input off; the end state matches
    /// what CloseGuideFrame leaves, so OpenGuideFrame can run straight after it.
    /// </summary>
    public void Initialize()
    {
        // Killed first so an in-flight slide cannot keep moving a frame after the positions below
        // are set.
        DOTween.Kill("guide");

        // Stops any guide coroutine halfway; the two flags are then reset by hand because the
        // stopped coroutine never reaches its own reset.
        StopAllCoroutines();
        inAnimate = false;
        opendGuide = false;

        // Input stays off until EnableButton's callbacks or ButtonEnabled turn it back on;
        // clearing raycastTarget also stops the Image from catching taps.
        table.mainFrame_L.GetComponent<Button>().enabled = false;
        table.mainFrame_L.GetComponent<Image>().raycastTarget = false;
        table.mainFrame_R.GetComponent<Button>().enabled = false;
        table.mainFrame_R.GetComponent<Image>().raycastTarget = false;

        // Full sprite plus hidden sub-frame, sub-rivet and guide frame form the closed look, with
        // the frame rivet visible at its rest spot.
        table.mainFrame_L.transform.GetComponent<Image>().sprite = table.buttonFrame_Full;
        table.subFrame_L.SetActive(false);
        table.subFrame_L.transform.GetComponent<RectTransform>().localPosition = position5;
        table.subFrameRivet_L.SetActive(false);
        table.frameRivet_L.SetActive(true);
        table.frameRivet_L.transform.GetComponent<RectTransform>().localPosition = position7;
        table.guideFrame_L.SetActive(false);
        table.guideFrame_L.transform.GetComponent<RectTransform>().localPosition = position3;
        // Both sides show the same icons UpdateGuide(0, 0) would choose, but without touching
        // their scale or alpha.
        table.iconLeft_L.SetActive(true);
        table.iconRight_L.SetActive(false);
        table.iconSword_L.SetActive(false);

        // The right side repeats the left with the even-numbered positions.
        table.mainFrame_R.transform.GetComponent<Image>().sprite = table.buttonFrame_Full;
        table.subFrame_R.SetActive(false);
        table.subFrame_R.transform.GetComponent<RectTransform>().localPosition = position6;
        table.subFrameRivet_R.SetActive(false);
        table.frameRivet_R.SetActive(true);
        table.frameRivet_R.transform.GetComponent<RectTransform>().localPosition = position8;
        table.guideFrame_R.SetActive(false);
        table.guideFrame_R.transform.GetComponent<RectTransform>().localPosition = position4;
        table.iconLeft_R.SetActive(true);
        table.iconRight_R.SetActive(false);
        table.iconSword_R.SetActive(false);
    }

    /// <summary>
    /// Entry point for a press; the guide icons are chosen before the flash starts, and both steps
    /// read the same index.
    /// </summary>
    public void PlaySequence(int inputIndex)
    {
        // Stored so ForReviveSetting can replay this flash later.
        lastInputIndex = inputIndex;

        DiscernGuide(inputIndex);
        ButtonLighting(inputIndex);
    }

    /// <summary>
    /// Replays only the flash of the last press; the guide icons are left as they are.
    /// </summary>
    public void ForReviveSetting()
    {
        ButtonLighting(lastInputIndex);
    }

    /// <summary>
    /// Builds a 0.6 s sequence: both icons tween to color2 in 0.2 s, then to color3 over the next
    /// 0.4 s, and input is switched on at the 0.2 s mark rather than at the start.
    /// </summary>
    public void EnableButton()
    {
        enable = DOTween.Sequence().SetId("enable");
        enable.Append(table.playButtonIcon_L.GetComponent<Image>().DOColor(color2, 0.2f));
        enable.Insert(0, table.playButtonIcon_R.GetComponent<Image>().DOColor(color2, 0.2f));
        enable.Insert(0.2f, table.playButtonIcon_L.GetComponent<Image>().DOColor(color3, 0.4f));
        enable.Insert(0.2f, table.playButtonIcon_R.GetComponent<Image>().DOColor(color3, 0.4f));
        // These callbacks fire only if the sequence reaches 0.2 s; if DisableButton or
        // ButtonLighting kills "enable" before then, input stays off.
        enable.InsertCallback(0.2f, () => { table.mainFrame_L.GetComponent<Button>().enabled = true; });
        enable.InsertCallback(0.2f, () => { table.mainFrame_L.GetComponent<Image>().raycastTarget = true; });
        enable.InsertCallback(0.2f, () => { table.mainFrame_R.GetComponent<Button>().enabled = true; });
        enable.InsertCallback(0.2f, () => { table.mainFrame_R.GetComponent<Image>().raycastTarget = true; });
        enable.InsertCallback(0.2f, () => { table.pauseButton.GetComponent<Button>().enabled = true; });
    }

    //버튼 비활성화
    public IEnumerator DisableButton()
    {
        // Defers the rest by one frame; like the other IEnumerator methods here, nothing happens
        // unless the returned enumerator is run, for example by StartCoroutine.
        yield return null;

        // Killing these first keeps an enable sequence from switching input back on at its 0.2 s
        // callbacks and keeps a press flash from repainting the icons while they fade.
        DOTween.Kill("buttonLighting");
        DOTween.Kill("enable");

        // Input is cut at time 0 while the icons fade to the transparent color4 over 0.4 s and
        // settle back to resting scale in 0.2 s.
        disable = DOTween.Sequence().SetId("disable");
        disable.Append(table.playButtonIcon_L.GetComponent<Image>().DOColor(color4, 0.4f));
        disable.Insert(0, table.playButtonIcon_R.GetComponent<Image>().DOColor(color4, 0.4f));
        disable.Insert(0, table.playButtonIcon_L.GetComponent<RectTransform>().DOScale(scale3, 0.2f));
        disable.Insert(0, table.playButtonIcon_R.GetComponent<RectTransform>().DOScale(scale4, 0.2f));
        disable.InsertCallback(0, () => { table.mainFrame_L.GetComponent<Button>().enabled = false; });
        disable.InsertCallback(0, () => { table.mainFrame_L.GetComponent<Image>().raycastTarget = false; });
        disable.InsertCallback(0, () => { table.mainFrame_R.GetComponent<Button>().enabled = false; });
        disable.InsertCallback(0, () => { table.mainFrame_R.GetComponent<Image>().raycastTarget = false; });
        disable.InsertCallback(0, () => { table.pauseButton.GetComponent<Button>().enabled = false; });
    }

    //버튼 활성화 / 비활성화
    public void ButtonEnabled(bool active)
    {
        // Switches input at once with no tween, setting the same five flags the enable and disable
        // sequences set.
        table.mainFrame_L.GetComponent<Button>().enabled = active;
        table.mainFrame_L.GetComponent<Image>().raycastTarget = active;
        table.mainFrame_R.GetComponent<Button>().enabled = active;
        table.mainFrame_R.GetComponent<Image>().raycastTarget = active;
        table.pauseButton.GetComponent<Button>().enabled = active;
    }

    //가이드 틀 키기
    public IEnumerator OpenGuideFrame()
    {
        // Set first so callers watching inAnimate see the whole 0.8 s slide (0.2 + 0.2 + 0.4) as
        // busy.
        inAnimate = true;

        // Swapping to buttonFrame and showing the sub-frames turns the closed full frame into a
        // frame plus a separate sliding piece.
        table.mainFrame_L.GetComponent<Image>().sprite = table.buttonFrame;
        table.subFrame_L.SetActive(true);
        table.mainFrame_R.GetComponent<Image>().sprite = table.buttonFrame;
        table.subFrame_R.SetActive(true);

        // First leg: sub-frames to position1/2 and rivets to position9/10, 0.2 s each, tagged
        // "guide" so Initialize can stop them.
        table.subFrame_L.transform.GetComponent<RectTransform>().DOLocalMove(position1, 0.2f).SetId("guide");
        table.frameRivet_L.transform.GetComponent<RectTransform>().DOLocalMove(position9, 0.2f).SetId("guide");
        table.subFrame_R.transform.GetComponent<RectTransform>().DOLocalMove(position2, 0.2f).SetId("guide");
        table.frameRivet_R.transform.GetComponent<RectTransform>().DOLocalMove(position10, 0.2f).SetId("guide");

        // Waits out the 0.2 s tweens so the next leg starts from their end points.
        yield return delay1;

        // The rivet is handed from the main frame to the sub-frame while the sub-frame slides on
        // to position11/12.
        table.subFrameRivet_L.SetActive(true);
        table.frameRivet_L.SetActive(false);
        table.subFrame_L.transform.GetComponent<RectTransform>().DOLocalMove(position11, 0.2f).SetId("guide");
        table.subFrameRivet_R.SetActive(true);
        table.frameRivet_R.SetActive(false);
        table.subFrame_R.transform.GetComponent<RectTransform>().DOLocalMove(position12, 0.2f).SetId("guide");

        yield return delay1;

        // Each guide frame appears where it was last left, position3/4 after Initialize or
        // CloseGuideFrame, and overshoots into position9/10 with OutBack; the sub-frame it
        // replaces is hidden at once.
        table.guideFrame_L.SetActive(true);
        table.guideFrame_L.transform.GetComponent<RectTransform>().DOLocalMove(position9, 0.4f).SetEase(Ease.OutBack).SetId("guide");
        table.subFrame_L.SetActive(false);
        table.guideFrame_R.SetActive(true);
        table.guideFrame_R.transform.GetComponent<RectTransform>().DOLocalMove(position10, 0.4f).SetEase(Ease.OutBack).SetId("guide");
        table.subFrame_R.SetActive(false);

        // Waits out the 0.4 s pop before reporting the guide as open.
        yield return delay2;

        inAnimate = false;
        opendGuide = true;
    }

    //가이드 틀 끄기
    public IEnumerator CloseGuideFrame()
    {
        // Runs the opening steps in reverse, also 0.8 s in total (0.4 + 0.2 + 0.2).
        inAnimate = true;

        // InBack pulls the guide frames back to their hidden spot before they are switched off.
        table.guideFrame_L.transform.GetComponent<RectTransform>().DOLocalMove(position3, 0.4f).SetEase(Ease.InBack).SetId("guide");
        table.guideFrame_R.transform.GetComponent<RectTransform>().DOLocalMove(position4, 0.4f).SetEase(Ease.InBack).SetId("guide");

        yield return delay2;

        // Each sub-frame reappears where it was last left, position11/12 after OpenGuideFrame, and
        // slides out to position1/2.
        table.guideFrame_L.SetActive(false);
        table.subFrame_L.SetActive(true);
        table.subFrame_L.transform.GetComponent<RectTransform>().DOLocalMove(position1, 0.2f).SetId("guide");
        table.guideFrame_R.SetActive(false);
        table.subFrame_R.SetActive(true);
        table.subFrame_R.transform.GetComponent<RectTransform>().DOLocalMove(position2, 0.2f).SetId("guide");

        yield return delay1;

        // The rivet returns to the main frame, and both pieces slide back to their rest spots
        // position5/6 and position7/8.
        table.subFrameRivet_L.SetActive(false);
        table.frameRivet_L.SetActive(true);
        table.subFrame_L.transform.GetComponent<RectTransform>().DOLocalMove(position5, 0.2f).SetId("guide");
        table.frameRivet_L.transform.GetComponent<RectTransform>().DOLocalMove(position7, 0.2f).SetId("guide");
        table.subFrameRivet_R.SetActive(false);
        table.frameRivet_R.SetActive(true);
        table.subFrame_R.transform.GetComponent<RectTransform>().DOLocalMove(position6, 0.2f).SetId("guide");
        table.frameRivet_R.transform.GetComponent<RectTransform>().DOLocalMove(position8, 0.2f).SetId("guide");

        yield return delay1;

        // Only once the slides end is the sub-frame hidden and the full sprite restored, giving
        // the same layout Initialize sets.
        table.subFrame_L.SetActive(false);
        table.mainFrame_L.transform.GetComponent<Image>().sprite = table.buttonFrame_Full;
        table.subFrame_R.SetActive(false);
        table.mainFrame_R.transform.GetComponent<Image>().sprite = table.buttonFrame_Full;

        inAnimate = false;
        opendGuide = false;
    }

    /// <summary>
    /// Chooses the two icon codes passed to UpdateGuide from cells [1,7] and [1,9] of the block,
    /// sub-block and enemy grids. The press index and the facing select one of two tables:
    /// inputIndex 1 while LookingLeft, or inputIndex not 1 while not LookingLeft, uses the first
    /// table, and the two mixed cases use the second, so both outer branches hold the same two
    /// tables in swapped order.
    /// </summary>
    void DiscernGuide(int inputIndex)
    {
        // Example: inputIndex 1, LookingLeft, a block at [1,7], no sub-block at [1,9] and an enemy
        // at [1,7] gives UpdateGuide(1, 2).
        if (inputIndex == 1)
        {
            if (character.State == PlayCharacter.CharacterState.LookingLeft)
            {
                // Conditions are tested in order and the first match wins, so a block at both
                // [1,7] and [1,9] with no sub-block at [1,9] lands here; if none of the six holds,
                // for example with no block or sub-block at either cell, UpdateGuide is not called
                // and the previous icons stay.
                if (block.BlockExist[1, 7] && !subBlock.SubBlockExist[1, 9])
                {
                    if (enemy.EnemyExist[1, 7])
                    {
                        UpdateGuide(1, 2);
                    }
                    else
                    {
                        UpdateGuide(1, 0);
                    }
                }
                else if (block.BlockExist[1, 9] && !subBlock.SubBlockExist[1, 7])
                {
                    if (enemy.EnemyExist[1, 9])
                    {
                        UpdateGuide(2, 0);
                    }
                    else
                    {
                        UpdateGuide(1, 0);
                    }
                }
                else if (!block.BlockExist[1, 9] && subBlock.SubBlockExist[1, 7])
                {
                    if (enemy.EnemyExist[1, 7])
                    {
                        UpdateGuide(1, 2);
                    }
                    else
                    {
                        UpdateGuide(1, 0);
                    }
                }
                else if (!block.BlockExist[1, 7] && subBlock.SubBlockExist[1, 9])
                {
                    if (enemy.EnemyExist[1, 9])
                    {
                        UpdateGuide(2, 0);
                    }
                    else
                    {
                        UpdateGuide(1, 0);
                    }
                }
                else if (block.BlockExist[1, 7] && subBlock.SubBlockExist[1, 9])
                {
                    // Inside the two-piece cases each of the four enemy combinations is listed, so
                    // one UpdateGuide call always follows; an enemy in both cells gives (2, 2).
                    if (!enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                    {
                        UpdateGuide(1, 0);
                    }
                    else if (enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                    {
                        UpdateGuide(1, 2);
                    }
                    else if (!enemy.EnemyExist[1, 7]  && enemy.EnemyExist[1, 9])
                    {
                        UpdateGuide(2, 0);
                    }
                    else if (enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
                    {
                        UpdateGuide(2, 2);
                    }
                }
                else if (block.BlockExist[1, 9] && subBlock.SubBlockExist[1, 7])
                {
                    if (!enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                    {
                        UpdateGuide(1, 0);
                    }
                    else if (enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                    {
                        // In this table an enemy only at [1,7] gives (0, 2) when the block is at
                        // [1,9], but (1, 2) when the block is at [1,7].
                        UpdateGuide(0, 2);
                    }
                    else if (!enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
                    {
                        UpdateGuide(2, 0);
                    }
                    else if (enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
                    {
                        UpdateGuide(2, 2);
                    }
                }
            }
            else if (block.BlockExist[1, 7] && !subBlock.SubBlockExist[1, 9])
            {
                // Second table: its codes swap the roles of 0 and 1 and put the sword on the other
                // side, e.g. no enemy gives (0, 1) instead of (1, 0) and an enemy at [1,7] gives
                // (2, 1) instead of (1, 2).
                if (enemy.EnemyExist[1, 7])
                {
                    UpdateGuide(2, 1);
                }
                else
                {
                    UpdateGuide(0, 1);
                }
            }
            else if (block.BlockExist[1, 9] && !subBlock.SubBlockExist[1, 7])
            {
                if (enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 2);
                }
                else
                {
                    UpdateGuide(0, 1);
                }
            }
            else if (!block.BlockExist[1, 9] && subBlock.SubBlockExist[1, 7])
            {
                if (enemy.EnemyExist[1, 7])
                {
                    UpdateGuide(2, 1);
                }
                else
                {
                    UpdateGuide(0, 1);
                }
            }
            else if (!block.BlockExist[1, 7] && subBlock.SubBlockExist[1, 9])
            {
                if (enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 2);
                }
                else
                {
                    UpdateGuide(0, 1);
                }
            }
            else if (block.BlockExist[1, 7] && subBlock.SubBlockExist[1, 9])
            {
                if (!enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 1);
                }
                else if (enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(2, 1);
                }
                else if (!enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 2);
                }
                else if (enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(2, 2);
                }
            }
            else if (block.BlockExist[1, 9] && subBlock.SubBlockExist[1, 7])
            {
                if (!enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 1);
                }
                else if (enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(2, 1);
                }
                else if (!enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 2);
                }
                else if (enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(2, 2);
                }
            }
        }
        else if (character.State == PlayCharacter.CharacterState.LookingLeft)
        {
            // Any inputIndex other than 1 while LookingLeft uses the same second table as the
            // branch above, so a press of 0 facing left matches a press of 1 facing the other way.
            if (block.BlockExist[1, 7] && !subBlock.SubBlockExist[1, 9])
            {
                if (enemy.EnemyExist[1, 7])
                {
                    UpdateGuide(2, 1);
                }
                else
                {
                    UpdateGuide(0, 1);
                }
            }
            else if (block.BlockExist[1, 9] && !subBlock.SubBlockExist[1, 7])
            {
                if (enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 2);
                }
                else
                {
                    UpdateGuide(0, 1);
                }
            }
            else if (!block.BlockExist[1, 9] && subBlock.SubBlockExist[1, 7])
            {
                if (enemy.EnemyExist[1, 7])
                {
                    UpdateGuide(2, 1);
                }
                else
                {
                    UpdateGuide(0, 1);
                }
            }
            else if (!block.BlockExist[1, 7] && subBlock.SubBlockExist[1, 9])
            {
                if (enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 2);
                }
                else
                {
                    UpdateGuide(0, 1);
                }
            }
            else if (block.BlockExist[1, 7] && subBlock.SubBlockExist[1, 9])
            {
                if (!enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 1);
                }
                else if (enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(2, 1);
                }
                else if (!enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 2);
                }
                else if (enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(2, 2);
                }
            }
            else if (block.BlockExist[1, 9] && subBlock.SubBlockExist[1, 7])
            {
                if (!enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 1);
                }
                else if (enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(2, 1);
                }
                else if (!enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(0, 2);
                }
                else if (enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
                {
                    UpdateGuide(2, 2);
                }
            }
        }
        else if (block.BlockExist[1, 7] && !subBlock.SubBlockExist[1, 9])
        {
            // Remaining case, inputIndex not 1 and not LookingLeft, repeats the first table
            // exactly.
            if (enemy.EnemyExist[1, 7])
            {
                UpdateGuide(1, 2);
            }
            else
            {
                UpdateGuide(1, 0);
            }
        }
        else if (block.BlockExist[1, 9] && !subBlock.SubBlockExist[1, 7])
        {
            if (enemy.EnemyExist[1, 9])
            {
                UpdateGuide(2, 0);
            }
            else
            {
                UpdateGuide(1, 0);
            }
        }
        else if (!block.BlockExist[1, 9] && subBlock.SubBlockExist[1, 7])
        {
            if (enemy.EnemyExist[1, 7])
            {
                UpdateGuide(1, 2);
            }
            else
            {
                UpdateGuide(1, 0);
            }
        }
        else if (!block.BlockExist[1, 7] && subBlock.SubBlockExist[1, 9])
        {
            if (enemy.EnemyExist[1, 9])
            {
                UpdateGuide(2, 0);
            }
            else
            {
                UpdateGuide(1, 0);
            }
        }
        else if (block.BlockExist[1, 7] && subBlock.SubBlockExist[1, 9])
        {
            if (!enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
            {
                UpdateGuide(1, 0);
            }
            else if (enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
            {
                UpdateGuide(1, 2);
            }
            else if (!enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
            {
                UpdateGuide(2, 0);
            }
            else if (enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
            {
                UpdateGuide(2, 2);
            }
        }
        else if (block.BlockExist[1, 9] && subBlock.SubBlockExist[1, 7])
        {
            if (!enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
            {
                UpdateGuide(1, 0);
            }
            else if (enemy.EnemyExist[1, 7] && !enemy.EnemyExist[1, 9])
            {
                UpdateGuide(0, 2);
            }
            else if (!enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
            {
                UpdateGuide(2, 0);
            }
            else if (enemy.EnemyExist[1, 7] && enemy.EnemyExist[1, 9])
            {
                UpdateGuide(2, 2);
            }
        }
    }

    //가이드 바꾸기
    void UpdateGuide(int leftIcon, int rightIcon)
    {
        // Codes 0, 1 and 2 select the iconLeft, iconRight or iconSword object on that side; any
        // other code leaves that side with no icon, because every icon is hidden first.
        HideIcon();

        // Kills the previous 0.1 s pop-in so it cannot keep scaling or fading an icon after this
        // call.
        DOTween.Kill("updateIcon");

        //Left
        switch (leftIcon)
        {
            case 0:
                // Each chosen icon starts at half size and grows to its resting size in 0.1 s
                // while its alpha tweens to 1.
                table.iconLeft_L.SetActive(true);
                table.iconLeft_L.transform.GetComponent<RectTransform>().localScale = scale5;
                table.iconLeft_L.transform.GetComponent<RectTransform>().DOScale(scale3, 0.1f).SetId("updateIcon");
                // The fade runs from whatever alpha the Image already has, so an icon already at 1
                // only pops in scale.
                table.iconLeft_L.transform.GetComponent<Image>().DOFade(1, 0.1f).SetId("updateIcon");
                break;

            case 1:
                // iconRight_L uses the negated-x scales, so it is drawn mirrored, while iconLeft_L
                // and iconSword_L are not.
                table.iconRight_L.SetActive(true);
                table.iconRight_L.transform.GetComponent<RectTransform>().localScale = scale6;
                table.iconRight_L.transform.GetComponent<RectTransform>().DOScale(scale4, 0.1f).SetId("updateIcon");
                table.iconRight_L.transform.GetComponent<Image>().DOFade(1, 0.1f).SetId("updateIcon");
                break;

            case 2:
                table.iconSword_L.SetActive(true);
                table.iconSword_L.transform.GetComponent<RectTransform>().localScale = scale5;
                table.iconSword_L.transform.GetComponent<RectTransform>().DOScale(scale3, 0.1f).SetId("updateIcon");
                table.iconSword_L.transform.GetComponent<Image>().DOFade(1, 0.1f).SetId("updateIcon");
                break;
        }

        //Right
        switch (rightIcon)
        {
            case 0:
                // On the right side the roles flip: iconLeft_R is the mirrored one, while
                // iconRight_R and iconSword_R use the plain scales.
                table.iconLeft_R.SetActive(true);
                table.iconLeft_R.transform.GetComponent<RectTransform>().localScale = scale6;
                table.iconLeft_R.transform.GetComponent<RectTransform>().DOScale(scale4, 0.1f).SetId("updateIcon");
                table.iconLeft_R.transform.GetComponent<Image>().DOFade(1, 0.1f).SetId("updateIcon");
                break;

            case 1:
                table.iconRight_R.SetActive(true);
                table.iconRight_R.transform.GetComponent<RectTransform>().localScale = scale5;
                table.iconRight_R.transform.GetComponent<RectTransform>().DOScale(scale3, 0.1f).SetId("updateIcon");
                table.iconRight_R.transform.GetComponent<Image>().DOFade(1, 0.1f).SetId("updateIcon");
                break;

            case 2:
                table.iconSword_R.SetActive(true);
                table.iconSword_R.transform.GetComponent<RectTransform>().localScale = scale5;
                table.iconSword_R.transform.GetComponent<RectTransform>().DOScale(scale3, 0.1f).SetId("updateIcon");
                table.iconSword_R.transform.GetComponent<Image>().DOFade(1, 0.1f).SetId("updateIcon");
                break;
        }
    }

    //아이콘 숨기기
    void HideIcon()
    {
        //Left
        if (table.iconLeft_L.gameObject.activeSelf)
        {
            // Turns off every guide icon on both sides, checking activeSelf first so only active
            // ones are touched.
            table.iconLeft_L.SetActive(false);
        }
        if (table.iconRight_L.gameObject.activeSelf)
        {
            table.iconRight_L.SetActive(false);
        }
        if (table.iconSword_L.gameObject.activeSelf)
        {
            table.iconSword_L.SetActive(false);
        }

        //Right
        if (table.iconLeft_R.gameObject.activeSelf)
        {
            table.iconLeft_R.SetActive(false);
        }
        if (table.iconRight_R.gameObject.activeSelf)
        {
            table.iconRight_R.SetActive(false);
        }
        if (table.iconSword_R.gameObject.activeSelf)
        {
            table.iconSword_R.SetActive(false);
        }
    }

    //버튼 깜빡깜빡~
    void ButtonLighting(int inputIndex)
    {
        // Kills both old flash sequences and any running enable sequence so their colour and scale
        // tweens do not overwrite this flash.
        DOTween.Kill("buttonLighting");
        DOTween.Kill("enable");

        // One sequence per icon, so each side runs its own timing.
        buttonLightingL = DOTween.Sequence().SetId("buttonLighting");
        buttonLightingR = DOTween.Sequence().SetId("buttonLighting");

        // Index 1 flashes playButtonIcon_L and index 0 flashes playButtonIcon_R; the other icon
        // dims to color3 at resting scale in 0.04 s.
        if (inputIndex == 1)
        {
            // Pressed icon: color1 and a squash to 0.6 scale in 0.01 s, then it grows back to
            // scale3 over 0.2 s from the 0.01 s mark while the appended color2 tween runs over the
            // same 0.01 to 0.21 s span.
            buttonLightingL.Append(table.playButtonIcon_L.GetComponent<Image>().DOColor(color1, 0.01f));
            buttonLightingL.Insert(0, table.playButtonIcon_L.transform.DOScale(scale1, 0.01f));
            buttonLightingL.Insert(0.01f, table.playButtonIcon_L.transform.DOScale(scale3, 0.2f));
            buttonLightingL.Append(table.playButtonIcon_L.GetComponent<Image>().DOColor(color2, 0.2f));

            buttonLightingR.Append(table.playButtonIcon_R.GetComponent<Image>().DOColor(color3, 0.04f));
            buttonLightingR.Insert(0, table.playButtonIcon_R.transform.DOScale(scale4, 0.04f));
        }
        else if (inputIndex == 0)
        {
            buttonLightingL.Append(table.playButtonIcon_L.GetComponent<Image>().DOColor(color3, 0.04f));
            buttonLightingL.Insert(0, table.playButtonIcon_L.transform.DOScale(scale3, 0.04f));

            buttonLightingR.Append(table.playButtonIcon_R.GetComponent<Image>().DOColor(color1, 0.01f));
            // Same flash on the right icon, using the mirrored scale2 and scale4.
            buttonLightingR.Insert(0, table.playButtonIcon_R.transform.DOScale(scale2, 0.01f));
            buttonLightingR.Insert(0.01f, table.playButtonIcon_R.transform.DOScale(scale4, 0.2f));
            buttonLightingR.Append(table.playButtonIcon_R.GetComponent<Image>().DOColor(color2, 0.2f));
        }
        else
        {
            // Any other index, such as -1, skips the tweens and sets both icons to the transparent
            // color4 at once; the two sequences created above stay empty.
            table.playButtonIcon_L.GetComponent<Image>().color = color4;
            table.playButtonIcon_R.GetComponent<Image>().color = color4;
        }
    }
}
