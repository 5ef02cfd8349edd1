/*
 * Tests chest rewards. The lucky draw must never pick a zero-weight reward, and its picks must
 * roughly follow the weights. A raw "id_amount" string must parse into a reward, or give null
 * without the separator.
 */
using System.Collections.Generic;
using Xunit;

public class ChestConfigTests
{
    /// <summary>
    /// Each weight becomes one reward named "r" plus its index, with amount equal to the index. For
    /// example, Chest(0, 3, 0) gives r0, r1 and r2 with weights 0, 3 and 0.
    /// </summary>
    static ChestConfigItem Chest(params int[] weights)
    {
        var item = new ChestConfigItem { m_id = "chest", m_items = new List<ChestRewardConfig>() };
        for (int i = 0; i < weights.Length; i++)
            item.m_items.Add(new ChestRewardConfig { m_id = "r" + i, m_amount = i, weight = weights[i] });
        return item;
    }

    [Fact]
    public void LuckyDrawNeverPicksARewardOfWeightZero()
    {
        var draws = Chest(0, 3, 0).LuckyDraw(50);
        Assert.Equal(50, draws.Count);
        Assert.All(draws, r => Assert.Equal("r1", r.m_id));
    }

    [Fact]
    public void LuckyDrawFollowsTheWeights()
    {
        var draws = Chest(1, 9).LuckyDraw(2000);
        int heavy = draws.FindAll(r => r.m_id == "r1").Count;
        // With weights 1 and 9, about 9/10 of 2000 draws, near 1800, should be r1. The wide range
        // lets random runs pass.
        Assert.InRange(heavy, 1600, 1990);
    }

    [Fact]
    public void RewardParsedFromRawKeepsIdAndAmountAndRejectsBadFormat()
    {
        var reward = ChestRewardConfig.CreateFromRaw("900001_3");
        Assert.Equal("900001", reward.m_id);
        Assert.Equal(3, reward.m_amount);
        // With no underscore there is no amount to read, so the result is null.
        Assert.Null(ChestRewardConfig.CreateFromRaw("900001"));
    }
}
