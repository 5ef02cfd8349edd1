/// <summary>
/// Five reward kinds, implicitly numbered 0 (Pick_Common) through 4 (Pick_ItemHighValue) in
/// declaration order.
/// </summary>
public enum RewardType
{
    Pick_Common,
    Pick_VIP,
    Pick_ItemLowValue,
    Pick_ItemMediumValue,
    Pick_ItemHighValue,
}
