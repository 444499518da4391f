using UnityEngine;

/// <summary>
/// 一条多语言文字和它的字体
/// </summary>
public class LanStrInfo
{
    public string str;
    public Font the_font;
}
