/*
 * Makes a character blink by swapping the face material's texture between open-eye and closed-eye
 * images from the resource table. OnEnable finds the table and material, opens the eyes and starts
 * a self-restarting DOTween sequence. Each run either blinks and schedules the next run, or, after
 * three blinks, rests for four seconds. OnDisable stops the loop and leaves the eyes open.
 */
using UnityEngine;
using DG.Tweening;

public class CharacterEyeTex : MonoBehaviour
{
    public ResourceTable table;
    public Material mat;
    public int characterIndex;
    public int faceMatIndex;

    private int closeCount;

    void OnEnable()
    {
        this.table = GameObject.Find("GameMaster").transform.GetComponent<GameMaster>().resource.table;
        this.mat = transform.GetComponent<Renderer>().materials[this.faceMatIndex];
        SetFaceTexture(true);
        EyeAnimation();
    }

    void OnDisable()
    {
        DOTween.Kill(this.characterIndex.ToString(), false);
        SetFaceTexture(true);
    }

    private void EyeAnimation()
    {
        DOTween.Kill(this.characterIndex.ToString(), false);


        // The id is characterIndex as text, so Kill stops every sequence with that id, including
        // the previous run.
        Sequence s = DOTween.Sequence().SetId(this.characterIndex.ToString());

        float time = Random.Range(0.2f, 2f);
        float close = Random.Range(0.2f, 0.5f);

        // closeCount reaches 3 after three blinks; this branch then keeps the eyes open, resets
        // the count at 1 second and restarts at 4.
        if (this.closeCount > 2)
        {
            s.InsertCallback(1f, delegate { this.closeCount = 0; });
            s.InsertCallback(4f, delegate { EyeAnimation(); });
        }

        else
        {
            s.InsertCallback(0, delegate { SetFaceTexture(false); });
            s.InsertCallback(close, delegate { SetFaceTexture(true); });
            s.InsertCallback(close, delegate { this.closeCount++; });

            // Example: close 0.3 and time 1.5 shut the eyes for 0.3 s and start the next run at
            // 1.5 s; with time 0.25 the next run waits until 4 s.
            if (close < time)
            {
                s.InsertCallback(time, delegate { EyeAnimation(); });
            }
            else
            {
                s.InsertCallback(4f, delegate { EyeAnimation(); });
            }
        }
    }

    private void SetFaceTexture(bool eyeOpen)
    {
        if (eyeOpen)
        {
            this.mat.SetTexture("Texture2D_2D5286EC", this.table.characterFaceNormal2D[characterIndex]);
        }
        else
        {
            this.mat.SetTexture("Texture2D_2D5286EC", this.table.characterFaceCloseEye2D[characterIndex]);
        }
    }
}
