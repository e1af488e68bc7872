/*
 * Connects the game to its GameSparks backend: it logs the player in, loads the whole save from
 * one startup event and spreads that reply over the game's managers, and sends each later change
 * back as a named server event. Almost every request follows one pattern: set an event key and
 * attributes, send, then pass a successful reply to a parser or caller callback, and only log a
 * failure. Characters load in two steps: they are parsed and counted from the startup reply, then
 * built by Update once the counts match. Update also times periodic full saves and batched
 * currency flushes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using ElvaRia.Api.Requests;
using ElvaRia.Api.Responses;

using System.Collections.Generic;


/// <summary>
/// Runs as a MonoBehaviour so that Start can register the availability handler and Update can run
/// the save timers and the character-load check every frame. Most response handlers dereference
/// ApplicationManager.instance.gameManager and its managers without a null check, so they assume
/// that manager already exists when a reply arrives.
/// </summary>
public class ServerManager : MonoBehaviour
{

    /// <summary>
    /// When true, the parsers for characters, server timers and gifts cast ScriptData.BaseData
    /// entries straight to client-side list types instead of reading GSData lists. The stored
    /// objects must then already have those exact runtime types, or the casts throw.
    /// </summary>
    public bool isOffline;
    /// <summary>
    /// Set true or false only by GsServiceHandler, from the GameSparks availability event.
    /// </summary>
    public bool isConnected;

    /// <summary>
    /// Reverse of ServerResourceCodes. It turns the currency codes in server replies back into
    /// ResourceType keys, and a code missing from this map throws KeyNotFoundException in the
    /// currency parsers.
    /// </summary>
    private Dictionary<string, ResourceType> ServerResourceCodeToType = new Dictionary<string, ResourceType>();
    /// <summary>
    /// Holds the code sent with every AddCurrency and SubtractCurrency request. It is filled in
    /// Start, so any currency request made before Start fails this lookup.
    /// </summary>
    private Dictionary<ResourceType, string> ServerResourceCodes = new Dictionary<ResourceType, string>();
    /// <summary>
    /// Set from AccountName in the options reply, or after SaveAccountName succeeds.
    /// </summary>
    public string currentLoggedInAccountName = string.Empty;
    /// <summary>
    /// Filled from the authentication reply in OnLoginSuccess.
    /// </summary>
    public string currentLoggedInUserId = string.Empty;

    //PRODUCTION TITLE
    public string TitleId = "YOUR_TITLE_ID";

    /// <summary>
    /// Seconds since the last full SaveGame, scaled down by catch-up speed while catch-up is
    /// active. Update compares it with SaveGameRate.
    /// </summary>
    private float saveGameTimer;

    /// <summary>
    /// Pending gains per resource type. DoSendResources flushes them as AddCurrency requests and
    /// then zeroes them.
    /// </summary>
    private Dictionary<ResourceType, int> UnsentCurrency = new Dictionary<ResourceType, int>();
    /// <summary>
    /// Pending spends per resource type. DoSendResources flushes them as SubtractCurrency requests
    /// and then zeroes them.
    /// </summary>
    private Dictionary<ResourceType, int> UnspentCurrency = new Dictionary<ResourceType, int>();
    /// <summary>
    /// Seconds since the last currency flush, scaled the same way as saveGameTimer.
    /// </summary>
    private float saveCurrencyTimer;

    /// <summary>
    /// Seconds between currency flushes. Update fires only when the timer is strictly greater, so
    /// with 5 the flush comes on the first frame after 5 seconds have passed.
    /// </summary>
    public float SaveCurrencyRate = 5;
    /// <summary>
    /// Seconds between full saves. This timer only triggers a save once loadedCharacters is true.
    /// </summary>
    public float SaveGameRate = 60;

    /// <summary>
    /// Character save records gathered from the startup reply and held until LoadCharacters turns
    /// them into party members. Reset clears it.
    /// </summary>
    private List<CharacterSaveData> DownloadedCharacters = new List<CharacterSaveData>();

    /// <summary>
    /// These three form the load handshake. charactersLoaded counts parsed records and
    /// totalCharacterCount is the number the server reported. loadedCharacters turns true once
    /// LoadCharacters has run or there was nothing to load, and that also enables periodic saves.
    /// </summary>
    private int charactersLoaded;
    private bool loadedCharacters;
    private int totalCharacterCount;

    /// <summary>
    /// Hidden at start and when the connection is lost; shown only after a successful login.
    /// </summary>
    public GameObject OptionsButton;

    /// <summary>
    /// Location index used to place the party after loading. OnGetCurrentZone replaces it when the
    /// startup reply carries CurrentZone; otherwise this default is used.
    /// </summary>
    private int currentZoneIndex = 22;

    /// <summary>
    /// Fills both code maps and zeroes the pending-currency buffers, then subscribes to
    /// availability and hides the options button. The buffer loop casts 0..n-1 to ResourceType, so
    /// it relies on the enum's values running contiguously from zero.
    /// </summary>
    public void Start()
    {

        // Each code added here needs the matching reverse entry below: requests send codes from
        // this map, and replies are decoded with the other one.
        ServerResourceCodes.Add(ResourceType.Gold, "GD");
        ServerResourceCodes.Add(ResourceType.Food, "FD");
        ServerResourceCodes.Add(ResourceType.Wood, "WD");
        ServerResourceCodes.Add(ResourceType.Ore, "OR");
        ServerResourceCodes.Add(ResourceType.Gem, "GM");
        ServerResourceCodes.Add(ResourceType.Crystal, "CR");

        ServerResourceCodeToType.Add("GD", ResourceType.Gold);
        ServerResourceCodeToType.Add("FD", ResourceType.Food);
        ServerResourceCodeToType.Add("WD", ResourceType.Wood);
        ServerResourceCodeToType.Add("OR", ResourceType.Ore);
        ServerResourceCodeToType.Add("GM", ResourceType.Gem);
        ServerResourceCodeToType.Add("CR", ResourceType.Crystal);

        // GetLength(0) on the array from Enum.GetValues is just the number of declared
        // ResourceType values.
        int arrayLength = System.Enum.GetValues(typeof(ResourceType)).GetLength(0);

        //Init unsent currency amounts and timer variable for each resource type
        for (int i = 0; i < arrayLength; i++)
        {
            UnsentCurrency.Add((ResourceType)i, 0);
            UnspentCurrency.Add((ResourceType)i, 0);
        }

        // From here on, GsServiceHandler receives every GameSparks availability change and keeps
        // isConnected in step.
        GS.GameSparksAvailable += GsServiceHandler;

        OptionsButton.SetActive(false);
    }


    /// <summary>
    /// Returns the character-load handshake to its start state, so the next startup reply can
    /// trigger LoadCharacters again. Timers, currency buffers and the zone index are left as they
    /// are.
    /// </summary>
    public void Reset()
    {
        charactersLoaded = 0;
        totalCharacterCount = 0;
        loadedCharacters = false;
        DownloadedCharacters.Clear();
    }

    /// <summary>
    /// Sends ResetPlayer with isPrestige set to 1. Only once the server accepts does it ask
    /// ApplicationManager to reload the game; on failure nothing local changes and the error is
    /// only logged.
    /// </summary>
    public void Prestige()
    {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("ResetPlayer");
        req.SetEventAttribute("isPrestige", 1);
        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                ApplicationManager.instance.ReLoadGame();
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Starts the full load by running the server event that returns every piece of save data in
    /// one reply, which OnGetStartupPlayerSaveData handles.
    /// </summary>
    public void ReadSaveFromServer()
    {
        RunServerScript("GetStartupPlayerSaveData", OnGetStartupPlayerSaveData);
    }

    public void GetServerMessage()
    {
        RunServerScript("GetServerMessage", OnGetServerMessage);
    }

    /// <summary>
    /// Feeds the single startup reply to each parser in turn. Several parsers read keys without
    /// null checks (HighestLevelReached, CatchUpTime, LoginStreak, NumKeys, AdsWatched and the
    /// character fields), so the reply must carry them; an exception in one parser stops the rest.
    /// Characters are only counted here, and the zone read later in this list is what Update uses
    /// when it builds the party. Purchases are fetched by their own request at the end.
    /// </summary>
    private void OnGetStartupPlayerSaveData(ServerEventResponse response)
    {
        OnGetCurrency(response);
        OnGetHighestLevelReached(response);
        OnReadIncrementorLevels(response);
        OnGetAchievements(response);
        OnReadUserCharacters(response);
        OnGetCompletedTasks(response);
        OnReadBuildingCounts(response);
        OnReadBuildingLocations(response);
        OnGetServerTimers(response);
        OnGetNumKeys(response);
        OnGetAdsWatched(response);
        OnGetPotions(response);
        OnGetCurrentZone(response);
        OnGetPlayerGifts(response);
        OnGetCatchUpTime(response);
        OnGetLoginStreak(response);
        OnGetHasRatedApp(response);
        GetPurchases();
    }

    private void OnApplicationPause(bool paused)
    {
    }

    /// <summary>
    /// Runs every frame but does nothing until a game manager exists. While catch-up is active,
    /// both timers advance by deltaTime divided by catchUpSpeed. With speed 4 and a 0.02-second
    /// frame they gain 0.005, so a 60-second save interval takes 240 real seconds.
    /// </summary>
    public void Update() {

        if(ApplicationManager.instance.gameManager == null) {
            return;
        }

        if (ApplicationManager.instance.gameManager.catchUpTimeManager.activated) {
            saveGameTimer += Time.deltaTime / ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpSpeed;
            saveCurrencyTimer += Time.deltaTime / ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpSpeed;
        } else {
            saveGameTimer += Time.deltaTime;
            saveCurrencyTimer += Time.deltaTime;
        }

        // Full saves wait for loadedCharacters, so this timer never saves before the party has
        // been built.
        if (loadedCharacters && saveGameTimer > SaveGameRate)
        {
            // The timer is set to zero rather than reduced by the interval, so any overshoot is
            // dropped and saves drift slightly later instead of catching up.
            saveGameTimer = 0;
            SaveGame();
        }

        if (saveCurrencyTimer > SaveCurrencyRate)
        {
            // Currency flushes do not wait for character loading; they run on their own timer from
            // the first frame the game manager exists.
            DoSendResources();
            saveCurrencyTimer = 0;
        }

        // Fires once: on the first frame where the reported count is positive and every record has
        // been parsed. For example, 3 reported and 3 parsed builds the party. With 0 reported it
        // never enters, because OnReadUserCharacters has already set loadedCharacters. Setting the
        // flag first stops later frames from building the party twice.
        if (totalCharacterCount > 0 && charactersLoaded == totalCharacterCount && !loadedCharacters)
        {
            loadedCharacters = true;
            LoadCharacters();

            // LocationLevelFromLocationIndex turns the saved zone into its level. The location
            // reset then receives that level minus one together with the zone. Route reset and the
            // idle-time display only happen after the party exists.
            int levelIndex = ApplicationManager.instance.gameManager.locationManager.LocationLevelFromLocationIndex(currentZoneIndex);
            ApplicationManager.instance.gameManager.locationManager.Reset(levelIndex - 1, currentZoneIndex);
            ApplicationManager.instance.gameManager.routeManager.Reset(-1);
            ApplicationManager.instance.gameManager.idleRewardManager.ShowIdleTime();
        }

    }

    /// <summary>
    /// When availability is lost, it quits if no ApplicationManager exists, shows an in-game error
    /// if the game UI is present, and otherwise returns to the menu. The options button is hidden
    /// in both cases that do not quit. Regaining availability only sets isConnected; it does not
    /// log in again here.
    /// </summary>
    private void GsServiceHandler(bool available)
    {

        if (!available)
        {
            isConnected = false;

            if (ApplicationManager.instance == null) {
                Application.Quit();
            } else if (ApplicationManager.instance.gameManager != null && ApplicationManager.instance.gameManager.uiManager != null) {
                ApplicationManager.instance.gameManager.uiManager.ShowError("Server Connection Lost!");
                OptionsButton.SetActive(false);
            } else {
                ApplicationManager.instance.LoadMenu();
                OptionsButton.SetActive(false);
            }

        }
        else
        {
            isConnected = true;
        }

    }

    /// <summary>
    /// Logs the server's own message when the error JSON has a message key, and a generic text
    /// otherwise. It never throws or retries, so callers that only log leave local state unchanged
    /// after a failed request.
    /// </summary>
    private void LogError(ServerEventResponse response)
    {

        if (response.Errors.JSON.ContainsKey("message"))
        {
            Debug.LogError(response.Errors.JSON["message"]);
        }
        else
        {
            Debug.LogError("Server Error");
        }

    }

    /// <summary>
    /// Uses the same ResetPlayer event as Prestige, but with isPrestige 0. After success it reloads
    /// the active scene directly instead of going through ApplicationManager.
    /// </summary>
    public void ClearAllSaveData()
    {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("ResetPlayer");
        req.SetEventAttribute("isPrestige", 0);
        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                // LoadSceneMode.Single unloads the current scenes before loading this one again.
                SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
            }
            else
            {
                LogError(response);
            }
        });

    }

    //NEVER USE THIS - ONLY USED IN PRE-RELEASE FOR TESTING PURPOSES
    public void ClearedAllDataCallback(ServerEventResponse response) {
        if (response != null && !response.HasErrors) {

        }
    }

    /// <summary>
    /// Shared send-and-dispatch helper for events without attributes. The callback runs only on
    /// success. On error it is never called, so code waiting on it gets no signal.
    /// </summary>
    public void RunServerScript(string key, System.Action<ServerEventResponse> callback) {

        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey(key);
        req.Send((response) => {
            if (!response.HasErrors) {
                callback(response);
            } else {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Uses LogEventRequest rather than ServerEventRequest, so the reply is a LogEventResponse and
    /// goes to OnGetPurchases. Errors log a fixed message without the server text.
    /// </summary>
    public void GetPurchases() {

        LogEventRequest req = new LogEventRequest();
        req.SetEventKey("GetPurchases");
        req.Send((response) => {
            if (!response.HasErrors) {
                OnGetPurchases(response);
            } else {
                Debug.LogError("Error getting purchases");
            }
        });
    }

    /// <summary>
    /// Empty success callback that SaveGame passes for each character save.
    /// </summary>
    public void StandardCallback(ServerEventResponse response)
    {
    }

    //run 1st when app is started
    public void AuthenticateDevice(string displayName)
    { 

        // Device login needs no credentials. LoginRequestReturned fires before the error check, so
        // listeners hear about every reply. Success marks the app authenticated and continues in
        // OnLoginSuccess; failure raises LoginFailure.
        DeviceAuthenticationRequest req = new DeviceAuthenticationRequest();
        req.Send((response) =>
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginRequestReturned);
            if (!response.HasErrors)
            {
                ApplicationManager.instance.isAuthenticated = true;
                OnLoginSuccess(response);
            }
            else
            {

                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginFailure);
            }
        });

    }

    public void AuthenticateFacebook(string accessToken)
    {

        // Same flow as device login, with the Facebook access token set on the request.
        FacebookConnectRequest req = new FacebookConnectRequest();
        req.SetAccessToken(accessToken);
        req.Send((response) =>
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginRequestReturned);
            if (!response.HasErrors)
            {
                ApplicationManager.instance.isAuthenticated = true;
                OnLoginSuccess(response);
            }
            else
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginFailure);
            }
        });
    }

    public void AuthenticateGoogle(string serverAuthCode)
    {

        // Same flow again, with the Google server auth code set on the request.
        GooglePlusConnectRequest req = new GooglePlusConnectRequest();
        req.SetCode(serverAuthCode);
        req.Send((response) =>
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginRequestReturned);
            if (!response.HasErrors)
            {
                ApplicationManager.instance.isAuthenticated = true;
                OnLoginSuccess(response);
            }
            else
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginFailure);
            }
        });
    }

    /*
     * Not Doing Email Registration for user - For Prototype Purposes Only
     */
    public void Register(string displayName, string userName, string password)
    {

        new RegistrationRequest()
        .SetDisplayName(displayName)
        .SetPassword(password)
        .SetUserName(userName)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
            }

        });
    }

    /*
     * Not Doing Email Registration for user - For Prototype Purposes Only
     */
    public void Authenticate(string userName, string password)
    {

        // Username and password login. Unlike the other three login paths, it does not fire
        // LoginRequestReturned, so listeners only see LoginSuccess or LoginFailure.
        new AuthenticationRequest()
        .SetUserName(userName)
        .SetPassword(password)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                ApplicationManager.instance.isAuthenticated = true;
                OnLoginSuccess(response);
            }
            else
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginFailure);
            }

        });
    }

    /// <summary>
    /// Shared end of every successful login. Options are requested straight away, so audio, font
    /// and language settings and the account name load after each login. When a game has already
    /// started, only catch-up time and server timers are requested again; the full save load goes
    /// through ReadSaveFromServer instead.
    /// </summary>
    private void OnLoginSuccess(AuthenticationResponse response)
    {

        currentLoggedInUserId = response.UserId;

        RunServerScript("GetOptions", OnGetOptions);

        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginSuccess);
        OptionsButton.SetActive(true);

        if(ApplicationManager.instance.gameManager != null && ApplicationManager.instance.gameManager.playerManager.GameStarted) {
            RunServerScript("GetCatchUpTime", OnGetCatchUpTime);
            RunServerScript("GetServerTimers", OnGetServerTimers);
        }

    }

    /*
     * Party save stuff - loading in attributes and such is done in OnReadUserCharacters when
     * they are loaded in for a character instance.
     */
    public void SaveGame()
    {

        // Takes a snapshot of each party member in party order. Each record becomes its own
        // SaveCharacter request, so saving four characters sends four requests plus one
        // SaveCatchUpTime.
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        CharacterSaveData[] characterSave = new CharacterSaveData[characters.Count];
        int i = 0;
        foreach(Character character in characters)
        {
            characterSave[i] = character.characterData.GetSaveData();
            i++;
        }
        SaveCharacters(characterSave, StandardCallback);

        // Catch-up time is saved with every full save and truncated to whole seconds by
        // SaveCatchUpTime.
        SaveCatchUpTime(ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpTime);
    }

    /// <summary>
    /// Sends one request per record, with no ordering between replies. The callback runs once per
    /// successful save, not once for the batch.
    /// </summary>
    public void SaveCharacters(CharacterSaveData[] characterSaves, System.Action<ServerEventResponse> callback)
    {

        foreach (CharacterSaveData data in characterSaves)
        {
            SaveCharacter(data, callback);
        }
    }

    public void SaveCharacter(CharacterSaveData saveData, System.Action<ServerEventResponse> callback)
    {

        // Characters are newly created instances of CharacterData which are passed in and
        // used to save the data to the server.

        ServerEventRequest req = new ServerEventRequest();
        // List fields are sent as JSON array strings built by JsonHelper.arrayToJson. Each list
        // must be non-null, or ToArray throws before anything is sent.
        req.SetEventKey("SaveCharacter");
        req.SetEventAttribute("level", saveData.level);
        req.SetEventAttribute("characterName", saveData.characterName);
        req.SetEventAttribute("portraitIndex", saveData.portraitIndex);
        req.SetEventAttribute("fightIndex", saveData.fightIndex);
        req.SetEventAttribute("gotFreeItem", saveData.gotFreeItem);
        req.SetEventAttribute("talentLevels", JsonHelper.arrayToJson(saveData.talentLevels.ToArray()));
        req.SetEventAttribute("attributeLevels", JsonHelper.arrayToJson(saveData.attributeLevels.ToArray()));
        req.SetEventAttribute("characterId", saveData.characterId);
        req.SetEventAttribute("cottageLocation", saveData.cottageLocation);
        req.SetEventAttribute("characterClass", saveData.characterClass);
        req.SetEventAttribute("birthDate", saveData.birthDate);
        req.SetEventAttribute("equippedAbilityIndex", saveData.equippedAbilityIndex);
        req.SetEventAttribute("abilityLevels", JsonHelper.arrayToJson(saveData.abilityLevels.ToArray()));
        req.SetEventAttribute("abilityExperience", JsonHelper.arrayToJson(saveData.abilityExperience.ToArray()));
        req.SetEventAttribute("cottageLevels", JsonHelper.arrayToJson(saveData.cottageLevels.ToArray()));

        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Sends DismissCharacter for the given id. Nothing local changes on either outcome.
    /// </summary>
    public void DismissCharacter(string characterId)
    {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("DismissCharacter");
        req.SetEventAttribute("characterId", characterId);
        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Sends the item's instance id, tier index, slot as an int and item id, with the affixes and
    /// implicits serialized as JSON arrays. The reply is only checked for errors.
    /// </summary>
    public void SaveItemAffixes(ItemData item, AffixSaveData[] affixes, AffixSaveData[] implicits) {

        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("SaveItemAffixes");
        req.SetEventAttribute("itemInstanceId", item.itemInstanceId);
        req.SetEventAttribute("itemTierIndex", item.tieredSlotIndex);
        req.SetEventAttribute("itemSlot", (int)item.slot);
        req.SetEventAttribute("itemId", item.itemId);
        req.SetEventAttribute("affixList", JsonHelper.arrayToJson(affixes));
        req.SetEventAttribute("implicitList", JsonHelper.arrayToJson(implicits));

        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
            }
            else
            {
                LogError(response);
            }
        });

    }

    // Updates character Inventories when they equip an item
    public void MoveItemFromMuleToCharacter(MoveItemRequest req, System.Action<ServerEventResponse> callback)
    {

        // Only the event key differs from MoveItemFromCharacterToMule; MoveItem adds the shared
        // attributes and sends.
        ServerEventRequest request = new ServerEventRequest();
        request.SetEventKey("MoveItemFromMuleToCharacter");

        MoveItem(request, req, callback);
    }
    // Updates character Inventories when they unequip an item
    public void MoveItemFromCharacterToMule(MoveItemRequest req, System.Action<ServerEventResponse> callback)
    {

        ServerEventRequest request = new ServerEventRequest();
        request.SetEventKey("MoveItemFromCharacterToMule");

        MoveItem(request, req, callback);
    }

    /// <summary>
    /// Mule and warehouse moves send only the item instance id. On error, CompletedItemSwap is
    /// raised so listeners waiting for the swap still get a finish signal. On success nothing here
    /// raises it, and the callback receives the reply.
    /// </summary>
    public void MoveItemFromMuleToWarehouse(MoveItemRequest req, System.Action<ServerEventResponse> callback)
    { 

        ServerEventRequest request = new ServerEventRequest();
        request.SetEventKey("MoveItemFromMuleToWarehouse");
        request.SetEventAttribute("itemInstanceId", req.itemInstanceId);

        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap);
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Mirror of the mule-to-warehouse move, with the opposite event key and the same error
    /// signalling.
    /// </summary>
    public void MoveItemFromWarehouseToMule(MoveItemRequest req, System.Action<ServerEventResponse> callback)
    {

        ServerEventRequest request = new ServerEventRequest();
        request.SetEventKey("MoveItemFromWarehouseToMule");
        request.SetEventAttribute("itemInstanceId", req.itemInstanceId);

        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap);
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Adds the character, item and flag attributes to a request whose key the caller has already
    /// set. isRing2 and isSwap are sent as ints. On error it logs first and then raises
    /// CompletedItemSwap. On success all local updates are left to the callback.
    /// </summary>
    private void MoveItem(ServerEventRequest request, MoveItemRequest req, System.Action<ServerEventResponse> callback)
    {
        request.SetEventAttribute("characterId", req.characterId);
        request.SetEventAttribute("itemId", req.itemId);
        request.SetEventAttribute("itemInstanceId", req.itemInstanceId);
        request.SetEventAttribute("isRing2", req.isRing2);
        request.SetEventAttribute("isSwap", req.isSwap);

        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap);
            }
        });
    }

    /// <summary>
    /// Sends the instance id only. No local item is changed here, and the reply is only checked for
    /// errors.
    /// </summary>
    public void IncreaseItemQuality(ItemData item)
    {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("IncreaseItemQuality");
        req.SetEventAttribute("itemInstanceId", item.itemInstanceId);
        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// All instance ids go in one request as a single JSON array string, so an empty array still
    /// sends a request.
    /// </summary>
    public void DestroyItems(string[] itemInstanceIds)
    {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("DestroyItems");
        req.SetEventAttribute("itemInstanceIds", JsonHelper.arrayToJson(itemInstanceIds));
        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Only counts and collects characters; Update builds the party later, once the counts match.
    /// Offline, the list object from BaseData replaces DownloadedCharacters outright. Online, each
    /// GSData entry is converted and appended, so records from an earlier reply stay unless Reset
    /// has run.
    /// </summary>
    private void OnReadUserCharacters(ServerEventResponse result)
    {

        if (isOffline)
        {
            DownloadedCharacters = (List<CharacterSaveData>) result.ScriptData.BaseData["Characters"];
            Debug.Log("OnReadUserCharacters Offline");
            charactersLoaded += DownloadedCharacters.Count;
            totalCharacterCount = DownloadedCharacters.Count;
        }
        else
        {
            List<GSData> charData = result.ScriptData.GetGSDataList("Characters");

            if(charData != null) {
                foreach(GSData character in charData) {
                    DownloadedCharacters.Add(GetCharacterSaveDataFromServerData(character));
                    charactersLoaded++;
                }
                totalCharacterCount = charData.Count;
            }
        }

        // With no characters at all, including an online reply with no Characters list, the
        // tutorial starts and loadedCharacters is set directly. Update then never calls
        // LoadCharacters, and the save timer is free to run.
        if (charactersLoaded == 0) { //There are no characters nothing to load
            ApplicationManager.instance.gameManager.tutorialManager.StartTutorial();
        }

        if (totalCharacterCount == 0) { //There are no characters nothing to load
            loadedCharacters = true;
        }
    }

    /// <summary>
    /// Offline, the BaseData entry must already be a List&lt;int&gt;. Online, GSData converts its
    /// stored list, and a missing key gives null.
    /// </summary>
    public List<int> GetIntList(GSData data, string key) {

        if (isOffline) {
            return (List<int>)data.BaseData[key];
        }
        else {
            return data.GetIntList(key);
        }
    }

    /// <summary>
    /// Converts one stored character document into a CharacterSaveData. The id comes from the $oid
    /// string inside the nested _id object. The scalar int fields are cast from nullable results,
    /// so each of those keys must be present or the cast throws. Every list field falls back to a
    /// zero-filled list sized by its enum when absent; an enum with 5 values gives [0,0,0,0,0].
    /// </summary>
    public CharacterSaveData GetCharacterSaveDataFromServerData(GSData character) {

        CharacterSaveData saveData = new CharacterSaveData();
        saveData.characterId = character.GetGSData("_id").GetString("$oid");
        saveData.level = (int)character.GetInt("level");
        saveData.characterName = character.GetString("characterName");
        saveData.fightIndex = (int)character.GetInt("fightIndex");
        saveData.equippedAbilityIndex = (int)character.GetInt("equippedAbilityIndex");
        saveData.portraitIndex = (int)character.GetInt("portraitIndex");
        saveData.gotFreeItem = (int)character.GetInt("gotFreeItem");
        saveData.cottageLocation = (int)character.GetInt("cottageLocation");
        saveData.characterClass = (int)character.GetInt("characterClass");
        saveData.birthDate = character.GetString("birthDate");

        if (character.GetIntList("talentLevels") != null) { // For migrating existing characters
            saveData.talentLevels = character.GetIntList("talentLevels");
        }
        else { //Create empty talent levels
            // The default length equals the number of Talent values, giving one zero per talent.
            int talentArrayLength = System.Enum.GetValues(typeof(Talent)).GetLength(0);

            saveData.talentLevels = new List<int>();
            for (int i = 0; i < talentArrayLength; i++) {
                saveData.talentLevels.Add(0);
            }
        }

        if (character.GetIntList("attributeLevels") != null) { // For migrating existing characters

            saveData.attributeLevels = character.GetIntList("attributeLevels");
        }
        else { //Create empty attribute levels

            Debug.Log("Attribute Levels Null");

            int attributeArrayLength = System.Enum.GetValues(typeof(CharacterAttribute)).GetLength(0);

            saveData.attributeLevels = new List<int>();
            for (int i = 0; i < attributeArrayLength; i++) {
                saveData.attributeLevels.Add(0);
            }
        }

        // Ability levels and ability experience share this length, one entry per Ability value.
        int abilityArrayLength = System.Enum.GetValues(typeof(Ability)).GetLength(0);

        if (character.GetIntList("abilityLevels") != null) {
            saveData.abilityLevels = character.GetIntList("abilityLevels");
        }
        else {
            saveData.abilityLevels = new List<int>();

            for (int i = 0; i < abilityArrayLength; i++) {
                saveData.abilityLevels.Add(0);
            }
        }

        if (character.GetIntList("abilityExperience") != null) {
            saveData.abilityExperience = character.GetIntList("abilityExperience");
        }
        else {
            saveData.abilityExperience = new List<int>();

            for (int i = 0; i < abilityArrayLength; i++) {
                saveData.abilityExperience.Add(0);
            }
        }

        // Cottage levels default to one entry per UpgradeType value, and that count includes
        // UpgradeType.None.
        int cottageArrayLength = System.Enum.GetValues(typeof(UpgradeType)).GetLength(0);

        if (character.GetIntList("cottageLevels") != null) {
            saveData.cottageLevels = character.GetIntList("cottageLevels");
        }
        else {
            saveData.cottageLevels = new List<int>();

            for (int i = 0; i < cottageArrayLength; i++) {
                saveData.cottageLevels.Add(0);
            }
        }

        return saveData;
    }

    /*
     * This uses all of the data loaded in to instantiate the character objects and add them
     * to the party manager.
     */
    private void LoadCharacters()
    {
        // The mule is built before its inventory is requested, so it exists when
        // OnGetPlayerInventory adds items to it.
        ApplicationManager.instance.gameManager.playerManager.BuildMule();

        //Load Mule Inventory and Warehouse Inventory here.
        GetPlayerInventory();
        GetWarehouseInventory();

        // Sorting by fightIndex makes party order follow the saved fight order. Records with
        // fightIndex 2, 0, 1 are added as 0, 1, 2.
        DownloadedCharacters.Sort((x, y) => x.fightIndex.CompareTo(y.fightIndex));

        //For each character build a model an load the save data server returned to them.
        foreach (CharacterSaveData characterSave in DownloadedCharacters)
        {

            // Each character joins the party before its inventory is requested.
            // OnReadCharacterInventory finds the owner by id among existing party members and
            // equips nothing for an id it cannot find.
            CharacterData characterData = new CharacterData();
            characterData.LoadSaveData(characterSave);
            ApplicationManager.instance.gameManager.playerManager.AddCharacter(characterData);

            GetCharacterInventory(characterData.characterId);

        }
    }

    private void GetPlayerInventory()
    {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("GetPlayerInventory");
        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnGetPlayerInventory(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Accepts two shapes. The first is a GSData list converted through
    /// GetItemDataFromServerInstance. When that list is null, a List&lt;MasterItemSaveData&gt; is
    /// read from BaseData instead, whatever isOffline says.
    /// </summary>
    private void OnGetPlayerInventory(ServerEventResponse result)
    {

        List<GSData> items = result.ScriptData.GetGSDataList("PlayerInventory");

        if(items != null) {
            foreach(GSData item in items) {
                ItemData newItemData = ApplicationManager.instance.gameManager.itemManager.GetItemDataFromServerInstance(item);
                ApplicationManager.instance.gameManager.playerManager.AddItemToMule(newItemData, null, false);
            }
        }
        else {

            List<MasterItemSaveData> itemDataLst = (List<MasterItemSaveData>) result.ScriptData.BaseData["PlayerInventory"];

            foreach (MasterItemSaveData mItemData in itemDataLst) {
                ItemData newItemData = ApplicationManager.instance.gameManager.itemManager.GetItemDataFromMasterItemSaveData(mItemData);
                ApplicationManager.instance.gameManager.playerManager.AddItemToMule(newItemData, null, false);
            }
        }
    }

    // Gets warehouse inventory and sets it in playerManager (should only be called when initializing)
    private void GetWarehouseInventory()
    {
        // Requests warehouse contents; OnGetWarehouseInventory adds them.
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("GetWarehouseInventory");
        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnGetWarehouseInventory(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Same two-shape handling as the mule inventory, but items go to the warehouse.
    /// </summary>
    private void OnGetWarehouseInventory(ServerEventResponse result)
    {

        List<GSData> items = result.ScriptData.GetGSDataList("WarehouseInventory");
        if(items != null) {
            foreach (GSData item in items) {
                ItemData newItemData = ApplicationManager.instance.gameManager.itemManager.GetItemDataFromServerInstance(item);
                ApplicationManager.instance.gameManager.playerManager.AddItemToWarehouse(newItemData, null, false);
            }
        }
        else {
            List<MasterItemSaveData> itemDataLst = (List<MasterItemSaveData>)result.ScriptData.BaseData["WarehouseInventory"];

            foreach (MasterItemSaveData mItemData in itemDataLst) {
                ItemData newItemData = ApplicationManager.instance.gameManager.itemManager.GetItemDataFromMasterItemSaveData(mItemData);
                ApplicationManager.instance.gameManager.playerManager.AddItemToWarehouse(newItemData, null, false);
            }
        }

    }

    // Get character inventory, requires character id
    private void GetCharacterInventory(string characterId)
    {

        // The character id goes out with the request and is read back from the reply. That is how
        // OnReadCharacterInventory matches replies, which can arrive in any order.
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("GetCharacterInventory");
        req.SetEventAttribute("characterId", characterId);
        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnReadCharacterInventory(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Online-shaped replies nest characterId and Inventory inside a CharacterInventory object.
    /// Otherwise both sit at the top level of BaseData, with MasterItemSaveData items. Either way,
    /// the items are equipped on the matching party member.
    /// </summary>
    private void OnReadCharacterInventory(ServerEventResponse result)
    {
        if (result != null && !result.HasErrors)
        {
            GSData charInvData = result.ScriptData.GetGSData("CharacterInventory");
            if (charInvData != null) {
                string characterId = charInvData.GetString("characterId");
                List<GSData> invData = charInvData.GetGSDataList("Inventory");

                List<Character> characterObjects = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
                foreach (Character character in characterObjects) {
                    //For each char find the char that I asked to get the inventory for
                    if (character.characterData.characterId == characterId) {
                        //For each item in the list of items for that character
                        foreach (GSData itemData in invData) {
                            //Convert that item to a CS item
                            ItemData newItemData = ApplicationManager.instance.gameManager.itemManager.GetItemDataFromServerInstance(itemData);
                            //Equip it
                            character.EquipItem(newItemData, true);
                        }
                        //Break here because we already found our character and got its inventory
                        break;
                    }
                }
            }
            else {
                string characterId = (string)result.ScriptData.BaseData["characterId"];
                List<MasterItemSaveData> invData = (List<MasterItemSaveData>)result.ScriptData.BaseData["Inventory"];

                List<Character> characterObjects = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
                foreach (Character character in characterObjects) {
                    //For each char find the char that I asked to get the inventory for
                    if (character.characterData.characterId == characterId) {
                        //For each item in the list of items for that character
                        foreach (MasterItemSaveData itemData in invData) {
                            //Convert that item to a CS item
                            ItemData newItemData = ApplicationManager.instance.gameManager.itemManager.GetItemDataFromMasterItemSaveData(itemData);
                            //Equip it
                            character.EquipItem(newItemData, true);
                        }
                        //Break here because we already found our character and got its inventory
                        break;
                    }
                }
            }

            // The party is healed after every inventory reply. With three characters this runs
            // three times, each time after one more character's gear is on.
            ApplicationManager.instance.gameManager.playerManager.HealParty();
        }
        else
        {
            LogError(result);
        }
    }

    // Craft item - uses the same server event as dropping an item
    public void CraftItem(int itemTier, ItemSlot itemSlot, System.Action<ServerEventResponse> callback)
    {

        // Sends the shared DropItem event with the chosen slot and itemTier and isRandom 0. The
        // other attributes carry the same fixed values as DropSpecificTierItem, so the two differ
        // only in how the slot is chosen.
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("DropItem");
        req.SetEventAttribute("itemSlot", (int)itemSlot);

        req.SetEventAttribute("itemTierIndex", -1);
        req.SetEventAttribute("itemId", "empty");
        req.SetEventAttribute("affixList", "[]");
        req.SetEventAttribute("implicitList", "[]");
        req.SetEventAttribute("characterId", "empty");
        req.SetEventAttribute("isRandom", 0);
        req.SetEventAttribute("isStatic", 0);
        req.SetEventAttribute("dropLevel", 0);
        req.SetEventAttribute("luck", 0);
        req.SetEventAttribute("itemTier", itemTier);

        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });

    }

    // Drop specific tier item
    public void DropSpecificTierItem(int itemTier, System.Action<ServerEventResponse> callback) {

        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("DropItem");
        // Random.Range with int arguments excludes the upper bound, so the slot is one of 0
        // through 7.
        req.SetEventAttribute("itemSlot", UnityEngine.Random.Range(0,8));

        req.SetEventAttribute("itemTierIndex", -1);
        req.SetEventAttribute("itemId", "empty");
        req.SetEventAttribute("affixList", "[]");
        req.SetEventAttribute("implicitList", "[]");
        req.SetEventAttribute("characterId", "empty");
        req.SetEventAttribute("isRandom", 0);
        req.SetEventAttribute("isStatic", 0);
        req.SetEventAttribute("dropLevel", 0);
        req.SetEventAttribute("luck", 0);
        req.SetEventAttribute("itemTier", itemTier);

        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    // Drop a random item of certain level
    public void DropItem(int level, System.Action<ServerEventResponse> callback)
    {

        // Random drop: slot and itemTierIndex are -1, isRandom is 1 and itemTier is 0. The request
        // carries the drop level and the party's luck, read when the request is built.
        Debug.Log("Dropping Item");
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("DropItem");
        req.SetEventAttribute("itemSlot", -1);

        req.SetEventAttribute("itemTierIndex", -1);
        req.SetEventAttribute("itemId", "empty");
        req.SetEventAttribute("affixList", "[]");
        req.SetEventAttribute("implicitList", "[]");
        req.SetEventAttribute("characterId", "empty");
        req.SetEventAttribute("isRandom", 1);
        req.SetEventAttribute("isStatic", 0);
        req.SetEventAttribute("dropLevel", level);
        req.SetEventAttribute("luck", ApplicationManager.instance.gameManager.playerManager.GetPartyLuck());
        req.SetEventAttribute("itemTier", 0);

        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                Debug.Log("Dropping Item Callback");
                callback(response);
            }
            else
            {
                Debug.Log("Dropping Item Error");
                LogError(response);
            }
        });

    }

    // Drop T1 Items for characters - run when a character is created
    public void DropStarterWeapon(CharacterData characterData, System.Action<ServerEventResponse> callback)
    {

        // The character class's int value is sent as the item tier index. Weapon, helm and chest
        // are three independent requests whose attributes differ only in the slot. Their replies
        // can arrive in any order, and the callback runs once per successful drop, up to three
        // times.
        int newTierIndex = (int)characterData.characterClass;
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("DropItem");
        req.SetEventAttribute("itemSlot", (int)ItemSlot.Weapon);
        req.SetEventAttribute("itemTierIndex", newTierIndex);
        req.SetEventAttribute("itemId", "T1Q1Item");
        req.SetEventAttribute("affixList", "[]");
        req.SetEventAttribute("implicitList", "[]");
        req.SetEventAttribute("characterId", characterData.characterId);
        req.SetEventAttribute("isRandom", 0);
        req.SetEventAttribute("isStatic", 0);
        req.SetEventAttribute("dropLevel", 1);
        req.SetEventAttribute("luck", 0);
        req.SetEventAttribute("itemTier", -1);

        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });

        req = new ServerEventRequest();
        req.SetEventKey("DropItem");
        req.SetEventAttribute("itemSlot", (int)ItemSlot.Helm);
        req.SetEventAttribute("itemTierIndex", newTierIndex);
        req.SetEventAttribute("itemId", "T1Q1Item");
        req.SetEventAttribute("affixList", "[]");
        req.SetEventAttribute("implicitList", "[]");
        req.SetEventAttribute("characterId", characterData.characterId);
        req.SetEventAttribute("isRandom", 0);
        req.SetEventAttribute("isStatic", 0);
        req.SetEventAttribute("dropLevel", 1);
        req.SetEventAttribute("luck", 0);
        req.SetEventAttribute("itemTier", -1);

        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });

        req = new ServerEventRequest();
        req.SetEventKey("DropItem");
        req.SetEventAttribute("itemSlot", (int)ItemSlot.Chest);
        req.SetEventAttribute("itemTierIndex", newTierIndex);
        req.SetEventAttribute("itemId", "T1Q1Item");
        req.SetEventAttribute("affixList", "[]");
        req.SetEventAttribute("implicitList", "[]");
        req.SetEventAttribute("characterId", characterData.characterId);
        req.SetEventAttribute("isRandom", 0);
        req.SetEventAttribute("isStatic", 0);
        req.SetEventAttribute("dropLevel", 1);
        req.SetEventAttribute("luck", 0);
        req.SetEventAttribute("itemTier", -1);

        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    // Destroys a building for a character
    public void DestroyBuilding(int location, BuildingType type)
    {

        // Only failures are acted on, by logging. Local building state is not touched here.
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("DestroyBuilding");
        req.SetEventAttribute("BuildingType", (int)type);
        req.SetEventAttribute("SlotIndex", location);

        req.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
        });
    }

    // Constructs a building for a character
    public void ConstructBuilding(ConstructBuildingRequest data, System.Action<ServerEventResponse> callback)
    {

        // Name, type and slot come straight from the request object, and the callback sees only
        // successful replies.
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("ConstructBuilding");

        req.SetEventAttribute("Name", data.Name);
        req.SetEventAttribute("BuildingType", data.BuildingType);
        req.SetEventAttribute("SlotIndex", data.SlotIndex);

        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });

    }


    // Tells player manager build locations for a character
    private void OnReadBuildingLocations(ServerEventResponse result)
    {
        // The list is indexed by slot, and a negative value means an empty slot. The dictionary is
        // cleared first so old slots do not survive a reload. For example, [2, -1, 0] gives slot 0
        // type 2 and slot 2 type 0, and slot 1 stays empty. A missing list leaves the current
        // locations and buildings untouched.
        List<int> locationList = result.ScriptData.GetIntList("BuildingLocations");

        if(locationList != null) {
            int count = 0;

            ApplicationManager.instance.gameManager.buildingManager.BuildingLocations.Clear();

            foreach (int gsVal in locationList) {
                if (gsVal >= 0) {
                    ApplicationManager.instance.gameManager.buildingManager.BuildingLocations.Add(count, (BuildingType)gsVal);
                }
                // count also advances for empty slots, so each key stays equal to its list
                // position.
                count++;
            }

            ApplicationManager.instance.gameManager.buildingManager.LoadBuildings();
        }
    }

    // Tells player manager build count for characters
    private void OnReadBuildingCounts(ServerEventResponse result)
    {

        // The list is indexed by BuildingType value. Init is called for every non-negative entry
        // before the IncrementorDict lookup, so it can run several times in one load. Types
        // without an incrementor entry are skipped.
        List<int> countList = result.ScriptData.GetIntList("BuildingCounts");

        if(countList != null) {
            for (int i = 0; i < countList.Count; i++) {
                int gsVal = countList[i];
                if (gsVal >= 0) {
                    ApplicationManager.instance.gameManager.buildingManager.Init();
                    if (ApplicationManager.instance.gameManager.buildingManager.IncrementorDict.ContainsKey((BuildingType)i)) {
                        ApplicationManager.instance.gameManager.buildingManager.IncrementorDict[(BuildingType)i].SetLevel(gsVal);
                    }
                }
            }
        }
    }




    // Upgrade stats for a character
    public void UpgradeIncrementor(UpgradeType type, System.Action<ServerEventResponse> callback)
    {

        // UpgradeType.None returns before any request, and the callback is not called in that
        // case.
        if (type == UpgradeType.None) { return; }

        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("UpgradeIncrementor");

        req.SetEventAttribute("type", (int)type);

        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }



    // Reads upgrade stats for a character
    private void OnReadIncrementorLevels(ServerEventResponse result)
    {

        // Indexed by UpgradeType value. Negative entries leave the current level in place, and a
        // missing list changes nothing.
        List<int> countList = result.ScriptData.GetIntList("IncrementorLevels");

        if(countList != null) {
            for (int i = 0; i < countList.Count; i++) {
                int gsVal = countList[i];
                if (gsVal >= 0) {
                    ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[(UpgradeType)i] = gsVal;
                }
            }
        }
    }



    /* 
     * Sends resources when we have some to send and we want to save them up.
     * We want to save up resources so we dont continually be making
     * server requests every time the player mines a single peice of wood.
     */
    private void DoSendResources()
    {

        // Walks every ResourceType by casting 0..n-1, the same contiguous-values rule Start uses
        // to fill the buffers.
        int arrayLength = System.Enum.GetValues(typeof(ResourceType)).GetLength(0);

        for (int i = 0; i < arrayLength; i++)
        {

            ResourceType type = (ResourceType)i;

            // With 12 Wood unsent and 5 Wood unspent, one flush sends AddCurrency 12 and
            // SubtractCurrency 5 as two separate requests. Each reply's Balance then overwrites
            // the local Wood amount, in whatever order the replies return.
            int amt = UnsentCurrency[type];

            if (amt > 0)
            {

                ServerEventRequest req = new ServerEventRequest();
                req.SetEventKey("AddCurrency");
                req.SetEventAttribute("CurrencyCode", ServerResourceCodes[type]);
                req.SetEventAttribute("Amount", amt);
                req.Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        OnVirtualResourcesModified(response);
                        //Tell listeners resources were received
                    }
                    else
                    {
                        LogError(response);
                    }

                });
            }

            // Buffers are zeroed as soon as the request is sent, not when the server confirms. An
            // amount whose request fails is therefore not sent again by a later flush.
            UnsentCurrency[type] = 0;

            amt = UnspentCurrency[type];

            if (amt > 0)
            {

                ServerEventRequest req = new ServerEventRequest();
                req.SetEventKey("SubtractCurrency");
                req.SetEventAttribute("CurrencyCode", ServerResourceCodes[type]);
                req.SetEventAttribute("Amount", amt);
                req.Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        OnVirtualResourcesModified(response);
                        //Tell listeners resources were received
                    }
                    else
                    {
                        LogError(response);
                    }

                });
            }

            UnspentCurrency[type] = 0;

        }
        
    }

    /// <summary>
    /// Unbatched counterpart of the AddCurrency half of DoSendResources: one request per call, with
    /// the returned balance applied by OnVirtualResourcesModified.
    /// </summary>
    public void AddResources(ResourceType type, int amt)
    {

        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("AddCurrency");
        req.SetEventAttribute("CurrencyCode", ServerResourceCodes[type]);
        req.SetEventAttribute("Amount", amt);
        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnVirtualResourcesModified(response);
                //Tell listeners resources were received
            }
            else
            {
                LogError(response);
            }

        });
    }

    /// <summary>
    /// Unbatched counterpart of the SubtractCurrency half of DoSendResources, with the same balance
    /// handling.
    /// </summary>
    public void RemoveResources(ResourceType type, int amt)
    {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("SubtractCurrency");
        req.SetEventAttribute("CurrencyCode", ServerResourceCodes[type]);
        req.SetEventAttribute("Amount", amt);
        req.Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnVirtualResourcesModified(response);
                //Tell listeners resources were received
            }
            else
            {
                LogError(response);
            }

        });
    }

    /*
     * When the server sends back that the virtual resources (which are aren't physical resources
     * updated well have that send a message here to update the view on the client() and also and
     * internal place to store the values of resources.
     */
    private void OnVirtualResourcesModified(ServerEventResponse result)
    {

        // The reply carries one Balance object with a CurrencyCode and the new total Amount. The
        // local value is overwritten with the server's total rather than adjusted. The null checks
        // skip the update when the app or game manager no longer exists.
        GSData currency = result.ScriptData.GetGSData("Balance");

        if (ApplicationManager.instance != null && ApplicationManager.instance.gameManager != null)
        {
            ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ServerResourceCodeToType[currency.GetString("CurrencyCode")]] = (int)currency.GetInt("Amount");
            // Listeners receive the resource type's enum name as a string, such as "Wood".
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ReceivedResources, ServerResourceCodeToType[currency.GetString("CurrencyCode")].ToString());
        }
    }

    /// <summary>
    /// Re-reads all balances outside the startup load.
    /// </summary>
    public void RefreshCurrency() {
        RunServerScript("GetCurrency", OnGetCurrency);
    }

    // Reads in virtual resource balance for a character
    private void OnGetCurrency(ServerEventResponse result)
    {
        // Tries the GSData list first and falls back to a BaseData cast when it is null. Each
        // entry's code and amt replace the stored amount for that type, and an unknown code throws
        // at the map lookup.
        List<GSData> currency = result.ScriptData.GetGSDataList("Currency");

        if(currency == null) {
            currency = (List<GSData>)result.ScriptData.BaseData["Currency"];
        }

        if(currency != null) {
            foreach (GSData value in currency) {
                string code = value.GetString("code");
                int amt = (int)value.GetInt("amt");

                ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ServerResourceCodeToType[code]] = amt;

            }
        }
    }



    /// <summary>
    /// An entry is applied only when it has both a timerKey and a duration. secondsSince is cast
    /// without a check, so entries with both must also carry it. A missing list only logs an error.
    /// </summary>
    public void OnGetServerTimers(ServerEventResponse response)
    {

        List<GSData> timerLst;

        if (isOffline)
        {
            timerLst = (List<GSData>)response.ScriptData.BaseData["ServerTimers"];
        }
        else
        {
            timerLst = response.ScriptData.GetGSDataList("ServerTimers");
        }

        if(timerLst != null) {
            foreach (GSData timer in timerLst) {

                if (timer.GetString("timerKey") != null)
                {

                    if (timer.GetInt("duration") != null)
                    {

                        ApplicationManager.instance.gameManager.serverTimerManager.SetServerTime(timer.GetString("timerKey"), (float)timer.GetFloat("secondsSince"), (int)timer.GetInt("duration"));
                    }
                }
            }
        }
        else {
            Debug.LogError("ServerTimers Null");
        }
    }

    /// <summary>
    /// The float is truncated toward zero before sending, so 12.9 is saved as 12.
    /// </summary>
    public void SaveCatchUpTime(float amt) {

        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("SaveCatchUpTime");
        req.SetEventAttribute("amount", (int)amt);
        req.Send((response) => {
            if (!response.HasErrors) {

            }
            else {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// CatchUpTime must be present, since its nullable value is cast without a check.
    /// </summary>
    public void OnGetCatchUpTime(ServerEventResponse response) {

        float amt = (float)response.ScriptData.GetFloat("CatchUpTime");
        ApplicationManager.instance.gameManager.catchUpTimeManager.SetTime(amt);
    }

    /// <summary>
    /// LoginStreak must be present with daysInARow and claimedReward; both go to the daily login
    /// manager together.
    /// </summary>
    public void OnGetLoginStreak(ServerEventResponse response) {
        GSData loginStreak = response.ScriptData.GetGSData("LoginStreak");
        int daysInARow = (int) loginStreak.GetInt("daysInARow");
        int claimedReward = (int) loginStreak.GetInt("claimedReward");

        ApplicationManager.instance.gameManager.dailyLoginManager.SetLoginStreak(daysInARow, claimedReward);
    }

    /// <summary>
    /// Only a non-empty message reaches the server message manager. A null or empty ServerMessage
    /// leaves any earlier message as it is.
    /// </summary>
    public void OnGetServerMessage(ServerEventResponse response) {
        if (response.ScriptData.GetString("ServerMessage") != null) {
            string message = response.ScriptData.GetString("ServerMessage");
            if (message != null && message.Length > 0) {
                ApplicationManager.instance.serverMessageManager.SetServerMessage(message);
            }
        }
    }

    /// <summary>
    /// Any reply also resets the route with -1. Only a level above 1 raises HasLeftVillage, so a
    /// reply of 1 or less never raises it.
    /// </summary>
    public void OnGetHighestLevelReached(ServerEventResponse response) {
        ApplicationManager.instance.gameManager.locationManager.highestLevelReached = (int) response.ScriptData.GetInt("HighestLevelReached");
        ApplicationManager.instance.gameManager.routeManager.Reset(-1);
        if (ApplicationManager.instance.gameManager.locationManager.highestLevelReached > 1) {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.HasLeftVillage);
        }
    }

    /// <summary>
    /// Only errors are handled; the local highest level is not changed here.
    /// </summary>
    public void SetHighestLevelReached(int level) {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("SetHighestLevelReached");
        req.SetEventAttribute("level", level);
        req.Send((response) => {
            if (response.HasErrors) {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// The whole earned set is sent on each call as one JSON array of indices, not just the new
    /// entries.
    /// </summary>
    public void SaveAchievements(int[] EarnedAchievements) {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("SaveAchievements");
        req.SetEventAttribute("earnedAchievements", JsonHelper.arrayToJson(EarnedAchievements));
        req.Send((response) => {
            if (response.HasErrors) {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// A missing list leaves the achievement manager as it was.
    /// </summary>
    public void OnGetAchievements(ServerEventResponse response) {
        List<int> achievementIndices = response.ScriptData.GetIntList("EarnedAchievements");
        if(achievementIndices != null) {
            ApplicationManager.instance.gameManager.achievementManager.LoadAchievements(achievementIndices);
        }
    }

    /// <summary>
    /// A task already in the local CompletedTasks sends nothing. This method does not add the task
    /// locally; it only asks the server to record it.
    /// </summary>
    public void CompleteTask(string taskName) {
        if (!ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Contains(taskName)) {
            ServerEventRequest req = new ServerEventRequest();
            req.SetEventKey("CompleteTask");
            req.SetEventAttribute("taskName", taskName);
            req.Send((response) => {
                if (response.HasErrors) {
                    LogError(response);
                }
            });
        }
    }

    public void OnGetCompletedTasks(ServerEventResponse response) {
        List<string> completedTasks = response.ScriptData.GetStringList("CompletedTasks");
        if(completedTasks != null) {
            ApplicationManager.instance.gameManager.progressManager.LoadCompletedTasks(completedTasks);
        } else { // Here for migrating old save data, basically if a player skipped the tutorial their server wouldnt have a completedAchievements, we also would want them to see the time left in the dungeon so we fire this to show the time
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoadedCompletedTasks);
        }
    }

    /// <summary>
    /// Sends the absolute key count, not a change.
    /// </summary>
    public void SaveKeys(int numKeys) {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("SaveNumKeys");
        req.SetEventAttribute("numKeys", numKeys);
        req.Send((response) => {
            if (response.HasErrors) {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// AgreedToPrivacyPolicy is raised only after the server has stored the agreement.
    /// </summary>
    public void AgreeToPrivacyPolicy() {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("AgreeToPrivacyPolicy");
        req.Send((response) => {
            if (response.HasErrors) {
                LogError(response);
            } else {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.AgreedToPrivacyPolicy);
            }
        });
    }

    /// <summary>
    /// Success replies go to the callback. Errors are only logged, so the callback never hears of a
    /// failed lookup.
    /// </summary>
    public void GetAgreeToPrivacyPolicy(System.Action<ServerEventResponse> callback) {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("GetAgreeToPrivacyPolicy");
        req.Send((response) => {
            if (!response.HasErrors) {
                callback(response);
            } else {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// NumKeys must be present, since its nullable value is cast without a check.
    /// </summary>
    public void OnGetNumKeys(ServerEventResponse response) {
        ApplicationManager.instance.gameManager.keyManager.SetNumKeys((int)response.ScriptData.GetInt("NumKeys"));
    }

    /// <summary>
    /// AdsWatched must be present; its watch-time list and total go to the ad manager together.
    /// </summary>
    public void OnGetAdsWatched(ServerEventResponse response) {

        GSData adData = response.ScriptData.GetGSData("AdsWatched");

        List<int> AdWatchTimes = adData.GetIntList("AdWatchTimes");
        int TotalWatched = (int)adData.GetInt("TotalWatched");

        ApplicationManager.instance.gameManager.adManager.SetAdsWatched(AdWatchTimes, TotalWatched);
    }

    /// <summary>
    /// Sends the key and the int duration as given; CompleteServerTimer later refers to the same
    /// timerKey.
    /// </summary>
    public void StartServerTimer(string timerKey, int duration) {

        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("StartServerTimer");
        req.SetEventAttribute("timerKey", timerKey);
        req.SetEventAttribute("duration", duration);
        req.Send((response) => {
            if (response.HasErrors) {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// The ad manager is told only after the server accepts. useAmmo is not sent; it is only passed
    /// on to SavedWatchedAd.
    /// </summary>
    public void SaveWatchedAds(int amount, bool useAmmo) {

        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("SaveWatchedAds");
        req.SetEventAttribute("amount", amount);
        req.Send((response) => {
            if (response.HasErrors) {
                LogError(response);
            } else {
                ApplicationManager.instance.gameManager.adManager.SavedWatchedAd(amount, useAmmo);
            }
        });

    }

    public void CompleteServerTimer(string timerKey) {

        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("CompleteServerTimer");
        req.SetEventAttribute("timerKey", timerKey);
        req.Send((response) => {
            if (response.HasErrors) {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Reads both counts from the potion manager when the request is built, so the request carries
    /// the current totals. Both PotionType keys must exist in potionCounts.
    /// </summary>
    public void SavePotions() {

        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("SavePotions");
        req.SetEventAttribute("numHealthPotions", ApplicationManager.instance.gameManager.potionManager.potionCounts[PotionType.Health]);
        req.SetEventAttribute("numManaPotions", ApplicationManager.instance.gameManager.potionManager.potionCounts[PotionType.Mana]);
        req.Send((response) => {
            if (response.HasErrors) {
                LogError(response);
            }
        });

    }

    /// <summary>
    /// Each count is replaced only when its key is present, so a reply without numManaPotions keeps
    /// the current mana count. UpdatePotionCount runs even when the Potions object is missing.
    /// </summary>
    public void OnGetPotions(ServerEventResponse response) {

        if (response != null) {

            GSData potions = response.ScriptData.GetGSData("Potions");

            if (potions != null) {

                if (potions.GetInt("numHealthPotions") != null) {
                    ApplicationManager.instance.gameManager.potionManager.potionCounts[PotionType.Health] = (int)potions.GetInt("numHealthPotions");
                }

                if (potions.GetInt("numManaPotions") != null) {
                    ApplicationManager.instance.gameManager.potionManager.potionCounts[PotionType.Mana] = (int)potions.GetInt("numManaPotions");
                }

            }

            ApplicationManager.instance.gameManager.potionManager.UpdatePotionCount();

        }
    }

    /// <summary>
    /// Slider values are scaled by 100 and truncated, so 0.756 is stored as 75, and OnGetOptions
    /// divides by 100f to give 0.75 back. The three mute flags are always sent as 0 through
    /// boolToInt(false).
    /// </summary>
    public void SaveOptions() {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("SaveOptions");
        req.SetEventAttribute("volumeMaster", (int)(ApplicationManager.instance.audioManager.masterVolumeSlider.value * 100));
        req.SetEventAttribute("volumeMusic", (int)(ApplicationManager.instance.audioManager.musicVolumeSlider.value * 100));
        req.SetEventAttribute("volumeSFX", (int)(ApplicationManager.instance.audioManager.sfxVolumeSlider.value * 100));
        req.SetEventAttribute("fontIndex", ApplicationManager.instance.fontManager.FontSelectionDropDown.value);
        req.SetEventAttribute("languageIndex", ApplicationManager.instance.localizationManager.LanguageDropdown.value);
        req.SetEventAttribute("muteMaster", boolToInt(false));
        req.SetEventAttribute("muteMusic", boolToInt(false));
        req.SetEventAttribute("muteSFX", boolToInt(false));
        req.Send((response) => {
            if (response.HasErrors) {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// When Options exists, the volumes are required. Font and language fall back to index 0 when
    /// absent, and localized text is reloaded after the language dropdown is set. The account-name
    /// branch runs whether or not Options was present: a stored name raises LoadedAccountName, an
    /// AccountNameMissing marker raises ShowAccountRegistration, and if neither is present nothing
    /// happens.
    /// </summary>
    public void OnGetOptions(ServerEventResponse response) {
        GSData options = response.ScriptData.GetGSData("Options");
        if (options != null) {
            ApplicationManager.instance.audioManager.masterVolumeSlider.value = (int)options.GetInt("volumeMaster") / 100f;
            ApplicationManager.instance.audioManager.musicVolumeSlider.value = (int)options.GetInt("volumeMusic") / 100f;
            ApplicationManager.instance.audioManager.sfxVolumeSlider.value = (int)options.GetInt("volumeSFX") / 100f;
            
            if(options.GetInt("fontIndex") != null) {
                ApplicationManager.instance.fontManager.FontSelectionDropDown.value = (int)options.GetInt("fontIndex");
            } else {
                ApplicationManager.instance.fontManager.FontSelectionDropDown.value = 0;
            }
            if (options.GetInt("languageIndex") != null) {
                ApplicationManager.instance.localizationManager.LanguageDropdown.value = (int)options.GetInt("languageIndex");
            } else {
                ApplicationManager.instance.localizationManager.LanguageDropdown.value = 0;
            }

            ApplicationManager.instance.localizationManager.LoadLocalizedText();
        }
        if (response.ScriptData.GetString("AccountName") != null) {
            currentLoggedInAccountName = response.ScriptData.GetString("AccountName");
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoadedAccountName);
        } else if (response.ScriptData.GetString("AccountNameMissing") != null) {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ShowAccountRegistration);
        }

    }

    /// <summary>
    /// The account name is saved as the player's display name. Local state and the
    /// LoadedAccountName event change only on success. On error, the server message goes to
    /// errorCallBack and the success callback is not called.
    /// </summary>
    public void SaveAccountName(string accountName, System.Action callback, System.Action<string> errorCallBack) {
        ChangeUserDetailsRequest req = new ChangeUserDetailsRequest();
        req.SetDisplayName(accountName);
        req.Send((response) => {
            if (response.HasErrors) {
                errorCallBack(response.Errors.GetString("message"));
            }
            else {
                currentLoggedInAccountName = accountName;
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoadedAccountName);
                callback();
            }
        });
    }

    /// <summary>
    /// The purchase is granted locally only after the server has recorded it. A failure logs the
    /// server message and grants nothing.
    /// </summary>
    public void SavePurchase(string purchaseId) {
        LogEventRequest req = new LogEventRequest();
        req.SetEventKey("SavePurchase");
        req.SetEventAttribute("purchaseId", purchaseId);
        req.Send((response) => {
            if (response.HasErrors) {
                Debug.LogError(response.Errors.GetString("message"));
            } else {
                ApplicationManager.instance.gameManager.iaPurchasingManager.GrantPurchase(purchaseId);
            }
        });
    }

    /// <summary>
    /// The owned-purchases list is replaced as a whole, then PurchaseGranted is raised. A missing
    /// list changes nothing.
    /// </summary>
    public void OnGetPurchases(LogEventResponse response) {
        List<string> purchaseIDs = response.ScriptData.GetStringList("Purchases");

        if(purchaseIDs != null) {
            ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases = purchaseIDs;
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.PurchaseGranted);
        }
    }

    /// <summary>
    /// Both shapes end in SetPlayerGifts with a newly built list. Offline entries are
    /// PlayerGiftSaveData objects. Online entries take the id from _id.$oid and the type and amount
    /// as ints, and the PlayerGifts list must exist or the loop throws.
    /// </summary>
    public void OnGetPlayerGifts(ServerEventResponse response) {

        if (!response.HasErrors) {
            Debug.Log("OnGetPlayerGifts");

            List<GiftData> receivedGifts = new List<GiftData>();

            if (isOffline) {
                List<PlayerGiftSaveData> giftDataLst = (List<PlayerGiftSaveData>)response.ScriptData.BaseData["PlayerGifts"];
                foreach (PlayerGiftSaveData giftData in giftDataLst) {
                    receivedGifts.Add(ApplicationManager.instance.gameManager.giftManager.CreateGiftInstance(giftData.id, giftData.type, giftData.amount));
                }
                ApplicationManager.instance.gameManager.giftManager.SetPlayerGifts(receivedGifts);
            }
            else {

                List<GSData> gifts = response.ScriptData.GetGSDataList("PlayerGifts");

                foreach (GSData gift in gifts) {
                    string id = gift.GetGSData("_id").GetString("$oid");
                    GiftType type = (GiftType)gift.GetInt("type");
                    int amount = (int)gift.GetInt("amount");
                    receivedGifts.Add(ApplicationManager.instance.gameManager.giftManager.CreateGiftInstance(id, type, amount));
                }
                ApplicationManager.instance.gameManager.giftManager.SetPlayerGifts(receivedGifts);
            }
        }
        else {
            LogError(response);
        }
    }

    /// <summary>
    /// A null gift returns without a request or callback. On success, the server's giftId is
    /// written into the same object before the callback, and RemoveGiftFromPlayer later sends that
    /// id.
    /// </summary>
    public void AddGiftToPlayer(GiftData data, System.Action<GiftData> callback) {

        if (data == null) { return; }

        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("AddGiftToPlayer");
        req.SetEventAttribute("type", (int)data.type);
        req.SetEventAttribute("amount", data.amount);
        req.Send((response) => {
            if (!response.HasErrors) {
                data.giftId = response.ScriptData.GetString("giftId");
                callback(data);
            }
            else {
                LogError(response);
            }
        });
    }

    public void RemoveGiftFromPlayer(GiftData data, System.Action<GiftData> callback) {

        // Sends the giftId set by AddGiftToPlayer or loaded from the server. On success the
        // callback gets the same object back.
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("RemoveGiftFromPlayer");
        req.SetEventAttribute("giftId", data.giftId);
        req.Send((response) => {
            if (!response.HasErrors) {
                callback(data);
            }
            else {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Only sends the zone; currentZoneIndex here is changed only by OnGetCurrentZone during the
    /// startup load.
    /// </summary>
    public void SaveCurrentZone(int zoneIndex) {
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("SaveCurrentZone");
        req.SetEventAttribute("zoneIndex", zoneIndex);
        req.Send((response) => {
            if (!response.HasErrors) {
                
            }
            else {
                LogError(response);
            }
        });
    }

    public void SaveHasRatedApp() {
        // The local flag is set before the request, so it stays true even if the server rejects
        // the save.
        ApplicationManager.instance.gameManager.playerManager.hasRatedApp = true;
        ServerEventRequest req = new ServerEventRequest();
        req.SetEventKey("SaveHasRatedApp");
        req.Send((response) => {
            if (!response.HasErrors) {

            }
            else {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// A missing hasRatedApp value leaves the local flag unchanged.
    /// </summary>
    public void OnGetHasRatedApp(ServerEventResponse response) {
        Debug.Log("In OnGetHasRatedApp");
        if (response != null) {

            if (response.ScriptData.GetBoolean("hasRatedApp") != null) {
                Debug.Log("In OnGetHasRatedApp 2");
                ApplicationManager.instance.gameManager.playerManager.hasRatedApp = (bool)response.ScriptData.GetBoolean("hasRatedApp");
                Debug.Log(ApplicationManager.instance.gameManager.playerManager.hasRatedApp);
            }
        }
    }

    /// <summary>
    /// A missing CurrentZone keeps the previous value, so the index Update uses when building the
    /// party can be the default.
    /// </summary>
    public void OnGetCurrentZone(ServerEventResponse response) {

        if(response != null) {

            if(response.ScriptData.GetInt("CurrentZone") != null) {
                currentZoneIndex = (int) response.ScriptData.GetInt("CurrentZone");
            }
        }
    }

    /// <summary>
    /// Asks for the first 15 entries of the leaderboard with short code HighestLevelReached. Errors
    /// log the raw error JSON, and the callback is not called.
    /// </summary>
    public void GetLeaderboard(System.Action<LeaderboardDataResponse> callback) {
        LeaderboardDataRequest req = new LeaderboardDataRequest();
        req.SetLeaderboardShortCode("HighestLevelReached");
        req.SetEntryCount(15);
        req.Send((response) => {
            if (!response.HasErrors) {
                callback(response);
            }
            else {
                Debug.LogError(response.Errors.JSON);
            }
        });
    }



    /// <summary>
    /// Plain carrier for the move methods. isRing2 and isSwap are ints so they can be sent directly
    /// as event attributes.
    /// </summary>
    public class MoveItemRequest
    {
        public string itemId;
        public string characterId;
        public string itemInstanceId;
        public int isRing2;
        public int isSwap;
    }

    /// <summary>
    /// Converts a bool to 1 or 0 for server attributes.
    /// </summary>
    private int boolToInt(bool input) {
        if (input) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Any nonzero value gives true, so 2 and -1 both give true.
    /// </summary>
    private bool intToBool(int input) {
        if (input == 0) {
            return false;
        }
        return true;
    }
}
