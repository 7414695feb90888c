using UnityEngine;

/// <summary>
/// Registry of every sound clip the game plays. Like ResourceTable it holds references only, all
/// assigned in the inspector; SoundController reads them from here.
/// </summary>
public class AudioTable : MonoBehaviour
{
    /// <summary>
    /// One-shot effects, played through SoundController.SingleSound while the effect option is on.
    /// </summary>
    [Header("효과음")]
    public AudioClip menuSound = null;
    public AudioClip popupSound = null;
    public AudioClip stepSound = null;
    public AudioClip earnCoinSound = null;
    public AudioClip getItemSound = null;
    public AudioClip resetTimeSound = null;
    public AudioClip attackSound = null;
    public AudioClip slimeDieSound = null;
    public AudioClip slimeWetSound = null;
    public AudioClip failSound = null;
    public AudioClip feverUpSound = null;

    /// <summary>
    /// Looping music. The first three are chosen by name in SoundController.SetBGM; fever and
    /// dialogue music only interrupt them for a while.
    /// </summary>
    [Header("배경음")]
    public AudioClip lobbyBGM = null;
    public AudioClip playBGM = null;
    public AudioClip gameoverBGM = null;
    public AudioClip feverBGM = null;
    public AudioClip dialogueBGM = null;
}
