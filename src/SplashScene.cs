/*
 * Runs the splash screen. It picks canvas scaling from the screen shape and hides both panels. It
 * then fades the signature in and out and fades in the caution panel. It loads the 01_CONTENT
 * scene about 4.4 seconds after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashScene : MonoBehaviour
{
    public GameObject signature;
    public GameObject caution;
    public CanvasScaler cs;

    private void Awake()
    {
        // A 2340 by 1080 screen (ratio 2.17) gets 0.6, weighting height less; a 1920 by 1080
        // screen (1.78) matches height fully.
        if ((float)Screen.height / Screen.width > 1.8f)
        {
            this.cs.matchWidthOrHeight = 0.6f;
        }
        else
        {
            this.cs.matchWidthOrHeight = 1f;
        }

        this.signature.GetComponent<CanvasGroup>().alpha = 0f;
        this.caution.GetComponent<CanvasGroup>().alpha = 0f;
    }

    void Start()
    {
        this.signature.GetComponent<CanvasGroup>().alpha = 0f;

        StartCoroutine(SignatureShow());
    }



    private IEnumerator SignatureShow()
    {
        this.signature.GetComponent<CanvasGroup>().DOFade(1f, 1f);
        // Each wait outlasts its 1-second fade, so the fades don't overlap.
        yield return new WaitForSeconds(2f);

        this.signature.GetComponent<CanvasGroup>().DOFade(0f, 1f);
        yield return new WaitForSeconds(1.2f);

        this.caution.GetComponent<CanvasGroup>().DOFade(1f, 1f);
        yield return new WaitForSeconds(1.2f);

        SceneManager.LoadScene("01_CONTENT");
    }
}
