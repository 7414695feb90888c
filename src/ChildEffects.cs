/*
 * Exposes one public GameObject list, created empty, for other components.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChildEffects : MonoBehaviour
{
    public List<GameObject> torchFxs = new List<GameObject>();
}
