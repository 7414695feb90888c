/*
 * Plays one of two random social animations on the shown character. It also locks the social
 * button for two seconds, so the motion cannot be retriggered at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DG.Tweening;

public class InteractiveController : MonoBehaviour
{
    public ResourceTable table;
    public InteractiveDialogue dialogue;

    public void Initialize()
    {

    }

    public void ShowSocialMotion()
    {
        string motion = string.Empty;
        // Random.Range with int bounds excludes the maximum, so rand is 0 or 1, selecting
        // Social_00 or Social_01.
        int rand = Random.Range(0,2);
        if(rand == 0)
        {
            motion = "Social_00";
        }
        else
        {
            motion = "Social_01";
        }
        table.shownCharacter[0].GetComponent<Animator>().SetTrigger(motion);
        EnableSocialButton();
    }

    /// <summary>
    /// Disables the social button at time 0 and re-enables it two seconds later. GameMaster also
    /// calls this when a normal run starts.
    /// </summary>
    public void EnableSocialButton()
    {
        Sequence sqCont = DOTween.Sequence().SetId("enableSocialButton");
        sqCont.InsertCallback(0, delegate ()
        {
            table.socialMotionButton.GetComponent<Button>().enabled = false;
        });
        sqCont.InsertCallback(2, delegate ()
        {
            table.socialMotionButton.GetComponent<Button>().enabled = true;
        });
    }
}
