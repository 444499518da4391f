/// <summary>
/// Player
/// </summary>
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player settings, gold, skins and daily limits live in static fields and are persisted through
/// RecordManager. GetGold returns 0 until Init loads the stored value.
/// </summary>
public class PlayerModel
{
    private static readonly PlayerModel _inst = new PlayerModel();

    public static int Music=1;
    public static int Vibrate=1;
    /// <summary>
    /// Seconds left on the trial skin, saved under TrySkinTime/Time and counted down by
    /// ChooseSkinItem.
    /// </summary>
    public static int TryTime= 86400; //24小时

    public static PlayerModel GetInstence(){
        return _inst;
    }

    public static bool GetMusic () {
        // Refreshes the static Music field from storage. A missing record counts as on, and only a
        // stored 1 returns true.
        Music = RecordManager.GetIntRecord ("PlayerInfo", "Music", 1);
        return Music == 1 ? true : false;
    }

    public static bool GetVibrate () {
        Vibrate = RecordManager.GetIntRecord ("PlayerInfo", "Vibrate", 1);
        return Vibrate == 1 ? true : false;
    }

    /// <summary>
    /// Stores the choice, then sets both sound and music volume to 0.9 when on or 0 when off.
    /// </summary>
    public static void SetMusic(bool ison) {
        Music = ison ? 1 : 0;
        RecordManager.SaveRecord ("PlayerInfo", "Music", Music);
        if ( ison )
        {
            AudioManager.s_SoundVolume = 0.9f;
            AudioManager.s_MusicVolume = 0.9f;
        }
        else
        {
            AudioManager.s_SoundVolume = 0f;
            AudioManager.s_MusicVolume = 0f;
        }
    }

    public static void SetVibrate(bool ison) {
        // Stores the flag and mirrors it into VibrateTool.isonvibrate.
        Vibrate = ison ? 1 : 0;
        RecordManager.SaveRecord ("PlayerInfo", "Vibrate", Vibrate);
        if (ison)
        {
            VibrateTool.isonvibrate = true;
        }
        else
        {
            VibrateTool.isonvibrate = false;
        }
    }

    public void APPSTORE_DC()
    {
    }

    public void APPSTORE_SCORE()
    {
    }

    private bool is_init_playermodel = false;

    public void InitPlayerModel()
    {
        // The flag only records the first call; later calls return at once.
        if (is_init_playermodel){
            return;
        }
        else{
            is_init_playermodel = true;
        }
    }


//LIMIT

    public static void Init_Aday()
    {
        int day;
        System.DateTime nowTime;
        // Daily counters under A_DAY are reset whenever the local day of the month differs from
        // the one saved in M_DAY; e.g. saved 14 and today 15 zeroes every counter and saves 15.
        nowTime = System.DateTime.Now;
        day = nowTime.Day;

        int tday = RecordManager.GetIntRecord("M_DAY","M_DAY",-1);
        if (day != tday) {
            RecordManager.SaveRecord("M_DAY", "M_DAY", day);

            var recorder = RecordManager.GetData ("A_DAY");

            // The keys are copied into a list, and the loop walks that copy while writing zeros
            // back to the same group.
            List<string> sorted_keys = new List<string>(recorder.Keys);

            var j = sorted_keys.Count;
            for (int i = 0; i < j; i++) {
                SingleField sf =null;
                recorder.TryGetValue (sorted_keys [i], out sf);
                if (sf == null)
                    continue;
                RecordManager.SaveRecord ("A_DAY", sorted_keys [i],0);
            }
        }
    }

    public static int Get_DAY_Limit(string itemid)
    {
        // Returns the count recorded for the item, or 0 if it was never recorded.
        int num = RecordManager.GetIntRecord("A_DAY", itemid, 0);

        return num;
    }

    public static bool Set_DAY_Limit(string itemid,int limit,int num)
    {
        // Runs the daily reset first so that a new day starts counting from zero.
        Init_Aday();

        bool re = false;
        int numtemp = RecordManager.GetIntRecord("A_DAY", itemid, 0);
        numtemp = numtemp + num;
        // Returns true when the new total would pass the limit, and then saves nothing. With 2
        // used, num 1 and limit 3, the total 3 is saved and false is returned; a further call is
        // refused and leaves 3.
        if (numtemp > limit){
            re = true;
        }else{
            RecordManager.SaveRecord("A_DAY", itemid, numtemp);
        }

        return re;
    }
//LIMIT END

//SKIN
    public string GetPlayerSkin()
    {
        // Reads the model column of the current skin row.
        string skinstring = GetSkin().GetString("model");
        Debug.Log("===Start Skin>" + skinstring);
        return skinstring;
    }

    public static SingleData GetSkin()
    {
        int curskinid = RecordManager.GetIntRecord("Skins","CurrSkinID",-1);

        SingleData curskin = GetSkinCfgItem(curskinid);

        return curskin;
    }

    public static void SetSkin(int skinid)
    {
        // Writing the id under SkinID plus the id marks the skin owned, since HaveSkin treats any
        // stored value other than -1 as owned. The ChangeSkin event fires after both records are
        // saved.
        RecordManager.SaveRecord("Skins","SkinID"+skinid,skinid);
        RecordManager.SaveRecord("Skins","CurrSkinID",skinid);
        Debug.Log("==SetSkin>" + skinid);
        GlobalEvent.DispatchEvent(Enums.PlayerProperty.ChangeSkin);
    }

    public static bool HaveSkin(int skinid)
    {
        int curskinid = RecordManager.GetIntRecord("Skins","SkinID"+skinid,-1);
        return curskinid == -1?false:true;
    }

    /// <summary>
    /// 得到所有 拥有但还没使用 的皮肤数
    /// </summary>
    /// <returns></returns>
    public static int GetAllOwnSkin()
    {
        int skincount = 0;
        DataTable sd= GetSkinCfg();
        List<string> re = sd.TableIDs;
        int ncount=re.Count;
        for(int index=0;index<ncount;index++){
            SingleData sd_temp = sd.GetLineFromKey(re[index]);
            bool had = HaveSkin(sd_temp.GetInt("ID"));
            
            // The trial skin is excluded because SetTrySkin marks it owned through SetSkin.
            if (had && GetTrySkinID() != sd_temp.GetInt("ID")){
                skincount = skincount + 1;
            }
        }
        return skincount;
    }

    /// <summary>
    /// 清掉体验当前体验皮肤
    /// </summary>
    public static void ClearTrySkin()
    {
        // Revokes the trial skin by writing -1 to its ownership key, clears the trial id and
        // switches back to skin 1.
        int cur_skinid = RecordManager.GetIntRecord("Skins","TrySkinID",-1);
        RecordManager.SaveRecord("Skins","SkinID"+cur_skinid,-1);
        RecordManager.SaveRecord("Skins","TrySkinID",-1);
        SetSkin(1);
    }

    /// <summary>
    /// 得到是否有新皮肤可以解锁
    /// </summary>
    /// <returns></returns>
    public static bool HaveNewSkin()
    {
        bool herenew = false;
        int gold = GetGold();

        DataTable sd= GetSkinCfg();
        List<string> re = sd.TableIDs;
        int ncount=re.Count;
        for(int index=0;index<ncount;index++){
            SingleData sd_temp = sd.GetLineFromKey(re[index]);
            int coin = sd_temp.GetInt("coin");
            bool had = HaveSkin(sd_temp.GetInt("ID"));
            
            // A skin counts when gold covers its coin cost, it is not owned and it is not the
            // trial skin; e.g. 300 gold and a cost of 250 qualifies.
            if (gold >= coin && !had && GetTrySkinID() != sd_temp.GetInt("ID")){
                herenew = true;
            }
        }
        return herenew;
    }

    public static bool NotHaveSkin()
    {
        // True if at least one configured skin is not owned; the trial skin counts as owned here.
        bool newskin = false;

        DataTable sd= GetSkinCfg();
        List<string> re = sd.TableIDs;
        int ncount=re.Count;
        for(int index=0;index<ncount;index++){
            SingleData sd_temp = sd.GetLineFromKey(re[index]);
            bool had = HaveSkin(sd_temp.GetInt("ID"));
            if (!had){
                newskin = true;
            }
        }
        return newskin;
    }

    public static int GetRandomTrySkinID()
    {
        int re = 0;

        List<int> listtemp = new List<int>();

        DataTable sd= GetSkinCfg();
        List<string> re1 = sd.TableIDs;
        int ncount=re1.Count;
        for(int index=0;index<ncount;index++){
            SingleData sd_temp = sd.GetLineFromKey(re1[index]);
            bool had = HaveSkin(sd_temp.GetInt("ID"));
            if (!had){
                listtemp.Add(sd_temp.GetInt("ID"));
            }
        }
        if(listtemp.Count > 0){
            // Unity's integer Random.Range excludes the upper bound, so every unowned id can be
            // picked; with none left the method returns 0.
            re = listtemp[Random.Range(0,listtemp.Count)];
        
        }

        return re;
    }

    /// <summary>
    /// 返回体验中的皮肤ID
    /// </summary>
    public static int GetTrySkinID()
    {
        return RecordManager.GetIntRecord("Skins","TrySkinID",-1);
    }

    /// <summary>
    /// 是否体验中
    /// </summary>
    /// <returns></returns>
    public static bool isTrySkin()
    {
        bool ist = false;
        ist = RecordManager.GetIntRecord("Skins","TrySkinID",-1) == -1 ?false:true;
        return ist;
    }

    public static void SetTrySkin(int id)
    {
        // The trial id is recorded before SetSkin, which also writes the ownership key that
        // ClearTrySkin later resets to -1.
        RecordManager.SaveRecord("Skins","TrySkinID",id);
        SetSkin(id);
    }

    public static void SaveTryTime()
    {
        RecordManager.SaveRecord("TrySkinTime","Time",TryTime);
    }

    public static void ResetTryTime()
    {
        TryTime = 86400;
        RecordManager.SaveRecord("TrySkinTime","Time",TryTime);
    }

//SKIN END
    public static void Init()
    {
        // The in-memory TryTime is the fallback when no time is stored.
        TryTime = RecordManager.GetIntRecord("TrySkinTime","Time",TryTime);
        Init_Aday();

        int curskinid = RecordManager.GetIntRecord("Skins","CurrSkinID",-1);
        // A player with no current skin gets skin 1, and an active trial skin is selected again as
        // current.
        if(curskinid == -1){
            SetSkin(1);
        }
        int curtryid = RecordManager.GetIntRecord("Skins","TrySkinID",-1);
        if(curtryid != -1){
            SetSkin(curtryid);
        }
        Gold = RecordManager.GetIntRecord("PlayerInfo","Gold",0);
        // Reading and then setting the flags applies the saved volume and vibration settings
        // again.
        SetMusic(GetMusic());
        SetVibrate(GetVibrate());
    }

    private static int Gold = 0;

    public static int GetGold()
    {
        return Gold;
    }

    public static void ChangeGold(int num)
    {
        // The total is saved and ChangeGold is dispatched on every call, including a negative num.
        Gold = Gold + num;
        RecordManager.SaveRecord("PlayerInfo","Gold",Gold);
        GlobalEvent.DispatchEvent(Enums.PlayerProperty.ChangeGold);
    }

    public void SaveInfoString(string info_name,string info_val)
    {
        RecordManager.SaveRecord("CustonInfo",info_name,info_val);
    }

    public string LoadInfoString( string info_name)
    {
        // An unknown name returns the string "0".
        return RecordManager.GetStringRecord("CustonInfo",info_name,"0");
    }


    private static DataTable skincfg = null;

    /// <summary>
    /// The skin table is loaded from DataManager on first use and cached in skincfg afterwards.
    /// </summary>
    public static DataTable GetSkinCfg()
    {
        if(skincfg == null){
            skincfg = DataManager.GetData("skin_config");
        }
        return skincfg;
    }

    public static SingleData GetSkinCfgItem(int skid)
    {
        DataTable dt = GetSkinCfg();
        List<string> keys = dt.TableIDs;
        int ncount = keys.Count;

        SingleData temp = null;
        // Scans rows in TableIDs order, skips null rows and stops at the first row whose ID column
        // equals skid.
        for(int i=0;i<ncount;i++){
            temp = dt.GetLineFromKey(keys[i]);
            if(temp == null){
                continue;
            }
            if(temp.GetInt("ID") == skid){
                break;
            }
        }
        return temp;
    }

    private static DataTable othercfg = null;

    public static DataTable GetOthercfg()
    {
        if(othercfg == null){
            othercfg = DataManager.GetData("other_config");
        }
        return othercfg;
    }

    public static SingleData GetOtherCfgItem(string id)
    {
        SingleData re = null;
        // Looks the row up directly by key, unlike GetSkinCfgItem, which scans the ID column.
        re = GetOthercfg().GetLineFromKey(id);
        return re;
    }

}
