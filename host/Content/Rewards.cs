// The rewards' content: the gift templates (icon and name per gift type), the daily login rewards (one per day of a
// streak, in order) and what watching an ad gives.
using System.Collections.Generic;
using UnityEngine;

public static partial class GameContent
{
    // One gift template per gift type: its name is the type's key.
    public static List<GiftData> Gifts()
    {
        var list = new List<GiftData>();
        foreach (GiftType t in System.Enum.GetValues(typeof(GiftType)))
        {
            var gift = Asset<GiftData>(t.ToString());
            gift.type = t;
            gift.icon = new Sprite();
            gift.giftNameWords = new List<string> { t.ToString().ToLower() };
            gift.giftNameFormat = "{0}";
            list.Add(gift);
        }
        return list;
    }

    // A week of daily rewards; the streak starts over after the last.
    public static List<DailyLoginRewardData> DailyRewards()
    {
        var list = new List<DailyLoginRewardData>();
        foreach (var (type, amount) in new[] { (GiftType.Gold, 100), (GiftType.T2Equipment, 1), (GiftType.Food, 100), (GiftType.Wood, 100),
            (GiftType.Ore, 100), (GiftType.Gold, 300), (GiftType.T3Equipment, 1) })
        {
            var reward = Asset<DailyLoginRewardData>("Day" + (list.Count + 1));
            reward.icon = new Sprite();
            reward.giftType = type;
            reward.amount = amount;
            list.Add(reward);
        }
        return list;
    }

    // The ad offered with the idle reward doubles it.
    public static AdRewardData IdleAdReward()
    {
        var data = Asset<AdRewardData>("IdleAdReward");
        data.type = AdReward.IdleReward;
        data.descriptionFormat = "{0}";
        data.descriptionWords.Add("ad_double_reward");
        return data;
    }
}
