using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using UnityEngine;
using UnityEngine.UI;

#if UNITY_IOS || UNITY_IPHONE
using UnityEngine.SocialPlatforms.GameCenter;
#endif


public class SaveManager : MonoBehaviour
{
    public Dropdown SelectedSaveDropDown;

    public string FullFileName
    {
        get { return Application.persistentDataPath + "/" + fileName; }
    }

    public AccountSaveData saveData = new AccountSaveData();
    public string fileName = "playerInfo.dat";
    public int currentPartyIndex = -1;
    public float saveInterval = 10;
    public float SaveTimer = 0.0f;

    void Update()
    {
        if(ApplicationManager.instance.gameManager!=null)
        {
            SaveTimer += Time.deltaTime;
            if (SaveTimer>saveInterval)
            {
                SaveTimer = 0.0f;
                SaveGame();
            }

        }
    }
    public void Start()
    {
        saveData = ReadSaveFile();
    }


    public void SaveGame()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(FullFileName);

        bf.Serialize(file, saveData);

        file.Close();

    }

    public AccountSaveData ReadSaveFile()
    {
        saveData = new AccountSaveData();

        if (File.Exists(FullFileName))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(FullFileName, FileMode.Open);

            if (file.Length > 0)
            {
                try
                {
                    saveData = (AccountSaveData)bf.Deserialize(file);
                }
                catch (Exception)
                {
                    saveData = new AccountSaveData();
                    Debug.LogError("Error reading save data.");
                    // The unreadable file is kept aside, since the next save writes over it.
                    file.Close();
                    File.Copy(FullFileName, FullFileName + ".bak", true);
                }

            }
            file.Close();
        }
        return saveData;
    }

    public void ClearSaveData()
    {
        saveData = new AccountSaveData();

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(FullFileName);

        bf.Serialize(file, saveData);

        file.Close();
    }


}
