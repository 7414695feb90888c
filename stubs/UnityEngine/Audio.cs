// Stand-in for UnityEngine's AudioClip (a named blank clip) and AudioSource, which tells what it plays
// (nothing is heard; a clip plays until Stop or the next Play).
namespace UnityEngine;

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop;

    public bool isPlaying { get; private set; }

    public AudioClip lastOneShot { get; private set; }

    public int oneShotCount { get; private set; }

    public void Play() => isPlaying = clip != null;

    public void Stop() => isPlaying = false;

    public void PlayOneShot(AudioClip clip)
    {
        lastOneShot = clip;
        oneShotCount++;
    }
}
