/*
 * Gift definition asset; init copies every field from a template except giftId.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class GiftData : ScriptableObject
{
    public string giftId;

    public GiftType type;
    public int amount;

    public Sprite icon;
    public List<string> giftNameWords;
    public string giftNameFormat;



    public void init(GiftData baseData)
    {
        type = baseData.type;
        amount = baseData.amount;
        icon = baseData.icon;
        // The words list is shared with the template rather than copied, so changes made through
        // either one appear in both.
        giftNameWords = baseData.giftNameWords;
        giftNameFormat = baseData.giftNameFormat;
    }
}
