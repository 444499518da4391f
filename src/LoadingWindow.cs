/*
 * Loading screen that preloads a list of pooled objects one at a time, shows progress as a slider
 * and a percentage, then closes itself and runs a callback. SetResLoad starts the chain; each
 * async creation callback stores the object, advances the count and starts the next load.
 * Progressing updates the display and, once everything is loaded, releases the objects and fires
 * the callback either at once or after the given delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LoadingWindow : UIWindowBase
{
    private Slider progress;

    private float time = 0;
    private string _dec = "Loading";
    private LoadManager.Resfun _rescallback;

    private bool _isclose = true;
    List<GameObject> gols = new List<GameObject>();
    public override void OnClose()
    {
        base.OnClose();
    }

    public override void OnOpen()
    {
        // The splash ad is shown only when firstLoad already exists, so the very first launch
        // skips it and just records the key.
        if (PlayerPrefs.HasKey("firstLoad"))
        {
            try
            {
                Debug.Log("第一次打开，展示开屏");
                UparpuInterAdHelper.showSplashInterAD();
            }
            catch (System.Exception)
            {
            }
        }
        else
        {
            PlayerPrefs.SetInt("firstLoad", 1);
            PlayerPrefs.Save();
        }
        time = 0;
        progress = GetSlider("sd_progress");
        LanStrInfo strinfo = LanguageManager.GetLan(2001);
        SetText("txt_loading", strinfo.str);
        GetText("txt_loading").font = strinfo.the_font;
        if (progress != null) {
            progress.value = 0;
        }
    }

    private void Progressing(LoadState loadState)
    {
        AdCtrl.getIntacne();
        float v = loadState.progress;
        if (loadState.isDone)
        {
            // The objects were kept inactive while loading; here each is passed back to the pool
            // and reactivated, skipping nulls.
            for (int i = gols.Count, j = 0; j < i; j++)
            {
                if (gols[j] == null)
                {
                    continue;
                }
                GameObjectManager.DestroyGameObjectByPool(gols[j]);
                gols[j].SetActive(true);
            }
            // A zero delay closes and calls back immediately; otherwise both wait delaytime
            // seconds. Callback exceptions are logged and not rethrown.
            if (time == 0)
            {
                if (_isclose)
                    LoadManager.GetInstance().CloseLoadingWindow();
                try
                {
                    if (_rescallback != null) _rescallback();
                }
                catch (System.Exception e) {
                    Debug.LogError("===>loading" + e.ToString());
                }
            }
            else
            {
                Timer.DelayCallBack(time, (a) =>
                {
                    if (_isclose)
                        LoadManager.GetInstance().CloseLoadingWindow();

                    try
                    {
                        if (_rescallback != null) _rescallback();
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                });
            }
        }

        if (progress != null)
        {
            progress.value = v;
        }

        LanStrInfo strinfo = LanguageManager.GetLan(2001);
        GetText("txt_loading").font = strinfo.the_font;
        // p0 prints a whole percentage, e.g. progress 0.75 shows as 75 percent.
        SetText("txt_loading", strinfo.str + " " + v.ToString("p0"));
        SetText("txt_version", "Version:" + SystemInfoTool.GetSysInfo(SystemInfoTool.SystemInfoNames.version));
    }

    int p;
    int reslen;
    List<string> lsres;
    private void doloading(string res)
    {
        GameObjectManager.CreateGameObjectByPoolAsync(res, (a) =>
        {
            a.SetActive(false);
            gols.Add(a);
            p++;
            LoadState load = new LoadState();
            // With four resources, progress goes 0.25, 0.5, 0.75, 1; the next load starts only
            // after the previous one finishes, in list order.
            load.progress = (float)p / reslen;
            if (load.progress >= 1)
            {
                load.isDone = true;
            }
            else
            {
                doloading(lsres[p]);
            }
            Progressing(load);
        });
    }
    internal void SetResLoad(List<string> res, LoadManager.Resfun rescallback, float delaytime, string dec = "Loading", bool isclose = true)
    {
        _rescallback = rescallback;
        time = delaytime;
        _dec = dec;
        _isclose = isclose;

        p = 0;
        lsres = res;
        reslen = res != null ? res.Count : 0;
        gols = new List<GameObject>();

        // An empty or null list skips loading and reports done at once.
        if (lsres != null && reslen > 0)
            doloading(res[p]);
        else
            Progressing(new LoadState { progress = 1, isDone = true });
    }
}
