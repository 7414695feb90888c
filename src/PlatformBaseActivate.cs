/*
 * On Start, activates the assigned GameObject and writes a log line.
 */
using UnityEngine;

public class PlatformBaseActivate : MonoBehaviour
{
    public GameObject activeObject;
    
    void Start()
    {
        this.activeObject.gameObject.SetActive(true);
        Debug.Log("UNITY_ANDROID");
    }
}
