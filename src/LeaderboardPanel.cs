/*
 * Asks the server manager for the leaderboard each time the panel is enabled. The callback writes
 * one ranked line per entry into a single text field.
 */
using UnityEngine;
using GameSparks.Api.Responses;
using TMPro;
using GameSparks.Core;

public class LeaderboardPanel : MonoBehaviour
{
    public TextMeshProUGUI text;

    void Start()
    {
        
    }

    private void OnEnable()
    {
        GetLeaderboard();
    }

    void GetLeaderboard()
    {
        Debug.Log("GetLeaderboard");
        ApplicationManager.instance.serverManager.GetLeaderboard(OnGotLeaderboard);
    }

    void OnGotLeaderboard(LeaderboardDataResponse response)
    {
        var leaderboardText = string.Empty;

        foreach (LeaderboardDataResponse._LeaderboardData entry in response.Data)
        {
            // Each line holds the rank, the user name, the localized word for level and the
            // entry's MAX-level value. The two CRLF pairs leave a blank line between entries.
            string entryText = string.Format("{0}. {1} - {2} {3}\r\n\r\n",entry.Rank,entry.UserName,UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("level")),entry.JSONData["MAX-level"].ToString());
            leaderboardText += entryText;
        }
        text.text = leaderboardText;
    }
}
