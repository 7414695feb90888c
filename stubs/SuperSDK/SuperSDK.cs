// Stand-in for the ad SDK (com.apptutti.ad.SuperSDK): interstitials are only counted and logged; a rewarded
// video calls back ADSuccess on the named object at the next frame, as the SDK does when the ad finishes.
using UnityEngine;

namespace com.apptutti.ad;

public class SuperSDK
{
    private static SuperSDK instance;

    public int interstitialsShown { get; private set; }

    public static SuperSDK getInstance()
    {
        return instance ??= new SuperSDK();
    }

    public void init()
    {
        Debug.Log("SuperSDK: initialised");
    }

    public void insVideo()
    {
        interstitialsShown++;
        Debug.Log("SuperSDK: interstitial ad shown");
    }

    public void video(string gameObjectName)
    {
        Debug.Log("SuperSDK: rewarded video for " + gameObjectName);
        EngineLoop.Later(null, 0f, () =>
        {
            GameObject target = GameObject.Find(gameObjectName);
            if (target == null)
            {
                Debug.Log("SuperSDK: no object named " + gameObjectName + " for the reward");
                return;
            }
            target.SendMessage("ADSuccess");
        });
    }
}
