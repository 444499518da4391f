/*
 * Runs the countdown for a trial skin. SetTryTime starts a one-second repeating timer that
 * decrements PlayerModel.TryTime, shows it as hh:mm:ss and saves it. When the time runs out, the
 * timer stops, the trial skin is revoked and the full trial duration is restored.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseSkinItem : UIBase
{
    private TimerEvent te;

    public void SetTryTime()
    {
        if (PlayerModel.TryTime < 1){
            if(te != null){
                Timer.DestroyTimer(te);
            }
            PlayerModel.TryTime = 0;
            PlayerModel.ClearTrySkin();
            PlayerModel.ResetTryTime();
        }else{
            if(te == null){
                Clock();
                te = Timer.CallBackOfIntervalTimer(1f,Clock);
            }
        }
    }

    void Clock(object[] l_objs = null)
    {
        PlayerModel.TryTime = PlayerModel.TryTime - 1;
        if (PlayerModel.TryTime < 1){
            if(te != null){
                Timer.DestroyTimer(te);
            }
            PlayerModel.TryTime = 0;
            PlayerModel.ClearTrySkin();
            PlayerModel.ResetTryTime();

        }else{

            // Integer division happens before the conversion to float; e.g. 3725 seconds gives 1,
            // 62-60=2 and 5, shown as 01:02:05.
            float hour = PlayerModel.TryTime/3600;
            float minite = PlayerModel.TryTime/60 - hour*60;
            float sec = PlayerModel.TryTime%60;
            
            SetText("txt_time",string.Format("{0:00}:{1:00}:{2:00}", hour,minite,sec));
            PlayerModel.SaveTryTime();
        }
        
    }
}
