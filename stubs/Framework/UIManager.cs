// Replacement for the Unity framework's UIManager and UIWindowBase, written from their callers: windows built
// from their views under UIManager/GameUI, open and close, and the one input entry (the host and the tests use
// it): a tap or press reaches only an active element of an open window, not while its NAME_mask overlay is active.
using System.Collections.Generic;
using UnityEngine;

public class UIWindowBase : UIBase
{
    public virtual void OnOpen()
    {
    }

    public virtual void OnClose()
    {
    }

    public virtual void OnRefresh()
    {
    }
}

public static class UIManager
{
    private static readonly List<UIWindowBase> s_open = new List<UIWindowBase>();
    private static GameObject s_gameUI;

    /// <summary>
    /// The open windows, the first opened first.
    /// </summary>
    public static IList<UIWindowBase> OpenWindows
    {
        get { return s_open.AsReadOnly(); }
    }

    /// <summary>
    /// Opens the window from its view; one already open is opened anew.
    /// </summary>
    public static UIWindowBase OpenUIWindow(string windowName)
    {
        UIWindowBase open = s_open.Find(w => w.GetType().Name == windowName);
        if (open != null)
        {
            CloseUIWindow(open);
        }
        if (s_gameUI == null)
        {
            s_gameUI = new GameObject("GameUI");
            s_gameUI.transform.SetParent(new GameObject("UIManager").transform);
        }
        GameObject go = GameObjectManager.CreateGameObjectByPool(windowName, s_gameUI);
        UIWindowBase window = go.GetComponent<UIWindowBase>();
        s_open.Add(window);
        window.OnOpen();
        return window;
    }

    public static T OpenUIWindow<T>() where T : UIWindowBase
    {
        return (T)OpenUIWindow(typeof(T).Name);
    }

    public static void CloseUIWindow<T>() where T : UIWindowBase
    {
        T window = GetUI<T>();
        if (window != null)
        {
            CloseUIWindow(window);
        }
    }

    /// <summary>
    /// The open window of that type, or null.
    /// </summary>
    public static T GetUI<T>() where T : UIWindowBase
    {
        return (T)s_open.Find(w => w is T);
    }

    public static void ShowUI(UIWindowBase window)
    {
        window.gameObject.SetActive(true);
    }

    /// <summary>
    /// The index-th (from 1) active element of that name that a player could touch, the last opened window first.
    /// </summary>
    public static GameObject FindInput(string name, int index = 1)
    {
        for (int i = s_open.Count - 1; i >= 0; i--)
        {
            UIWindowBase window = s_open[i];
            GameObject mask = window.GetGameObject(name + "_mask");
            if (mask != null && mask.activeInHierarchy)
            {
                continue;
            }
            foreach (Transform element in UIBase.Elements(window.transform))
            {
                if (element.name == name && element.gameObject.activeInHierarchy && --index == 0)
                {
                    return element.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Taps (Click) or puts down or lifts a finger (PressDown, PressUp) on an element; true when a listener got it.
    /// </summary>
    public static bool Touch(InputUIEventType type, string name, int index = 1)
    {
        GameObject element = FindInput(name, index);
        bool handled = false;
        for (Transform t = element == null ? null : element.transform; t != null; t = t.parent)
        {
            UIBase owner = t.GetComponent<UIBase>();
            if (owner != null)
            {
                handled |= owner.Handle(element, type);
            }
        }
        return handled;
    }

    private static void CloseUIWindow(UIWindowBase window)
    {
        window.OnClose();
        window.RemoveAllListener();
        s_open.Remove(window);
        GameObjectManager.DestroyGameObjectByPool(window.gameObject);
    }
}
