// Replacement for the Unity framework's UIBase and its input events, written from its callers: elements found
// by name anywhere in the view (root included), items made from their views, click and long-press listeners.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public delegate void InputEventHandle<T>(T inputEvent);

public enum InputUIEventType
{
    Click,
    PressDown,
    PressUp,
}

public class InputUIOnClickEvent
{
    public string m_pram;
}

public class InputUILongPressEvent
{
    public InputUIEventType m_LongPressType;
}

public class UIBase : MonoBehaviour
{
    private class Listener
    {
        public GameObject element;
        public InputEventHandle<InputUIOnClickEvent> onClick;
        public InputEventHandle<InputUILongPressEvent> onLongPress;
        public string pram;
    }

    private readonly List<Listener> m_listeners = new List<Listener>();
    private readonly List<UIBase> m_items = new List<UIBase>();

    public RectTransform RectTransform
    {
        get { return GetComponent<RectTransform>(); }
    }

    /// <summary>
    /// The element of that name nearest to the root, the root included; null when there is none.
    /// </summary>
    public GameObject GetGameObject(string name)
    {
        foreach (Transform element in Elements(transform))
        {
            if (element.name == name)
            {
                return element.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// The root and all below it, nearest first.
    /// </summary>
    internal static IEnumerable<Transform> Elements(Transform root)
    {
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(root);
        while (queue.Count > 0)
        {
            Transform current = queue.Dequeue();
            yield return current;
            for (int i = 0; i < current.childCount; i++)
            {
                queue.Enqueue(current.GetChild(i));
            }
        }
    }

    public Text GetText(string name)
    {
        return GetGameObject(name).GetComponent<Text>();
    }

    public Image GetImage(string name)
    {
        return GetGameObject(name).GetComponent<Image>();
    }

    public Slider GetSlider(string name)
    {
        return GetGameObject(name).GetComponent<Slider>();
    }

    public Button GetButton(string name)
    {
        return GetGameObject(name).GetComponent<Button>();
    }

    public InputField GetInputField(string name)
    {
        return GetGameObject(name).GetComponent<InputField>();
    }

    public void SetText(string name, string content)
    {
        GetText(name).text = content;
    }

    public void SetActive(string name, bool isShow)
    {
        GetGameObject(name).SetActive(isShow);
    }

    public void AddOnClickListener(string name, InputEventHandle<InputUIOnClickEvent> callback, string parm = null)
    {
        m_listeners.Add(new Listener { element = GetGameObject(name), onClick = callback, pram = parm });
    }

    public void AddLongPressListener(string name, InputEventHandle<InputUILongPressEvent> callback)
    {
        m_listeners.Add(new Listener { element = GetGameObject(name), onLongPress = callback });
    }

    public void RemoveAllListener()
    {
        m_listeners.Clear();
    }

    /// <summary>
    /// Makes an item from its view under the element prantName and returns the item's UIBase.
    /// </summary>
    public UIBase CreateItem(string itemName, string prantName)
    {
        GameObject go = GameObjectManager.CreateGameObjectByPool(itemName, GetGameObject(prantName));
        UIBase item = go.GetComponent<UIBase>();
        m_items.Add(item);
        return item;
    }

    public void CleanItem()
    {
        foreach (UIBase item in m_items)
        {
            GameObjectManager.DestroyGameObjectByPool(item.gameObject);
        }
        m_items.Clear();
    }

    /// <summary>
    /// Calls this UIBase's listeners on that element; true when there was one. A listener's exception is logged
    /// and input goes on, as in Unity.
    /// </summary>
    internal bool Handle(GameObject element, InputUIEventType type)
    {
        bool handled = false;
        foreach (Listener listener in m_listeners.ToArray())
        {
            if (listener.element != element)
            {
                continue;
            }
            try
            {
                if (type == InputUIEventType.Click && listener.onClick != null)
                {
                    handled = true;
                    listener.onClick(new InputUIOnClickEvent { m_pram = listener.pram });
                }
                else if (type != InputUIEventType.Click && listener.onLongPress != null)
                {
                    handled = true;
                    listener.onLongPress(new InputUILongPressEvent { m_LongPressType = type });
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
        return handled;
    }
}
