// Stand-in for AnyPortrait's apPortrait, the component that renders a 2D rig: it only keeps whether it was
// initialised (nothing is drawn).
using UnityEngine;

namespace AnyPortrait;

public class apPortrait : MonoBehaviour
{
    private bool initialized;

    public void Initialize()
    {
        initialized = true;
    }

    /// <summary>Initialises at once, so it reports that it started.</summary>
    public bool AsyncInitialize()
    {
        initialized = true;
        return true;
    }
}
