/*
 * Shows one daily login reward and grants it at most once per panel instance. The button starts
 * disabled when data is set, SetInteractable enables it, and a click calls GrantGift and disables
 * the button again.
 */
using UnityEngine;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using TMPro;

public class DailyLoginRewardPanel : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI text;
    public TextMeshProUGUI amountText;
    public Button btn;
    public DailyLoginRewardData data;
    public ButtonClicker buttonClicker;

    bool grantedGift;

    public void Start()
    {
        btn.onClick.AddListener(Clicked);
        grantedGift = false;
    }

    public void SetDailyLoginRewardData(DailyLoginRewardData _data)
    {
        data = _data;
        btn.interactable = false;
        icon.sprite = data.icon;
        amountText.text = data.amount.ToString();
    }

    public void SetInteractable()
    {
        btn.interactable = true;
    }

    void Clicked()
    {
        Debug.Log("Clicked 1");
        // grantedGift stops a second grant even if the button is enabled again, for example by a
        // later SetInteractable call.
        if (!grantedGift)
        {
            Debug.Log("Clicked 2");
            data.GrantGift();
            btn.interactable = false;
            grantedGift = true;
        }
    }
}
