using UnityEngine;

/// <summary>
/// Values start at 1, so a default (zero) value matches no named member.
/// </summary>
public enum GadgetPanelType
{
    /// <summary>
    /// 游戏界面
    /// </summary>
    Game = 1,
    /// <summary>
    /// 主界面
    /// </summary>
    Main,
    /// <summary>
    /// 97关解锁界面
    /// </summary>
    LimitLevel,
}
