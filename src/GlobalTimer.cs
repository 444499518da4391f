/*
 * GAMgr starts analytics and sends one start_game event, while GlobalTimer adds each frame's delta
 * time to a static total that is kept across scene loads.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class GAMgr : MonoBehaviour {

    void Start(){
        GameAnalytics.Initialize();
        GameAnalytics.NewDesignEvent("start_game");
    }
}

public class GlobalTimer  : MonoBehaviour 
{
    public static float curTime=0;
    void Start()
    {
        DontDestroyOnLoad(this);
    }
    void Update()
    {
        curTime += Time.deltaTime;
    }
}
