/// <summary>
/// 玩家动画状态
/// </summary>
public enum animator_name
{
    standby,
    action,
    failure,
    fly_away,
}
