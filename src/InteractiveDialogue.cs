/*
 * An empty component with no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InteractiveDialogue : MonoBehaviour
{
}
