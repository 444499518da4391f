/*
 * Skin shop window: it builds one list item per row of the skin config, lets the player preview
 * skins, equip owned ones or buy unowned ones with gold, and offers a rewarded video that adds
 * gold. Select redraws every item, the use button and the 3D preview model, and most handlers
 * (gold change, skin change, item click, ad checks) lead into it. Item index i, table row i and
 * currentChoose all refer to the same position in TableIDs. Closing dispatches NextLevel and opens
 * GradeWindow, so leaving the shop moves the game on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class ChooseSkinWindow : UIWindowBase
{
    private List<ChooseSkinItem> itemlist;
    /// <summary>
    /// Preview model built by UIModelShowTool; it is cleared before each rebuild and on close so
    /// only one exists at a time.
    /// </summary>
    private SceneObject model_go;
    /// <summary>
    /// Index into TableIDs of the previewed skin; -1 until OnOpen finds the equipped skin's row.
    /// </summary>
    private int currentChoose = -1;
    public override void OnClose()
    {
        GlobalEvent.RemoveEvent(Enums.AD.V_SkinAddGold, SkinAddGold);

        GlobalEvent.RemoveEvent(Enums.PlayerProperty.ChangeGold, Update_PlayerProperty);
        GlobalEvent.RemoveEvent(Enums.PlayerProperty.ChangeSkin, Update_ChangeSkin);
        Debug.Log("关闭皮肤选择界面");
        UIModelShowTool.ClearUIModel(model_go);
        model_go = null;
        CleanItem();
        // This runs after cleanup, so every exit path, Btn_back included, advances to the next
        // level and shows the rating window.
        GlobalEvent.DispatchEvent(Enums.Game.NextLevel);
        UIManager.OpenUIWindow<GradeWindow>();
    }

    public override void OnOpen()
    {
        GlobalEvent.AddEvent(Enums.AD.V_SkinAddGold, SkinAddGold);

        GlobalEvent.AddEvent(Enums.PlayerProperty.ChangeGold, Update_PlayerProperty);
        GlobalEvent.AddEvent(Enums.PlayerProperty.ChangeSkin, Update_ChangeSkin);

        AddOnClickListener("btn_back", Btn_back);
        AddOnClickListener("btn_ad_add", Btn_ad_add);
        AddOnClickListener("btn_use", Btn_use);
        DataTable table = PlayerModel.GetSkinCfg();
        List<string> ids = table.TableIDs;
        int count = ids.Count;
        currentChoose = -1;
        SingleData skin = PlayerModel.GetSkin();
        itemlist = new List<ChooseSkinItem>();
        for (int i = 0; i < count; i++)
        {
            ChooseSkinItem item = CreateItem("Choose_head_item", "head_content") as ChooseSkinItem;
            item.RemoveAllListener();
            // The index travels as a string parameter and Choose_Item parses it back, so item i
            // maps to TableIDs row i.
            item.AddOnClickListener("Choose_head_item", Choose_Item, i.ToString());
            item.RectTransform.localPosition = Vector3.zero;
            itemlist.Add(item);
            if (skin.GetInt("ID") == int.Parse(ids[i]))
            {
                currentChoose = i;
            }
        }
        // Forced, so the first draw runs even though currentChoose was just set to this index;
        // Update_PlayerProperty then fills the gold text and redraws again.
        Select(currentChoose, true);
        Update_PlayerProperty();
    }

    /// <summary>
    /// Adds the configured dv_coin gold when the Enums.AD.V_SkinAddGold event fires; when
    /// Set_DAY_Limit returns true for this ad key and the dv_coin_times cap, it returns without
    /// giving gold.
    /// </summary>
    private void SkinAddGold(object[] args)
    {
        int day_can_add_times = PlayerModel.GetOtherCfgItem("dv_coin_times").GetInt("value");
        int gold_add = PlayerModel.GetOtherCfgItem("dv_coin").GetInt("value");
        bool limited = PlayerModel.Set_DAY_Limit(AD.V_SkinAddGold.ToString(), day_can_add_times, 1);
        if (limited)
        {
            return;
        }
        PlayerModel.ChangeGold(gold_add);
    }

    private void Update_ChangeSkin(object[] args)
    {
        Select(currentChoose, true);
    }

    /// <summary>
    /// Lookup by list position: idx indexes TableIDs, and that ID keys the config row.
    /// </summary>
    private SingleData GetItem(int idx)
    {
        DataTable table = PlayerModel.GetSkinCfg();
        List<string> ids = table.TableIDs;
        SingleData data = table.GetLineFromKey(ids[idx]);

        return data;
    }

    private bool CheckCoin(int idx)
    {
        int coin = GetItem(idx).GetInt("coin");
        // Equal gold also passes, e.g. price 100 with exactly 100 gold can buy.
        return PlayerModel.GetGold() >= coin;
    }

    private void Choose_Item(InputUIOnClickEvent e = null)
    {
        // Clicking an owned skin equips it at once; an unowned one is only previewed until Btn_use
        // buys it.
        int newidx = int.Parse(e.m_pram);

        if (currentChoose != newidx)
        {
            SingleData data = GetItem(newidx);
            int id = data.GetInt("ID");
            if (PlayerModel.HaveSkin(data.GetInt("ID")))
            {
                PlayerModel.SetSkin(id);
            }
        }

        Select(newidx);
    }

    /// <summary>
    /// Shows the ad button's parent only while today's PlayerPrefs count is below dv_coin_times and
    /// a rewarded video is ready; when under the cap but not ready it requests a load so a later
    /// call can show it. The click listener is added again whenever the button is shown.
    /// </summary>
    public bool canShowGetCoinButton()
    {
        int cioncount = getCionShowTime();
        int day_can_add_times = PlayerModel.GetOtherCfgItem("dv_coin_times").GetInt("value");
        bool canShowRS = cioncount < day_can_add_times && UparpuRVideoAdHelper.isGetCoinRVReady();
        if (cioncount < day_can_add_times && !UparpuRVideoAdHelper.isGetCoinRVReady())
        {
            UparpuRVideoAdHelper.loadGetCoinRVideo();
        }
        Debug.Log("indextime:" + cioncount + " isGetCoinRVReady():" + UparpuRVideoAdHelper.isGetCoinRVReady() + " canshow?" + canShowRS);
        Button btn = GetButton("btn_ad_add");
        try
        {
            btn.transform.parent.gameObject.SetActive(canShowRS);
        }
        catch (Exception e)
        {
            btn.transform.parent.gameObject.SetActive(canShowRS);
            Debug.Log(e.ToString());
        }
        if (canShowRS)
        {
            AddOnClickListener("btn_ad_add", Btn_ad_add);
        }
        return canShowRS;
    }

    /// <summary>
    /// Redraws all items for the chosen index. The ad button check runs before the early return, so
    /// even a repeat click re-evaluates it; without foce, choosing the current index stops there.
    /// </summary>
    private void Select(int idx, bool foce = false)
    {
        Debug.Log("skin select==" + idx);

        canShowGetCoinButton();
        if (currentChoose == idx && !foce)
        {
            return;
        }
        currentChoose = idx;

        SingleData skinsingle = PlayerModel.GetSkin();
        int skin_id = skinsingle.GetInt("ID");

        int max_count = itemlist.Count;
        for (int i = 0; i < max_count; i++)
        {
            SingleData data = GetItem(i);
            int id = data.GetInt("ID");

            ChooseSkinItem item = itemlist[i];

            item.SetActive("img_select", idx == i);
            // The owned mark shows on the chosen item only if it is owned, and always on the
            // equipped skin.
            item.SetActive("img_have", (idx == i && PlayerModel.HaveSkin(id)) || skin_id == id);

            item.SetActive("lay_coin", !PlayerModel.HaveSkin(id));
            item.SetText("txt_coin_num", data.GetString("coin"));

            item.SetActive("img_notuse", false);
            item.SetActive("img_normal", idx != i);

            // The trial skin gets title and timer badges, and SetTryTime fills its countdown.
            item.SetActive("img_title", id == PlayerModel.GetTrySkinID());
            item.SetActive("txt_time", id == PlayerModel.GetTrySkinID());

            if (id == PlayerModel.GetTrySkinID())
            {
                item.SetTryTime();
            }

            if (PlayerModel.HaveSkin(id))
            {
                UGUITool.set_icon(item.GetImage("img_icon"), data.GetString("icon1"));
            }
            else
            {
                item.SetActive("img_notuse", true);
                UGUITool.set_icon(item.GetImage("img_icon"), data.GetString("icon0"));
            }
        }

        SingleData single = GetItem(idx);
        int use_id = single.GetInt("ID");
        // The mask is off only when the skin is unowned and affordable: price 100 with 150 gold
        // unmasks the button, while 50 gold or an owned skin keeps it masked.
        SetActive("btn_use_mask", !(CheckCoin(idx) && !PlayerModel.HaveSkin(use_id)));

        SetActive("img_use", !PlayerModel.HaveSkin(use_id));
        SetText("txt_use", single.GetString("coin"));

        //载入模型信息
        UIModelShowTool.ClearUIModel(model_go);
        // The old model is cleared first so switching skins never leaves two models under
        // lay_model.
        model_go = UIModelShowTool.SetUIModel(single, GetGameObject("lay_model"), 20f, 180f, 0f, 5000f, true, -10f, 0f, 8f, 0.05f);
    }

    /// <summary>
    /// Also runs on ChangeGold, so the affordability masks refresh whenever gold changes.
    /// </summary>
    private void Update_PlayerProperty(object[] args = null)
    {
        SetText("txt_coin", string.Format("{0}", PlayerModel.GetGold()));
        Select(currentChoose, true);
        int day_can_add_times = PlayerModel.GetOtherCfgItem("dv_coin_times").GetInt("value");
        int gold_add = PlayerModel.GetOtherCfgItem("dv_coin").GetInt("value");
        SetText("txt_ad", string.Format("{0}", gold_add));

        // This mask uses the Set_DAY_Limit counter for the ad key, which is separate from the
        // PlayerPrefs counter that decides whether the ad button is shown at all.
        SetActive("btn_ad_add_mask", (PlayerModel.Get_DAY_Limit(AD.V_SkinAddGold.ToString()) >= day_can_add_times));
    }

    private void Btn_use(InputUIOnClickEvent inputEvent = null)
    {
        SingleData single = GetItem(currentChoose);
        // Owned skins need no action, and the current trial skin is not sold here.
        if (!PlayerModel.HaveSkin(single.GetInt("ID")))
        {
            if (single.GetInt("ID") == PlayerModel.GetTrySkinID())
            {
                return;
            }
            int coin = single.GetInt("coin");
            Debug.Log("==Btn_use=>" + coin);
            PlayerModel.ChangeGold(-coin);
            PlayerModel.SetSkin(single.GetInt("ID"));
            GameAnalytics.NewDesignEvent("buy_skin");
        }
    }

    /// <summary>
    /// The key contains today's date, so each day starts a fresh counter at 0 without clearing
    /// older keys.
    /// </summary>
    private int getCionShowTime()
    {
        string paramkey = DateTime.Now.ToString("yyyy-MM-dd") + "_getcoin";
        int cioncount = 0;
        if (PlayerPrefs.HasKey(paramkey))
        {
            cioncount = PlayerPrefs.GetInt(paramkey);
        }
        Debug.Log("当天（" + paramkey + "）奖励金币的次数:" + cioncount);
        return cioncount;
    }
    /// <summary>
    /// Reads, increments and saves at once so the count persists if the app quits.
    /// </summary>
    private void addCionShowTime()
    {
        string paramkey = DateTime.Now.ToString("yyyy-MM-dd") + "_getcoin";
        int cioncount = 0;
        if (PlayerPrefs.HasKey(paramkey))
        {
            cioncount = PlayerPrefs.GetInt(paramkey);
        }
        cioncount += 1;
        PlayerPrefs.SetInt(paramkey, cioncount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only a completed reward (isRV true) counts: it queues the gold video call after 0.1 s, bumps
    /// today's count and rechecks whether the button may still show.
    /// </summary>
    public void onVideoEnd(bool isRV)
    {
        if (isRV)
        {
            Timer.DelayCallBack(0.1f, (d) =>
            {
                AD.PlayVideo(AD.V_SkinAddGold, Enums.AD.V_SkinAddGold);
            });
            addCionShowTime();
            canShowGetCoinButton();
        }
    }

    /// <summary>
    /// Checks the cap and readiness again before showing the video; the analytics event is sent on
    /// every click, and any exception is dropped.
    /// </summary>
    private void Btn_ad_add(InputUIOnClickEvent inputEvent)
    {
        try
        {

            Debug.Log("尝试显示获取金币激励");
            int cioncount = getCionShowTime();
            if (cioncount < PlayerModel.GetOtherCfgItem("dv_coin_times").GetInt("value") && UparpuRVideoAdHelper.isGetCoinRVReady())
            {
                UparpuRVideoAdHelper.showGetCoinRVideo(onVideoEnd);
            }

            GameAnalytics.NewDesignEvent("dv_get_coin");
        }
        catch (Exception )
        {
        }
    }

    private void Btn_back(InputUIOnClickEvent inputEvent)
    {
        GlobalEvent.DispatchEvent(Enums.Game.OPEN_EFX_GUN);
        UIManager.CloseUIWindow<ChooseSkinWindow>();
    }
}
