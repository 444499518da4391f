/*
 * Keeps the current big and small stage numbers and the best score in static fields. Init loads
 * them from the "level" record group, and each setter writes its value back as soon as it is set;
 * stage counts and progress are read live from CCGame.
 */
using UnityEngine;

public class GameModel
{
    public static bool isShowGameADbtn=true;
    public static bool isShowLogo=false;
    public static int CurrlvGold=108;

    private static int MaxScore = 0;
    private static int Biglv = 1;
    private static int Minlv = 1;
    private static int TotalSmallStage = 0;
    private static int CurrScore = 0;

    public static void Init() {
        Biglv = RecordManager.GetIntRecord("level", "big", 1);
        Minlv = RecordManager.GetIntRecord("level", "small", 1);
        MaxScore = RecordManager.GetIntRecord("level", "MaxScore", 0);
    }

    public static int GetBigStageId() {
        return Biglv;
    }

    /// <summary>
    /// Every stage change also sets the game ad button flag back to true.
    /// </summary>
    public static void SetBigStageId(int level) {
        isShowGameADbtn = true;
        Biglv = level;
        Debug.Log ("设置大关卡 " + level);
        RecordManager.SaveRecord ("level", "big", Biglv);
    }

    public static int GetSmallStageId() {
        return Minlv;
    }

    public static int GetTotalSmallStage() {
        return CCGame.GetInstence().GetMiniStageCount();
    }

	public static void SetSmallStageId(int level) {
        Minlv = level;
        Debug.Log ("设置小关卡 " + level);
        RecordManager.SaveRecord ("level", "small", Minlv);
    }
	
	/// <summary>
	/// Only a higher score is stored and announced; an equal or lower score changes nothing and
	/// fires no MaxScore event.
	/// </summary>
	public static void SetMaxScore(int score)
	{
		if(MaxScore<score)
		{
			MaxScore=score;
            RecordManager.SaveRecord("level", "MaxScore", MaxScore);

			GlobalEvent.DispatchEvent(Enums.Game.MaxScore);
		}
	}

	public static int GetMaxScore()
	{
        Debug.Log ("==>Max Scroe:" + MaxScore);
		return MaxScore;
	}
	
	public static int GetCurrScore()
	{
		return CurrScore;
	}

	public static int GetGameProgress()
	{
        return CCGame.GetInstence().GetCoinPer();
    }
}
