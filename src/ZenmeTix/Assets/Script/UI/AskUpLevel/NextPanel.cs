using UnityEngine;

/// <summary>
/// Next按钮的类型
/// </summary>
public enum NextPanelType
{
    /// <summary>
    /// 每日任务
    /// </summary>
    Daily = 1,
    /// <summary>
    /// 订阅
    /// </summary>
    Dingyueka,
    /// <summary>
    /// 并没有充值
    /// </summary>
    Other,
    /// <summary>
    /// 解锁界面
    /// </summary>
    LimitLevel,
}
