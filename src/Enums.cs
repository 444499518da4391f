/// <summary>
/// Holds only nested enum types, referenced as Enums.Game, Enums.PlayerProperty and Enums.AD.
/// </summary>
public class Enums {
    /// <summary>
    /// Members take implicit values by position from 0, so inserting or reordering one shifts every
    /// later value; add new members at the end if values are stored or sent as numbers.
    /// </summary>
    public enum Game {
        /// <summary>
        /// 切换大关
        /// </summary>
        ChangeBigLevel,
        /// <summary>
        /// 赢
        /// </summary>
        Win,
        /// <summary>
        /// 输
        /// </summary>
        Lost,
        /// <summary>
        /// 输了复活
        /// </summary>
        Relife,
        /// <summary>
        /// 重新开始
        /// </summary>
        Restart,
        /// <summary>
        /// 下一个
        /// </summary>
        NextLevel,
        /// <summary>
        /// 激励复活
        /// </summary>
        ADRelife,
        /// <summary>
        /// 最高分
        /// </summary>
        MaxScore,
        /// <summary>
        /// 更新分数
        /// </summary>
        Update_Score,
        /// <summary>
        /// 重置分数
        /// </summary>
        ResetScore,
        /// <summary>
        /// 发炮
        /// </summary>
        Fire,
        /// <summary>
        /// 切换小关(区分不同大关)
        /// </summary>
        ChangeSmallLevel,
        /// <summary>
        /// 切换小关(用于播放各个大关最后一个小关解锁礼物图标)
        /// </summary>
        ChangeSmallLevel_max,
        /// <summary>
        /// 酷动画
        /// </summary>
        EFX_COOL,
        /// <summary>
        /// 赢动画
        /// </summary>
        EFX_WON,
        /// <summary>
        /// 世界级动画
        /// </summary>
        EFX_AMA,
        /// <summary>
        /// 触摸开始
        /// </summary>
        TOUCH_START,
        /// <summary>
        /// 触摸抬起
        /// </summary>
        TOUCH_END,
        /// <summary>
        /// 开火动画
        /// </summary>
        OPEN_EFX_GUN,
        /// <summary>
        /// 失败
        /// </summary>
        levelLos,
        /// <summary>
        /// 胜利
        /// </summary>
        levelWin,
        /// <summary>
        /// 复活
        /// </summary>
        Relifed,
        /// <summary>
        /// 开始游戏（剧情走完）
        /// </summary>
        BeginGame,
        /// <summary>
        /// 显示游戏界面广告按钮
        /// </summary>
        ShowGameADBtn,
        /// <summary>
        /// 开始游戏（剧情流程）
        /// </summary>
        StartGame,
    }
    /// <summary>
    /// ChangeGold is 0 and so is the default value of this enum.
    /// </summary>
    public enum PlayerProperty {
        /// <summary>
        /// 修改金钱
        /// </summary>
        ChangeGold,
        /// <summary>
        /// 修改皮肤
        /// </summary>
        ChangeSkin,
    }
    /// <summary>
    /// No is the first member, so it is 0 and is what an unassigned AD field or default(AD) holds.
    /// V_Relife and Relife are separate members that differ only in the V_ prefix.
    /// </summary>
    public enum AD {
        /// <summary>
        /// 不播放广告
        /// </summary>
        No,
        /// <summary>
        /// 视频激励奶茶复活
        /// </summary>
        V_Relife,
        /// <summary>
        /// 视频激励金钱获取
        /// </summary>
        V_SkinAddGold,
        /// <summary>
        /// 视频激励试用皮肤获取
        /// </summary>
        V_FreeTry,
        /// <summary>
        /// 插屏奶茶复活
        /// </summary>
        Relife,
        /// <summary>
        /// 播放插屏换皮肤
        /// </summary>
        SkinAD,
        /// <summary>
        /// 视频奖励双倍金钱
        /// </summary>
        V_DB_Gold,
    }
}
