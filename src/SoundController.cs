using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the music through bgmSource and the one-shot effects through fxSource. Music plays only
/// while the bgm option is on and effects only while the fxSound option is on; both are read from
/// gameData at each call, so a switch in the option menu applies at once.
/// </summary>
public class SoundController : MonoBehaviour
{
    // 데이터 컨트롤러
    public DataController data;
    // 오디오 테이블
    public AudioTable audioTable;
    // 배경음 재생용
    public AudioSource bgmSource;
    // 효과음 재생용
    public AudioSource fxSource;

    // SetBGM으로 지정된 현재 화면의 배경음 : 피버, 대화 배경음이 끝나면 이 곡으로 돌아감
    private AudioClip sceneBGM;
    // 화면 배경음을 끊고 재생중인 배경음 : "Fever", "Dialogue", 없으면 빈 문자열
    private string interruptBGM = string.Empty;

    public void Initialize()
    {
        bgmSource.loop = true;
        fxSource.loop = false;
        bgmSource.Stop();

        sceneBGM = null;
        interruptBGM = string.Empty;
    }

    /// <summary>
    /// Sets the music of the current screen: "Lobby", "Play" or "Gameover"; any other name changes
    /// nothing. It also ends a fever or dialogue music still on, so a fever that ends in a game over
    /// does not bring the play music back when its SetFeverBGM(false) arrives later.
    /// </summary>
    public IEnumerator SetBGM(string name)
    {
        AudioClip clip = null;
        if (name == "Lobby")
        {
            clip = audioTable.lobbyBGM;
        }
        else if (name == "Play")
        {
            clip = audioTable.playBGM;
        }
        else if (name == "Gameover")
        {
            clip = audioTable.gameoverBGM;
        }

        if (clip != null)
        {
            sceneBGM = clip;
            interruptBGM = string.Empty;
            PlayBGM(sceneBGM);
        }
        yield break;
    }

    /// <summary>
    /// true interrupts the screen music with the fever music; false goes back to the screen music,
    /// but only while the fever music is still the one on. A dialogue or a new screen music that
    /// came in since has already ended it.
    /// </summary>
    public IEnumerator SetFeverBGM(bool on)
    {
        InterruptBGM("Fever", audioTable.feverBGM, on);
        yield break;
    }

    /// <summary>
    /// Same as SetFeverBGM for the dialogue music. Closing a dialogue goes back to the screen music,
    /// not to a fever music it interrupted: PlayController leaves SetFeverBGM(false) out while a
    /// dialogue shows, so a fever that ended under the dialogue would otherwise keep its music on.
    /// </summary>
    public IEnumerator SetDialogueBGM(bool on)
    {
        InterruptBGM("Dialogue", audioTable.dialogueBGM, on);
        yield break;
    }

    /// <summary>
    /// Stops the music, fever or dialogue music included, which then has nothing to go back to.
    /// The next SetBGM starts music again.
    /// </summary>
    public void StopAllBGM()
    {
        interruptBGM = string.Empty;
        bgmSource.Stop();
    }

    public void SingleSound(AudioClip clip)
    {
        if (data.table.gameData.fxSound)
        {
            fxSource.PlayOneShot(clip);
        }
    }

    // 화면 배경음 끊기 : on이면 clip으로 바꾸고, off면 끊은 곡이 아직 interrupt일 때만 화면 배경음으로 돌아감
    private void InterruptBGM(string interrupt, AudioClip clip, bool on)
    {
        if (on)
        {
            interruptBGM = interrupt;
            PlayBGM(clip);
        }
        else if (interruptBGM == interrupt)
        {
            interruptBGM = string.Empty;
            PlayBGM(sceneBGM);
        }
    }

    /// <summary>
    /// The clip already playing is left running rather than started again from the top.
    /// </summary>
    private void PlayBGM(AudioClip clip)
    {
        if (data.table.gameData.bgm && clip != null)
        {
            if (bgmSource.isPlaying && bgmSource.clip == clip)
            {
                return;
            }
            bgmSource.clip = clip;
            bgmSource.Play();
        }
    }
}
