using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Routes game-level calls to the GUI, camera, option, popup and coupon components, and sets the
/// order in which they run.
/// </summary>
public class SceneController : MonoBehaviour
{
    public GameMaster gm;
    public PlayController play;
    public SceneGui gui;
    public SceneGuiCoupon coupon;
    public SceneGuiCP cp;
    public SceneGuiFB fb;
    public SceneCam cam;
    public SceneOption option;
    
    //내부 초기화 : 게임마스터의 초기화 메소드에서 호출됨
    public void Initialize(bool restart)
    {
        //GUI
        gui.Initialize(restart);

        //카메라
        cam.Initialize(restart);

        //옵션메뉴
        option.Initialize();

        //guiSession되돌림 이벤트시에는 스킵 : 씬컨트롤러의 Gui는 씬 변경시 초기화되지 않기 때문.
        if (!restart)
        {
            //컨펌 팝업
            cp.Initialize();
            //피드백
            fb.Initialize();
            //쿠폰
            coupon.Initialize();
        }
    }

    /// <summary>
    /// Per-step update. The camera runs before the GUI, and both read the same PlayController
    /// values from this step.
    /// </summary>
    public void SceneSequence()
    {
        cam.SceneSequence(play.attack, play.kill, play.direction, play.correction);
        gui.SceneSequence(play.correction, play.earnCoin, play.earnGem, play.attack, play.kill);
    }

    /// <summary>
    /// Switches to a new screen. Lobby sub-menus return early; the camera is started before the GUI
    /// tween for play and after it for lobby.
    /// </summary>
    public IEnumerator SceneChange(SceneGui.GuiState state, bool inTween, bool isRevive)
    {
        //동적 씬 변경 : 로비메뉴
        if (state == SceneGui.GuiState.option || state == SceneGui.GuiState.shop || state == SceneGui.GuiState.character)
        {
            //씬 진입시 실행
            if (gui.State == SceneGui.GuiState.lobby)
            {
                // Entering a sub-menu directly from the lobby passes true. Switching between
                // sub-menus passes false.
                StartCoroutine(gui.LobbyMenu(state, true));
            }
            else
            {
                StartCoroutine(gui.LobbyMenu(state, false));
            }
            // Sub-menu changes stop here, so neither the camera nor gui.SceneChange runs for
            // option, shop or character.
            yield break;
        }

        //플레이 씬 실행시 : 곧바로 시작되어야 하므로 인아웃트윈이 완전히 끝나기전에 실행
        if (state == SceneGui.GuiState.play)
        {
            // Started, not awaited, so the camera moves while the GUI tween is still running
            // below.
            StartCoroutine(cam.SceneChange(state, inTween));
        }

        //인터페이스
        yield return gui.SceneChange(state, inTween, isRevive);

        //로비 씬 실행시 : 로고연출이 완전히 끝난 후 실행
        if (state == SceneGui.GuiState.lobby)
        {  
            // Runs only after gui.SceneChange has finished, so the camera waits for the whole GUI
            // transition.
            StartCoroutine(cam.SceneChange(state, inTween));
        }

        yield break;
    }
}
