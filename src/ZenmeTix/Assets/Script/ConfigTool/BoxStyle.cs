using UnityEngine;

/// <summary>
/// 奖励类型： 金币 道具 皮肤 直升机
/// </summary>
public enum ChestRewardType
{
    Default,

    Coin,
    Gadgets,
    Skin,
    Helicopter,
}

public enum ChestType
{
    /// <summary>
    /// None stays 0; boxes use explicit ids from 10001, so renumbering changes stored values.
    /// </summary>
    None,
    SecretBox = 10001,//密宝
    BlueBox = 10002,//铜宝箱
    GoldenBox = 10003,//金宝箱
    DailyBox = 10004//每日任务宝箱
}
