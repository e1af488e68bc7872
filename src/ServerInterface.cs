/*
 * Declares the game's server operations as methods of a MonoBehaviour. They cover authentication,
 * and saving or loading characters, items, buildings, resources, timers, achievements, options,
 * purchases, gifts and zones. Operations that expect an answer take a callback with a
 * ServerEventResponse, and load results go to handlers with names starting with On that take one.
 */
using System;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;
using ElvaRia.Api.Requests;
using ElvaRia.Api.Responses;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ServerInterface : MonoBehaviour {
    public void Prestige() {
        
    }
    
    public void ReadSaveFromServer() {
    }

    public void GetServerMessage() {
    }

    void OnApplicationPause(bool paused) {
    }

    /// <summary>
    /// Reads response.Errors, so it expects a response whose Errors has been set.
    /// </summary>
    private void LogError(ServerEventResponse response) {
        Debug.LogError(response.Errors.JSON);
    }

    public void ClearAllSaveData() {
    }


    public void ClearedAllDataCallback(ServerEventResponse response) {
    }

    public void RunServerScript(string key, Action<ServerEventResponse> callback) {
    }

    public void StandardCallback(ServerEventResponse response) {
    }

    public void AuthenticateDevice(string displayName) {
    }

    public void AuthenticateFacebook(string accessToken) {
    }

    public void AuthenticateGoogle(string serverAuthCode) {
    }

    public void Register(string displayName, string userName, string password) {
    }

    public void Authenticate(string userName, string password) {
    }
    
    public void SaveGame() {
    }

    public void SaveCharacters(CharacterSaveData[] characterSaves, Action<ServerEventResponse> callback) {
    }

    public void SaveCharacter(CharacterSaveData saveData, Action<ServerEventResponse> callback) {
    }

    public void DismissCharacter(string characterId) {
    }

    public void SaveItemAffixes(ItemData item, AffixSaveData[] affixes, AffixSaveData[] implicits) {
    }

    /// <summary>
    /// Parameters for one item move between mule, character and warehouse; the four move methods
    /// below all take it.
    /// </summary>
    public class MoveItemRequest {
        public string itemId;
        public string characterId = null;
        public string itemInstanceId;
        public int isRing2;
        public int isSwap;
    }

    /// <summary>
    /// The four moves share the same request and callback shape; the private MoveItem also takes
    /// the ServerEventRequest to send.
    /// </summary>
    public void MoveItemFromMuleToCharacter(MoveItemRequest req, Action<ServerEventResponse> callback) {
    }
    

    public void MoveItemFromCharacterToMule(MoveItemRequest req, Action<ServerEventResponse> callback) {
    }
    
    public void MoveItemFromMuleToWarehouse(MoveItemRequest req, Action<ServerEventResponse> callback) {
    }
    

    public void MoveItemFromWarehouseToMule(MoveItemRequest req, Action<ServerEventResponse> callback) {
    }

    private void MoveItem(ServerEventRequest request, MoveItemRequest req, Action<ServerEventResponse> callback) {
    }

    public void IncreaseItemQuality(ItemData item) {
    }
    
    public void DestroyItems(string[] itemInstanceIds) {
    }
    
    private void OnReadUserCharacters(ServerEventResponse result) {
    }

    private void LoadCharacters() {
    }

    private void GetPlayerInventory() {
    }

    private void OnGetPlayerInventory(ServerEventResponse result) {
    }

    private void GetWarehouseInventory() {
    }

    private void OnGetWarehouseInventory(ServerEventResponse result) {
    }

    private void GetCharacterInventory(string characterId) {
    }
    
    private void OnReadCharacterInventory(ServerEventResponse result) {
    }

    public void CraftItem(int itemTier, ItemSlot itemSlot, Action<ServerEventResponse> callback) {
    }

    public void DropSpecificTierItem(int itemTier, Action<ServerEventResponse> callback) {
    }

    public void DropItem(int level, Action<ServerEventResponse> callback) {
    }

    public void DropStarterWeapon(CharacterData characterData, Action<ServerEventResponse> callback) {
    }
    

    public void DestroyBuilding(int location, BuildingType type) {
    }

    public void ConstructBuilding(ConstructBuildingRequest data, Action<ServerEventResponse> callback) {
    }

    private void OnReadBuildingLocations(ServerEventResponse result) {
    }
    
    private void OnReadBuildingCounts(ServerEventResponse result) {
    }

    public void UpgradeIncrementor(UpgradeType type, Action<ServerEventResponse> callback) {
    }

    private void OnReadIncrementorLevels(ServerEventResponse result) {
    }

    private void DoSendResources() {
    }

    public void AddResources(ResourceType type, int amt) {
    }

    public void RemoveResources(ResourceType type, int amt) {
    }

    private void OnVirtualResourcesModified(ServerEventResponse result) {
    }
    
    public void RefreshCurrency() {
    }

    private void OnGetCurrency(ServerEventResponse result) {
    }
    

    public void OnGetServerTimers(ServerEventResponse response) {
    }

    public void SaveCatchUpTime(float amt) {
    }
    
    public void OnGetCatchUpTime(ServerEventResponse response) {
    }

    public void OnGetLoginStreak(ServerEventResponse response) {
    }

    public void OnGetServerMessage(ServerEventResponse response) {
    }

    public void OnGetHighestLevelReached(ServerEventResponse response) {
    }

    

    public void SetHighestLevelReached(int level) {
    }

    public void SaveAchievements(int[] EarnedAchievements) {
    }

    public void OnGetAchievements(ServerEventResponse response) {
    }
    
    
    public void CompleteTask(string taskName) {
    }

    public void OnGetCompletedTasks(ServerEventResponse response) {
    }

    public void SaveKeys(int numKeys) {
    }
    
    public void AgreeToPrivacyPolicy() {
    }
    
    public void GetAgreeToPrivacyPolicy(Action<ServerEventResponse> callback) {
    }

    public void OnGetNumKeys(ServerEventResponse response) {
    }

    public void OnGetAdsWatched(ServerEventResponse response) {
    }

    
    public void StartServerTimer(string timerKey, int duration) {
    }


    public void SaveWatchedAds(int amount, bool useAmmo) {
    }

    public void CompleteServerTimer(string timerKey) {
    }

    
    public void SavePotions() {
    }

    public void OnGetPotions(ServerEventResponse response) {
    }

    
    
    public void SaveOptions() {
    }

    public void OnGetOptions(ServerEventResponse response) {
    }
    
    /// <summary>
    /// Unlike the other operations, reports through a plain success callback and a separate error
    /// callback that takes a string.
    /// </summary>
    public void SaveAccountName(string accountName, Action callback, Action<string> errorCallBack) {
    }
    

    public void SavePurchase(string purchaseId) {
    }

    public void OnGetPurchases(ServerEventResponse response) {
    }

    public void OnGetPlayerGifts(ServerEventResponse response) {
    }

    public void AddGiftToPlayer(GiftData data, Action<GiftData> callback) {
    }

    public void RemoveGiftFromPlayer(GiftData data, Action<GiftData> callback) {
    }

    public void SaveCurrentZone(int zoneIndex) {
    }

    public void OnGetCurrentZone(ServerEventResponse response) {
    }
}
