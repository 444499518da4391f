/*
 * Shared loading-screen helper. ShowLoading reuses or opens the LoadingWindow and hands it the
 * resource names, completion callback, duration, label and close flag. UnLoadRes clears the object
 * pools for a list of names.
 */
using System.Collections.Generic;
using System.Linq;

public class LoadManager
{
    public delegate void Resfun();

    public void ShowLoading(System.Collections.Generic.List<string> res = null, Resfun rescallback = null,float time=0,float progress=-1,string dec="Loading",bool isclose=true)
    {
        LoadingWindow lwin = UIManager.GetUI<LoadingWindow>();
        if (lwin != null)
        {
            UIManager.ShowUI(lwin);
        }
        if (lwin == null)
        {
            lwin = UIManager.OpenUIWindow<LoadingWindow>();
        }
        if (lwin != null)
        {
            lwin.SetResLoad(res, rescallback,time,dec,isclose);
        }
    }

    public void CloseLoadingWindow()
    {
        LoadingWindow lwin = UIManager.GetUI<LoadingWindow>();
        if (lwin != null)
        {
            UIManager.CloseUIWindow<LoadingWindow>();
        }
    }

    public void UnLoadRes(List<string> res)
    {
        // Duplicates are removed first so each pool is cleaned once; the caller's list is left
        // unchanged.
        res=res.Distinct().ToList<string>();
        int ncount=res.Count;
        for(int i=0;i<ncount;i++)
        {
            GameObjectManager.CleanPoolByName(res[i]);
        }
    }

    public static LoadManager GetInstance()
    {
        return _inst;
    }
    private static readonly LoadManager _inst=new LoadManager();

}
