/*
 * Pairs the language_config text for an id with the one font loaded by FontInit; until FontInit
 * runs, every entry carries a null font.
 */
using UnityEngine;

/// <summary>
/// 多语言 文字读 language_config 表
/// </summary>
public class LanguageManager
{
    private static Font the_font;

    public static void FontInit()
    {
        the_font = Resources.Load<Font>("Fonts/GameFont");
    }

    public static LanStrInfo GetLan(int id)
    {
        LanStrInfo info = new LanStrInfo();
        info.str = DataManager.GetData("language_config").GetLineFromKey(id.ToString()).GetString("text");
        info.the_font = the_font;
        return info;
    }
}
