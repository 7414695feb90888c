// Stand-in for UnityEngine's AudioClip (a named blank clip) and AudioSource, which tells what it plays
// (nothing is heard; a clip plays until Stop or the next Play, and each one-shot clip is kept in order).
using System.Collections.Generic;

namespace UnityEngine;

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop;

    public bool isPlaying { get; private set; }

    public List<AudioClip> oneShots { get; } = new List<AudioClip>();

    public void Play() => isPlaying = clip != null;

    public void Stop() => isPlaying = false;

    public void PlayOneShot(AudioClip clip)
    {
        oneShots.Add(clip);
    }
}
