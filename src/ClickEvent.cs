/// <summary>
/// 点击和飞行事件
/// </summary>
public enum ClickEvent
{
    ON_CLICK,
    ON_FLY,
    ON_FLY_END,
}
