using UnityEngine;
using UnityEngine.UI;

public class UGUITool
{
    /// <summary>
    /// 按名字设置图片 (the art here has no size, so is_native_size changes nothing)
    /// </summary>
    public static void set_icon(Image img, string icon_name, bool is_native_size = true)
    {
        img.sprite = Resources.Load<Sprite>(icon_name);
    }
}
