/*
 * Animates the main camera, its pivot and the scene's fog and background colors with DOTween.
 * TweenCamLow and TweenCamHigh move the camera between a lobby view and a higher play view, and
 * SceneChange picks between them from the GUI state. SceneSequence briefly narrows the field of
 * view on hits and swings the pivot when the direction changes. Fever tweens push the field of
 * view in and out. Color tweens write into shared buffer fields, and ChangeMaterial copies those
 * buffers into the block materials and the background gradient on each tween update. Initialize
 * should run first so the direction and gradient state start from known values.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class SceneCam : MonoBehaviour 
{
    /// <summary>
    /// Records which view was last tweened to, so SceneChange does not replay a transition to the
    /// view it is already in.
    /// </summary>
    public enum CamState
    {
        init,
        lobby,
        play
    }

    public GameMaster gm;
    public ResourceTable table;
    public PlayEnemyGui enemyGui;
    public PlayCharacter character;

    CamState camState;

    /// <summary>
    /// Position and rotation 1 are the lobby start pose. Pose 2 is the lobby end pose and also the
    /// start pose for TweenCamHigh. Pose 3 is the play view.
    /// </summary>
    readonly Vector3 camPos1 = new Vector3(-4.2f, 2.9f, -4.2f);
    readonly Vector3 camPos2 = new Vector3(-4.2f, 2f, -4.2f);
    readonly Vector3 camPos3 = new Vector3(-4f, 6.4f, -4f);
    readonly Vector3 camRot1 = new Vector3(20f, 45f, 0f);
    readonly Vector3 camRot2 = new Vector3(12.6f, 45f, 0f);
    readonly Vector3 camRot3 = new Vector3(45f, 45f, 0f);
    /// <summary>
    /// Reused target for RotateCamPivot; only its y angle changes, to +5 or -5 degrees.
    /// </summary>
    Vector3 pivotRot = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Cached waits so a yield does not allocate. delay1 matches the 0.02 s hit punch, delay2
    /// covers the 0.2 s return, delay4 matches the 0.7 s fever close-up, and delay3 matches the 1 s
    /// pivot and fever tweens.
    /// </summary>
    readonly WaitForSeconds delay1 = new WaitForSeconds(0.02f);
    readonly WaitForSeconds delay2 = new WaitForSeconds(0.22f);
    readonly WaitForSeconds delay3 = new WaitForSeconds(1f);
    readonly WaitForSeconds delay4 = new WaitForSeconds(0.7f);

    readonly Color _lobbyUpFogColor = new Color(0f, 0.27f, 0.3f, 1f);
    readonly Color _lobbyFogColor = new Color(0f, 0.23f, 0.25f, 1f);
    readonly Color _playFogColor = new Color(0f, 0.3f, 0.34f, 1f);
    readonly Color _feverFogColor = new Color(0.63f, 0.36f, 0.68f, 1f);
    /// <summary>
    /// Written by every fog tween and read by ChangeMaterial, so the last tween to update decides
    /// the fog color.
    /// </summary>
    Color _fogColorBuffer = new Color(0f, 0f, 0f, 0f);

    private readonly Color _topNormalColor = new Color(0f, 0.349f, 0.388f);
    private readonly Color _botNormalColor = new Color(0f, 0f, 0f);
    private readonly Color _topFeverColor = new Color(1f, 0.4f, 0.5f);
    private readonly Color _botFeverColor = new Color(0f, 0.3f, 1f);
    private readonly Color _hardFogColor = new Color(0.35f, 0.08f, 0.08f);
    private readonly Color _playHardFogColor = new Color(0.45f, 0.09f, 0.09f);

    /// <summary>
    /// Written only by the fever tweens and pushed to the gradient only through
    /// ChangeMaterial(false).
    /// </summary>
    Color _topGradientColorBuffer = new Color(0f, 0f, 0f, 0f);
    Color _botGradientColorBuffer = new Color(0f, 0f, 0f, 0f);

    /// <summary>
    /// The value 2 means no direction has been seen since Initialize; real directions are 0 or 1.
    /// </summary>
    int directionBuffer;

    Coroutine coroutineHitCam;
    Coroutine coroutineRotCam;

    Transform cam;
    Transform camPivot;

    /// <summary>
    /// With restart true, the previous camState is kept, so SceneChange will not repeat the
    /// transition to the current view. The gradient goes back to its normal colors and the pivot to
    /// zero rotation. The coroutine handles are cleared, not stopped.
    /// </summary>
    public void Initialize(bool restart)
    {
        coroutineHitCam = null;
        coroutineRotCam = null;
        directionBuffer = 2;

        table.bgGradient.SetColor("Color_D7FD5BF9", _topNormalColor);
        table.bgGradient.SetColor("Color_62176262", _botNormalColor);

        if (!restart)
            camState = CamState.init;

        table.mainCameraPivot.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public void SceneSequence(bool attack, bool kill, int direction, bool correction)
    {
        // The hit zoom runs only for an attack that did not kill and had correction set. A running
        // hit coroutine is stopped first so two hits do not interleave.
        if (attack && !kill && correction)
        {
            if (coroutineHitCam != null)
                StopCoroutine(coroutineHitCam);
            coroutineHitCam = StartCoroutine(HitCam());
        }

        // The first call after Initialize always rotates toward direction 1, whatever value is
        // passed, and then stores the given direction. Example: with the buffer at 0, a call with
        // 1 starts a rotation toward y = -5; a second call with 1 does nothing.
        if (directionBuffer == 2)
        {
            coroutineRotCam = StartCoroutine(RotateCamPivot(1));
        }
        else if (direction != directionBuffer)
        {
            if (coroutineRotCam != null)
                StopCoroutine(coroutineRotCam);
            coroutineRotCam = StartCoroutine(RotateCamPivot(direction));
        }

        directionBuffer = direction;
    }

    /// <summary>
    /// Does nothing while inTween is true. In term 3 it waits one frame and then until
    /// gm.waitFinishAd clears before lowering the camera.
    /// </summary>
    public IEnumerator SceneChange(SceneGui.GuiState state, bool inTween)
    {
        if (!inTween)
        {
            if (state == SceneGui.GuiState.play && camState != CamState.play)
            {
                TweenCamHigh(false);
            }
            else if (state == SceneGui.GuiState.lobby && camState != CamState.lobby)
            {
                if (gm.term == 3)
                {
                    yield return null;
                    yield return new WaitUntil(() => !gm.waitFinishAd);
                    TweenCamLow(true);
                }
                else 
                    TweenCamLow(true);

            }
        }
    }

    public void TweenCamLow(bool fromStartPoint)
    {
        // Uses the same 1.2 s InOutSine timing as TweenCamHigh, so the two are mirror moves.
        // camState is set at the end of the call, before the tweens finish.
        cam = table.mainCamera.transform;

        if (fromStartPoint)
        {
            cam.localPosition = camPos1;
            cam.localRotation = Quaternion.Euler(camRot1);
        }

        // The field of view is snapped to 40 because the tween's getter returns the constant 40,
        // not the camera's current value.
        cam.GetComponent<Camera>().fieldOfView = 40f;

        cam.DOLocalMove(camPos2, 1.2f).SetEase(Ease.InOutSine);
        cam.DOLocalRotate(camRot2, 1.2f).SetEase(Ease.InOutSine);
        DOTween.To(() => 40f,
            (x) =>
            {
                cam.GetComponent<Camera>().fieldOfView = x;
            }, 32f, 1.2f)
        .SetEase(Ease.InOutSine);

        TweenFogLobby();

        camState = CamState.lobby;
    }

    /// <summary>
    /// Unlike TweenCamLow, the field of view is not snapped first. The tween starts from the
    /// constant 32, so the first update jumps the camera to about 32 and then widens it to 40.
    /// </summary>
    public void TweenCamHigh(bool fromStartPoint)
    {
        cam = table.mainCamera.transform;

        if (fromStartPoint)
        {
            cam.localPosition = camPos2;
            cam.localRotation = Quaternion.Euler(camRot2);
        }
            
        cam.DOLocalMove(camPos3, 1.2f).SetEase(Ease.InOutSine);
        cam.DOLocalRotate(camRot3, 1.2f).SetEase(Ease.InOutSine);
        DOTween.To(() => 32f,
            (x) =>
            {
                cam.GetComponent<Camera>().fieldOfView = x;
            }, 40f, 1.2f)
        .SetEase(Ease.InOutSine);

        TweenFogPlay();

        camState = CamState.play;
    }

    /// <summary>
    /// Fades from the brighter lobby fog to the lobby fog. onlyFog is true, so the background
    /// gradient is left as it is.
    /// </summary>
    void TweenFogLobby()
    {
        DOTween.To(() => _lobbyUpFogColor,
            (x) =>
            {
                _fogColorBuffer = x;
            }, _lobbyFogColor, 1.2f)
        .SetEase(Ease.InOutSine)
        .OnUpdate(() =>
        {
            ChangeMaterial(true);
        });
    }

    void TweenFogPlay()
    {
        // Hard mode uses the red fog pair. Both branches take 0.52 s with InSine easing.
        if (!gm.play.hardMode.isHardMode)
        {
            DOTween.To(() => _lobbyFogColor,
            (x) =>
            {
                _fogColorBuffer = x;
            }, _playFogColor, 0.52f)
            .SetEase(Ease.InSine)
            .OnUpdate(() =>
            {
                ChangeMaterial(true);
            });
        }
        else
        {
            DOTween.To(() => _hardFogColor,
            (x) =>
            {
                _fogColorBuffer = x;
            }, _playHardFogColor, 0.52f)
            .SetEase(Ease.InSine)
            .OnUpdate(() =>
            {
                ChangeMaterial(true);
            });
        }     
    }

    /// <summary>
    /// Three 0.3 s InSine tweens with matching timing. Only the fog tween calls
    /// ChangeMaterial(false), which also pushes the two gradient buffers, so the gradient moves in
    /// step with the fog.
    /// </summary>
    public void TweenFogInFever()
    {
        DOTween.To(() => _topNormalColor,
            (x) =>
            {
                _topGradientColorBuffer = x;
            }, _topFeverColor, 0.3f)
        .SetEase(Ease.InSine);

        DOTween.To(() => _botNormalColor,
            (x) =>
            {
                _botGradientColorBuffer = x;
            }, _botFeverColor, 0.3f)
        .SetEase(Ease.InSine);


        DOTween.To(() => _playFogColor,
            (x) =>
            {
                _fogColorBuffer = x;
            }, _feverFogColor, 0.3f)
        .SetEase(Ease.InSine)
        .OnUpdate(() =>
        {
            ChangeMaterial(false);
        });
    }

    /// <summary>
    /// Same three tweens as TweenFogInFever, run in reverse over 2 s. The fog ends at the normal
    /// play color even in hard mode.
    /// </summary>
    public void TweenFogOutFever()
    {
        DOTween.To(() => _topFeverColor,
            (x) =>
            {
                _topGradientColorBuffer = x;
            }, _topNormalColor, 2f)
        .SetEase(Ease.InSine);

        DOTween.To(() => _botFeverColor,
            (x) =>
            {
                _botGradientColorBuffer = x;
            }, _botNormalColor, 2f)
        .SetEase(Ease.InSine);


        DOTween.To(() => _feverFogColor,
            (x) =>
            {
                _fogColorBuffer = x;
            }, _playFogColor, 2f)
        .SetEase(Ease.InSine)
        .OnUpdate(() =>
        {
            ChangeMaterial(false);
        });
    }

    /// <summary>
    /// Writes the fog color into every block material. The gradient is written only when onlyFog is
    /// false.
    /// </summary>
    void ChangeMaterial(bool onlyFog)
    {
        for (int i = 0; i < table.blockMaterial.Length; i++)
        {
            table.blockMaterial[i].SetColor("Color_E4D6E33C", _fogColorBuffer);
        }

        if (!onlyFog)
        {
            table.bgGradient.SetColor("Color_D7FD5BF9", _topGradientColorBuffer);
            table.bgGradient.SetColor("Color_62176262", _botGradientColorBuffer);
        }
    }

    IEnumerator HitCam()
    {
        cam = table.mainCamera.transform;

        // Kills any earlier "setFOV" tween so a new hit overrides it. Normal mode goes 40 to 34 in
        // 0.02 s, then 32 to 40 in 0.2 s. Auto mode goes 34 to 28, then back to 34. Any other mode
        // leaves the camera unchanged.
        if (character.Mode == PlayCharacter.CharacterMode.NormalMode)
        {
            DOTween.Kill("setFOV");
            DOTween.To(() => 40f,
                (x) =>
                {
                    cam.GetComponent<Camera>().fieldOfView = x;
                }, 34f, 0.02f)
                .SetEase(Ease.Linear)
                .OnUpdate(() =>
                {
                    enemyGui.Sync();
                }).SetId("setFOV");
            yield return delay1;
            DOTween.To(() => 32f,
                (x) =>
                {
                    cam.GetComponent<Camera>().fieldOfView = x;
                }, 40f, 0.2f)
                .SetEase(Ease.OutSine)
                .OnUpdate(() =>
                {
                    enemyGui.Sync();
                }).SetId("setFOV");
            yield return delay2;
        }
        else if(character.Mode == PlayCharacter.CharacterMode.AutoMode)
        {
            DOTween.Kill("setFOV");
            DOTween.To(() => 34f,
            (x) =>
            {
                cam.GetComponent<Camera>().fieldOfView = x;
            }, 28f, 0.02f)
            .SetEase(Ease.Linear)
            .OnUpdate(() =>
            {
                enemyGui.Sync();
            }).SetId("setFOV");
            yield return delay1;
            DOTween.To(() => 28f,
                (x) =>
                {
                    cam.GetComponent<Camera>().fieldOfView = x;
                }, 34f, 0.2f)
                .SetEase(Ease.OutSine)
                .OnUpdate(() =>
                {
                    enemyGui.Sync();
                }).SetId("setFOV");
            yield return delay2;
        }
    }

    /// <summary>
    /// The getters read the live field of view, so each tween continues from wherever the camera
    /// is. Close-up goes to 24 with an OutBack overshoot over 0.7 s, then to 34 over 0.3 s.
    /// Otherwise the camera eases to 40 over 1 s. The final 1 s wait lets a caller yielding on this
    /// coroutine resume after the zoom; a close-up takes 1.7 s in all.
    /// </summary>
    public IEnumerator TweenCamFever(bool closeUp)
    {     
        DOTween.Kill("feverCam");
        if (closeUp)
        {
            DOTween.To(() => table.mainCamera.GetComponent<Camera>().fieldOfView,
                (x) =>
                {
                    table.mainCamera.GetComponent<Camera>().fieldOfView = x;
                }, 24f, 0.7f)
                .SetEase(Ease.OutBack)
                .OnUpdate(() =>
                {
                    enemyGui.Sync();
                }).SetId("feverCam");
            yield return delay4;
            DOTween.To(() => table.mainCamera.GetComponent<Camera>().fieldOfView,
                (x) =>
                {
                    table.mainCamera.GetComponent<Camera>().fieldOfView = x;
                }, 34f, 0.3f)
                .SetEase(Ease.OutSine)
                .OnUpdate(() =>
                {
                    enemyGui.Sync();
                }).SetId("feverCam");
        }
        else
        {
            DOTween.To(() => table.mainCamera.GetComponent<Camera>().fieldOfView,
                (x) =>
                {
                    table.mainCamera.GetComponent<Camera>().fieldOfView = x;
                }, 40f, 1f)
                .SetId("feverCam")
                .OnUpdate(() =>
                {
                    enemyGui.Sync();
                });    
        }
        yield return delay3;
    }

    /// <summary>
    /// Direction 0 targets y = +5 and 1 targets y = -5; any other value reuses the previous
    /// pivotRot. Earlier pivot tweens are killed by id so the new rotation takes over.
    /// </summary>
    IEnumerator RotateCamPivot(int direction)
    {
        DOTween.Kill("rotateCamPivot");

        if (direction == 0)
        {
            pivotRot.x = 0f;
            pivotRot.y = 5f;
            pivotRot.z = 0f;
        }
        else if(direction == 1)
        {
            pivotRot.x = 0f;
            pivotRot.y = -5f;
            pivotRot.z = 0f;
        }

        camPivot = table.mainCameraPivot.transform;
        camPivot.DOLocalRotate(pivotRot, 1f).SetId("rotateCamPivot").OnUpdate(() =>
        {
            enemyGui.Sync();
        }).SetEase(Ease.OutCirc);

        yield return delay3;
    }
}
