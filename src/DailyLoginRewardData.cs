/*
 * A reward asset that can be copied from a template; granting it adds its gift and then reports
 * the claim to the server.
 */
using UnityEngine;

[CreateAssetMenu]
public class DailyLoginRewardData : ScriptableObject
{
    public Sprite icon;
    public GiftType giftType;
    public int amount;

    public void init(DailyLoginRewardData baseData)
    {
        icon = baseData.icon;
        giftType = baseData.giftType;
        amount = baseData.amount;
    }

    public void GrantGift()
    {
        // The gift is added before the server script is called.
        ApplicationManager.instance.gameManager.giftManager.AddGift(giftType, amount);
        ApplicationManager.instance.serverManager.RunServerScript("ClaimedDailyLoginReward", ApplicationManager.instance.serverManager.StandardCallback);
    }
}
