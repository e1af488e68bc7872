/*
 * Downloads player data collections from GameSparks and saves each one as a JSON file under
 * persistentDataPath/SaveData. A click disables the button and sends one LogEventRequest for each
 * listed collection. Each response re-enables the button and passes the "data" object to SaveGame,
 * which writes collectionName.json. Start creates the folder before any write can happen.
 */
using System.IO;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

public class BackupDataButton : MonoBehaviour
{
    private Button btn;
    /// <summary>
    /// SaveGame overwrites fileName on each save, so FullFileName points at the last collection
    /// written.
    /// </summary>
    public string fileName = "DBBackup.json";

    public string FullFileName
    {
        get
        {
            return Application.persistentDataPath + "/SaveData/" + fileName;
        }

    }

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        if (!Directory.Exists(Application.persistentDataPath + "/SaveData/"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/SaveData/");
        }

    }

    void Clicked()
    {
        // The first response to arrive re-enables the button, whether or not the other requests
        // have finished.
        btn.interactable = false;
        GetDataForCollection("AchievementCollection");
        GetDataForCollection("CharacterData");
        GetDataForCollection("IncrementalLevelCollection");
        GetDataForCollection("LevelReachedCollection");
        GetDataForCollection("MasterItemCollection");
        GetDataForCollection("OptionsCollection");
        GetDataForCollection("PlayerAdsWatched");
        GetDataForCollection("PlayerCatchUpTime");
        GetDataForCollection("PlayerCurrentZone");
        GetDataForCollection("PlayerGifts");
        GetDataForCollection("PlayerPurchasesCollection");
        GetDataForCollection("PlayerServerTimers");
        GetDataForCollection("Quests");
        GetDataForCollection("ServerMessages");
        GetDataForCollection("Tasks");
    }

    public void GetDataForCollection(string collectionName)
    {
        LogEventRequest req = new LogEventRequest();
        // The server event key and the CollectionName attribute select which collection is
        // returned.
        req.SetEventKey("DownloadPlayerBackup");
        req.SetEventAttribute("CollectionName", collectionName);
        req.Send(response =>
        {
            btn.interactable = true;
            if (!response.HasErrors)
            {
               SaveGame(collectionName, response.ScriptData.GetGSData("data"));
                
            }
            else
            {
                Debug.LogError(response);
            }
            return;
        });
    }

    public void SaveGame(string collectionName, GSData data)
    {
        if (data != null)
        {
            fileName = collectionName + ".json";
            // StreamWriter replaces any existing file of that name, and the using block flushes
            // and closes it.
            using (StreamWriter writer = new StreamWriter(FullFileName))
            {
                writer.Write(data.JSON);
            }
        }
        else
        {
            Debug.LogError("Null Data : " + collectionName);
        }
    }

}
