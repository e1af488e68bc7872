/*
 * Builds and scrolls an endlessly growing tile map of zones and tracks which zone the player
 * stands in. Reset and LoadLocations clear all state, copy each act's location data, create one
 * ground and one detail layer per location type, and generate NumRows rows. Each GenerateRow call
 * computes noise-based heights for a row and its neighbours, creates tile buttons and graphics,
 * then places forts, castles, trade posts and random events. SetLocation moves the player to a
 * tile index, appends one more row and shifts every tracked graphic down one cell, culling those
 * below zero. Location indices are row * NumColumns + column and level is row - startRow + 1, so
 * most methods convert between the two; a zone timer in Update and listener callbacks drive event
 * clean-up and the zone border.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// Location Manager
// Holds the locations, size and shape of data
public class LocationManager : MonoBehaviour
{

    /// <summary>
    /// Runtime location per tile index, filled by AddTile and swapped to event, fort, castle or
    /// trade post data by the Add*Tile methods; cleared on every reload.
    /// </summary>
    public Dictionary<int, Location> Locations = new Dictionary<int, Location>();
    public bool isTravelling = false;

    public bool IsWalking = false;
    public float walkTimeLeft = 0.4f;

    public Transform LocationWrap;
    /// <summary>
    /// Index of the tile the player stands on; its row is index / NumColumns and its column index %
    /// NumColumns, so with 10 columns index 55 is row 5, column 5.
    /// </summary>
    public int currentLocationIndex = 0;
    
    public StateContext locationStateContext;
    public GameObject mapIconPrefab;
    public GameObject MapIconWrapper;

    public List<BaseActData> ActList;

    /// <summary>
    /// Reads Locations with the current index, so it throws KeyNotFoundException if that tile has
    /// not been generated.
    /// </summary>
    public Location CurrentLocation
    {
        get
        {
            return Locations[currentLocationIndex];
        }
    }

    public int currentLevel
    {
        get
        {
            return LocationLevelFromLocationIndex(currentLocationIndex);
        }
    }

    public GameObject LocationRowPrefab;
    public GameObject LocationsPanel;

    public Transform TerrainGroundContainer;
    public Transform TerrainDetailContainer;
    public GameObject TerrainLayerPrefab;

    public Camera MapCamera;

    /// <summary>
    /// Highest level entered, raised in SetLocation and sent to the server; Prestige sets it back
    /// to zero.
    /// </summary>
    public int highestLevelReached = 0;


    #region Map Coords
    /// <summary>
    /// Only y is used by generation: it is the row number of the most recently generated row, and
    /// GenerateRow increments it before building that row.
    /// </summary>
    private Vector2 offset = new Vector2(0, 0);

    public int NumColumns = 10;
    public int NumRows = 18;
    public int LocationCellSize = 32;

    // start map at row x
    public int startRow = 5;

    /// <summary>
    /// Keyed by act index; each list holds independent copies of that act's base location data in
    /// the same order, so a height index from MapHeights picks the entry for that height.
    /// </summary>
    public Dictionary<int, List<LocationData>> LocationDataDict = new Dictionary<int, List<LocationData>>();

    /// <summary>
    /// Copies of a tile's ordinary data taken before an event or trade post replaces it, so
    /// CompletedZone can put the ordinary tile back.
    /// </summary>
    public Dictionary<int, LocationData> CleanLocations = new Dictionary<int, LocationData>();

    public Dictionary<int, GameObject> LocationTiles = new Dictionary<int, GameObject>();
    /// <summary>
    /// Prefabs registered for a tile; GenerateEventRow instantiates them again whenever it reaches
    /// that tile, and the live copies are held in MapObjectInstances.
    /// </summary>
    public Dictionary<int, GameObject> MapObjects = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> MapObjectInstances = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> EventInstances = new Dictionary<int, GameObject>();
    /// <summary>
    /// Height index per tile index, filled a whole row at a time by GenerateMapHeights; AnalyzeTile
    /// needs the rows above and below a tile to be present.
    /// </summary>
    public Dictionary<int, int> MapHeights = new Dictionary<int, int>();
    /// <summary>
    /// Counts completed events per tile; ClearLocations does not touch it, so a tile that once
    /// finished an event gets no new random event even after a reload.
    /// </summary>
    public Dictionary<int, int> EventCompletionCounts = new Dictionary<int, int>();

    public Transform TerrainButtonWrapper;

    public GameObject TileButtonPrefab;
    public GameObject TileGraphicPrefab;
    public GameObject TileDetailPrefab;
    public GameObject EmptyTilePrefab;
    public GameObject TileCornerPrefab;

    public GameObject TaskMarkerPrefab;

    #endregion

    #region Terrain Layers
    /// <summary>
    /// One layer per LocationType value in enum order, so list position i holds the layer for the
    /// type whose integer is i.
    /// </summary>
    public List<GameObject> TerrainGroundLayers = new List<GameObject>();
    public List<GameObject> TerrainDetailLayers = new List<GameObject>();
    /// <summary>
    /// Ground graphic per tile; SetLocation shifts these down one cell per move and destroys any
    /// that fall below y = 0.
    /// </summary>
    public Dictionary<int, GameObject> LocationGroundGraphics = new Dictionary<int, GameObject>();
    /// <summary>
    /// Detail graphics per tile, possibly several, such as terrain detail plus a fort or castle;
    /// they are scrolled and culled as a group, judged by the first item's position.
    /// </summary>
    public Dictionary<int, List<GameObject>> LocationDetailGraphics = new Dictionary<int, List<GameObject>>();
    #endregion



    #region Zone Timer
    /// <summary>
    /// Timer state advanced in Update only while zoneTimerStarted is set and the player is
    /// adventuring.
    /// </summary>
    private bool zoneTimerStarted = false;
    private float zoneTimer = 0.0f;
    private float zoneTimerMax = 0.0f;
    public GameObject locationBorder;
    public TextMeshProUGUI locationBorderZoneText;
    #endregion


    #region Zone Background
    public SpriteRenderer LocationBackgroundSpriteRenderer;
    public SpriteRenderer LocationBackground2SpriteRenderer;
    #endregion

    #region Zone Progress
    public Transform ZoneProgressParent;

    public float zoneProgress = 0.0f;
    #endregion

    /// <summary>
    /// Seed shared by the terrain noise and, offset by 1000 plus the event's position, by each
    /// event noise map.
    /// </summary>
    public int baseSeed = 0;

    /// <summary>
    /// Start level remembered from the last Reset with an explicit start; a later Reset(-1) or
    /// Prestige returns to it while it is above zero.
    /// </summary>
    public int chosenStartLoc = 0;

    public Transform WaterForeground;

    public Transform BloodMoonForeground;
    public bool isBloodMoon = false;

    #region EventData
    public List<BaseLocationData> BaseEventLocationDataList;

    /// <summary>
    /// Independent copies of BaseEventLocationDataList in the same order, so event k uses the k-th
    /// noise map built in GenerateEventRow.
    /// </summary>
    public List<LocationData> EventLocationData;
    #endregion

    #region Encounter Data

    public GameObject EncounterBossPrefab;
    public GameObject EncounterLocationPrefab;
    public GameObject EncounterProgressPrefab;

    public Color EncounterIncompleteColor;
    public Color EncounterCompleteColor;

    public TextMeshProUGUI progressText;

    private GameObject EncounterLocation;

    private GameObject EncounterBoss;

    #endregion

    /// <summary>
    /// Result of comparing a tile's height with its eight neighbours: the four edge flags say which
    /// edge neighbour is lower, the c flags say which diagonal is lower, and the Less2 flags say a
    /// diagonal is at least two heights lower.
    /// </summary>
    struct TileAnalysis
    {
        public int neighborLowerCount;
        public int cornerLowerCount;
        public bool topLess;
        public bool leftLess;
        public bool rightLess;
        public bool botLess;
        public bool c1Less;
        public bool c2Less;
        public bool c3Less;
        public bool c4Less;
        public bool c1Less2;
        public bool c2Less2;
        public bool c3Less2;
        public bool c4Less2;
    };

    #region Initialization
    void Awake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        // Starts with a fresh location state and registers the listener callbacks; CompletedZone
        // receives the tile index as a string payload.
        locationStateContext.state = new LocationState();

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedZone, CompletedZone);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedEncounter, StartedEncounter);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClickedCombatButton, ClickedCombat);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ScreenTap, ScreenTap);

    }

    // Update is called once per frame
    void Update()
    {
        // Counts the zone timer up while adventuring and shows the remaining time as mm:ss; when
        // it reaches zoneTimerMax it hides the text and fires CompletedZone for the current tile.
        if(zoneTimerStarted)
        {
            //If we're not adventuring don't advance the zone timer
            if(!ApplicationManager.instance.gameManager.playerManager.adventuring)
            {
                // Returning here pauses the timer without losing elapsed time, since zoneTimer is
                // only reset on expiry, start or stop.
                return;
            }

            zoneTimer += Time.deltaTime;

            string seconds;

            // Remaining seconds within the current minute; ToString("00") rounds, so 59.7 becomes
            // "60", which is handled below.
            float secondsFloat = ((zoneTimerMax - zoneTimer) % 60);

            seconds = secondsFloat.ToString("00");

            string minutes;

            minutes = (Mathf.Floor((zoneTimerMax - zoneTimer) / 60)).ToString("00");

            // Carries a rounded-up 60 seconds into the minutes: with 59.7 seconds left, floor
            // gives 0 minutes and "60" seconds, and the display becomes "01:00" instead of
            // "00:60".
            if(seconds == "60")
            {
                seconds = "00";
                minutes = (Mathf.Floor((zoneTimerMax - zoneTimer) / 60)+1).ToString("00");
            }
            
            

            ApplicationManager.instance.gameManager.uiManager.ZoneTimerText.text = String.Format("{0}:{1}", minutes, seconds);

            // Once elapsed time reaches the maximum the timer stops itself before firing the
            // event; CompletedZone also calls StopZoneTimer, which repeats the same reset.
            if(zoneTimer >= zoneTimerMax)
            {
                zoneTimerStarted = false;
                zoneTimer = 0.0f;

                ApplicationManager.instance.gameManager.uiManager.ZoneTimerText.gameObject.SetActive(false);

                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedZone, currentLocationIndex.ToString());

            }
        }
    }

    private void ScreenTap()
    {

    }

    #endregion

    #region Listener Functions

    /// <summary>
    /// Shows the zone border when the combat button is clicked; StartedEncounter hides it again.
    /// </summary>
    private void ClickedCombat()
    {
        ShowZoneBorder();
    }

    /// <summary>
    /// Shows the zone border.
    /// </summary>
    private void ShowZoneBorder()
    {
        locationBorder.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the zone border.
    /// </summary>
    private void HideZoneBorder()
    {
        locationBorder.gameObject.SetActive(false);
    }




    #endregion

    /// <summary>
    /// Maps a level to one of four acts in a cycle of 120 levels with 30 levels per act: level 45
    /// gives act 1, and level 125 wraps to 5 and gives act 0. Any value below 30 after the modulo,
    /// including negative ones, gives act 0.
    /// </summary>
    public int GetActByLevel(int _level)
    {

        int level = _level % 120;
        int act = 0;

        if(level >= 30 && level < 60)
        {
            act = 1;
        } else if(level >= 60 && level < 90)
        {
            act = 2;
        } else if(level >= 90 && level < 120)
        {
            act = 3;
        }

        return act;
    }

 

    /// <summary>
    /// Clears the highest level before reloading; chosenStartLoc is kept, so Reset(-1) may still
    /// start at a chosen level.
    /// </summary>
    public void Prestige()
    {

        highestLevelReached = 0;

        Reset(-1);
    }

    /// <summary>
    /// Picks the starting tile index and the generation offset, then rebuilds the whole map. With
    /// startLoc -1 it uses chosenStartLoc or the first playable row; otherwise it uses zoneIndex
    /// when given, or else the middle column of startLoc's row, and remembers startLoc as
    /// chosenStartLoc.
    /// </summary>
    public void Reset(int startLoc = -1, int zoneIndex = -1)
    {
        IsWalking = false;

        int halfLevel = 10;

        // Middle column of row startRow, which is level 1: with 10 columns and startRow 5 this is
        // 50 + 5 = 55.
        int firstColMiddleColIndex = ApplicationManager.instance.gameManager.locationManager.NumColumns * startRow + ApplicationManager.instance.gameManager.locationManager.NumColumns / 2;
        if (startLoc == -1) //Reset
        {
            if(chosenStartLoc > 0) //Go To choosen Level
            {
                // Level c lies c - 1 rows above level 1, so chosenStartLoc 3 gives 20 + 55 = 75,
                // which LocationLevelFromLocationIndex maps to level 3. offset.y is set to the
                // level so that generation starts that many rows higher.
                int startingLocChoice = (chosenStartLoc - 1) * NumColumns;
                currentLocationIndex = startingLocChoice + firstColMiddleColIndex;
                offset = new Vector2(0, chosenStartLoc);

            }
            else if (highestLevelReached > halfLevel)
            {
                // startingLoc stays 0 here, so this branch lands on the same index as the default
                // one; only offset.y is reset, and offset.x is left as it was.
                int startingLoc = 0; // getting our starting adventure level

                if (startingLoc < 0) startingLoc = 0;
                currentLocationIndex = startingLoc + firstColMiddleColIndex;
                offset.y = 0;

            }
            else
            {
                currentLocationIndex = firstColMiddleColIndex;
                offset = new Vector2(0, 0);

            }
        }
        else
        {

            if(zoneIndex > -1)
            {
                // An explicit zone index takes precedence over the startLoc row, but offset.y
                // still follows startLoc below, so the generated rows depend on startLoc.
                currentLocationIndex = zoneIndex;
            } else
            {
                int startingLoc = startLoc * NumColumns; // getting our starting adventure level
                currentLocationIndex = startingLoc + firstColMiddleColIndex;
            }
            

            // Stored so a later Reset(-1) or Prestige goes back to this level.
            chosenStartLoc = startLoc;

            offset = new Vector2(0, startLoc);

        }

        // A new state object is created before the map is rebuilt; SetLocation at the end of
        // LoadLocations fills it with the starting tile's data.
        locationStateContext.state = new LocationState();

        LoadLocations();
    }

    /// <summary>
    /// Empties the per-map dictionaries and destroys every tile, ground and detail object.
    /// MapObjects, MapObjectInstances and EventCompletionCounts are not cleared and carry over into
    /// the next map.
    /// </summary>
    private void ClearLocations()
    {
        LocationDataDict.Clear();
        Locations.Clear();

        // Children are walked from last to first; Destroy only takes effect at the end of the
        // frame, so the indices stay valid during the loop.
        for (int i = TerrainButtonWrapper.childCount - 1; i >= 0; i--)
        {
            Destroy(TerrainButtonWrapper.GetChild(i).gameObject);
        }

        for (int i = TerrainGroundContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(TerrainGroundContainer.GetChild(i).gameObject);
        }

        for (int i = TerrainDetailContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(TerrainDetailContainer.GetChild(i).gameObject);
        }

        LocationDetailGraphics.Clear();
        LocationGroundGraphics.Clear();

        LocationTiles.Clear();
        TerrainGroundLayers.Clear();
        TerrainDetailLayers.Clear();
        EventLocationData.Clear();
        MapHeights.Clear();
        CleanLocations.Clear();

        EventInstances.Clear();



    }

    /// <summary>
    /// Rebuilds the map from scratch: it clears, copies act data, creates the layers, copies event
    /// data, generates NumRows rows from the current offset, then enters currentLocationIndex.
    /// Reset must set offset and currentLocationIndex first, and the start tile's row must be among
    /// the generated rows, or the LocationTiles lookup in SetLocation throws.
    /// </summary>
    public void LoadLocations()
    {
        ClearLocations();

        // Load Location Grids

        for(int i = 0; i < ActList.Count; i++)
        {
            // One list per act, keyed by position in ActList, so GetActByLevel's result indexes
            // both ActList and this dictionary.
            LocationDataDict.Add(i, new List<LocationData>());
            for (int j = 0; j < ActList[i].baseLocationDataList.Count; j++)
            {
                // trying to create a scriptable object instance from the global instance fur some reason keeps changing the global instance.  
                // This was the best solution i could think to have fully working instances with independent variables with no casting
                BaseLocationData baseLocationData = ScriptableObject.CreateInstance<BaseLocationData>();
                // Each tile type gets its own BaseLocationData instance initialised from the
                // asset, so later changes to a map copy do not reach the shared asset.
                baseLocationData.init(ActList[i].baseLocationDataList[j]);
                LocationData newData = ScriptableObject.CreateInstance<LocationData>();
                newData.baseLocationData = baseLocationData;
                LocationDataDict[i].Add(newData);
            }
        }

        // Create Layers
        int locationTypeCount = Enum.GetValues(typeof(LocationType)).GetLength(0);
        // Layers are created in enum order, so TerrainGroundLayers[i] and TerrainDetailLayers[i]
        // belong to the type (LocationType)i; AddTile relies on this when matching a tile's ground
        // type.
        for (int i = 0; i < locationTypeCount; i++)
        {
            GameObject groundLayer = Instantiate(TerrainLayerPrefab);
            groundLayer.name = ((LocationType)i).ToString();
            TerrainGroundLayers.Add(groundLayer);
            groundLayer.transform.SetParent(TerrainGroundContainer, false);
            // In a UI hierarchy earlier siblings draw first, so the ShallowWater layer is moved to
            // the front and rendered beneath every other type.
            if (i == (int)LocationType.ShallowWater)
            {
                groundLayer.transform.SetAsFirstSibling();
            }
            else
            {
                groundLayer.transform.SetAsLastSibling();

            }

            GameObject detailLayer = Instantiate(TerrainLayerPrefab);
            detailLayer.name = ((LocationType)i).ToString();
            TerrainDetailLayers.Add(detailLayer);
            detailLayer.transform.SetParent(TerrainDetailContainer, false);
            if (i == (int)LocationType.ShallowWater)
            {
                detailLayer.transform.SetAsFirstSibling();
            }
            else
            {
                detailLayer.transform.SetAsLastSibling();

            }

        }

        // Load Event Data

        for (int i = 0; i < BaseEventLocationDataList.Count; i++)
        {
            // trying to create a scriptable object instance from the global instance fur some reason keeps changing the global instance.  
            // This was the best solution i could think to have fully working instances with independent variables with no casting
            BaseLocationData baseLocationData = ScriptableObject.CreateInstance<BaseLocationData>();
            // Same copying as for act data; the order of EventLocationData matches
            // BaseEventLocationDataList, and that order is what the event index in
            // GenerateEventRow refers to.
            baseLocationData.init(BaseEventLocationDataList[i]);
            LocationData newData = ScriptableObject.CreateInstance<LocationData>();
            newData.baseLocationData = baseLocationData;
            EventLocationData.Add(newData);
        }

        // Generate Starting Map Layout
        for (int i = 0; i < NumRows; i++)
        {
            // For each row space create new row 
            GenerateRow();
        }
        // Entering the start tile also generates one more row and scrolls the graphics, so NumRows
        // + 1 rows exist after loading.
        SetLocation(currentLocationIndex);

    }

    /// <summary>
    /// Gets the level by location index
    /// </summary>
    /// <param name="locIndex"></param>
    /// <returns></returns>
    public int LocationLevelFromLocationIndex(int locIndex)
    {
        // Converts a tile index to its level: row minus startRow plus one. With 10 columns and
        // startRow 5, index 55 is row 5 and level 1, and index 49 is row 4 and level 0.
        return (locIndex / ApplicationManager.instance.gameManager.locationManager.NumColumns - startRow) + 1;
    }

    /// <summary>
    /// Returns Location Index from Location level
    /// </summary>
    /// <param name="locLevel"></param>
    /// <returns></returns>
    public int LocationIndexFromLocationLevel( int locLevel )
    {
        // Inverse of LocationLevelFromLocationIndex for the first column only: level 1 with 10
        // columns and startRow 5 gives (1 + 4) * 10 = 50.
        return ( locLevel + startRow - 1 ) * ApplicationManager.instance.gameManager.locationManager.NumColumns;
    }

    #region Encounters
    /// <summary>
    /// Copies the current background into the second renderer, so SetLocation's check finds it
    /// filled, and hides the zone border during the encounter.
    /// </summary>
    private void StartedEncounter()
    {
        LocationBackground2SpriteRenderer.sprite = LocationBackgroundSpriteRenderer.sprite;
        HideZoneBorder();
    }


    /// <summary>
    /// Handles the CompletedZone event: it stops the timer and, if the tile carries an event,
    /// counts the completion, restores the tile's saved ordinary data and destroys the event
    /// graphic. A null payload means the current tile; any other string must parse as an integer,
    /// or int.Parse throws.
    /// </summary>
    private void CompletedZone(string sLocationIndex)
    {
        StopZoneTimer();

        int locationIndex = currentLocationIndex;
        if(sLocationIndex != null)
        {
            locationIndex = int.Parse(sLocationIndex);
        }

        //If this tile has an event
        if (Locations[locationIndex].data.hasEvent)
        {
            // This count is what stops GenerateEventRow from placing a new random event on this
            // tile later.
            if(!EventCompletionCounts.ContainsKey(locationIndex))
            {
                EventCompletionCounts.Add(locationIndex, 1);
            } else
            {
                EventCompletionCounts[locationIndex] = EventCompletionCounts[locationIndex] + 1;
            }

            // These lookups throw KeyNotFoundException unless AddEventTile or AddTradePostTile
            // created CleanLocations and EventInstances entries for this index.
            LocationButton locButton = LocationTiles[locationIndex].GetComponent<LocationButton>();
            locButton.data = CleanLocations[locationIndex];

            Locations[locationIndex].data = locButton.data;

            // The event object is removed from the dictionary before it is destroyed, so a later
            // AddEventTile on this index can add a fresh entry.
            GameObject eventObj = EventInstances[locationIndex];
            EventInstances.Remove(locationIndex);
            Destroy(eventObj);
        }
    }
    #endregion

    #region Set Location

    /// <summary>
    /// Sets current location.
    /// </summary>
    /// <param name="index">Index Of LocationList to set as current location</param>
    public void SetLocation(int index)
    {
        // Enters the tile at index: it saves the tile, blocks locked castles, updates music, state
        // and backgrounds, appends a row and scrolls all graphics one cell down, then records the
        // highest level and fires EnteredZone. The tile must already exist in LocationTiles.
        ApplicationManager.instance.serverManager.SaveCurrentZone(index);

        int level = LocationLevelFromLocationIndex(index);

        // Only an unfinished camp whose name marks it as a castle is gated; once the castle unlock
        // task for this level is done, entry is free.
        if(ApplicationManager.instance.gameManager.progressManager.LocationToCampName.ContainsKey(index) && !ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Contains(ApplicationManager.instance.gameManager.progressManager.LocationToCampName[index]) && isCastle(index))
        {
            if(!ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Contains("CastleUnlock"+ level))
            {
                if(ApplicationManager.instance.gameManager.keyManager.numKeys < ApplicationManager.instance.gameManager.keyManager.castleKeyCost)
                {
                    // Without enough keys the player retreats, and the method returns before
                    // currentLocationIndex or the map changes.
                    ApplicationManager.instance.gameManager.playerManager.Retreat("way_is_locked_text", false);
                    return;
                } else
                {
                    // Spending the key and marking the castle unlocked are left to the listeners
                    // of these two events.
                    ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.UsedKey, null);
                    ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.UnlockedCastle, level.ToString());
                }
            }
        }

        locationBorderZoneText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("zone"), false)+ ": " + level.ToString();
        currentLocationIndex = index;

        // Forts and castles play the boss track; every other tile plays the adventuring track.
        if (isCastle(currentLocationIndex) || isFort(currentLocationIndex))
        {
            ApplicationManager.instance.audioManager.PlayMusic(MusicType.Boss);
        }
        else
        {
            ApplicationManager.instance.audioManager.PlayMusic(MusicType.Adventuring);
        }

        // CreateCharacter UI 
        LocationButton locButton = LocationTiles[index].GetComponent<LocationButton>();

        ((LocationState)locationStateContext.state).SetLocationData(locButton.data);

        LocationBackgroundSpriteRenderer.sprite = locButton.data.baseLocationData.LocationBackground;

        // Setting background sprite
        if (LocationBackground2SpriteRenderer.sprite == null)
        {
            // The second renderer is filled only the first time; after that, each move shows the
            // zone border instead, and StartedEncounter later hides it and copies the new
            // background across.
            LocationBackground2SpriteRenderer.sprite = LocationBackgroundSpriteRenderer.sprite;
        }
        else
        {
            ShowZoneBorder();
        }

        //Setting water overlay
        if (locButton.data.baseLocationData.type == LocationType.DeepWater || locButton.data.baseLocationData.type == LocationType.ShallowWater)
        {
            WaterForeground.gameObject.SetActive(true);
        }
        else
        {
            WaterForeground.gameObject.SetActive(false);
        }

        //Setting Blood Moon overlay
        if(isBloodMoon)
        {
            BloodMoonForeground.gameObject.SetActive(true);
        } else
        {
            BloodMoonForeground.gameObject.SetActive(false);
        }

        //Generate a Random Row
        GenerateRow();

        // Find the objects that are now offscreen beyond the first level
        List<int> removeIndex = new List<int>();
        // Every tracked ground graphic moves down one cell, including the row GenerateRow just
        // added. Keys to remove are collected in a list because a dictionary cannot be changed
        // while its keys are enumerated.
        foreach (int key in LocationGroundGraphics.Keys)
        {
            GameObject go = LocationGroundGraphics[key];
            if (go != null)
            {
                go.transform.localPosition = new Vector2(go.transform.localPosition.x, go.transform.localPosition.y - LocationCellSize);
                if (go.transform.localPosition.y < 0)
                {
                    removeIndex.Add(key);
                }
            }

        }
        // Remove the Objects that are no longer visible on the ground layer
        foreach (int i in removeIndex)
        {
            // Destroying the graphic also drops its key, so later passes do not move an object
            // that is awaiting destruction.
            Destroy(LocationGroundGraphics[i]);
            LocationGroundGraphics.Remove(i);
        }
        removeIndex.Clear();

        // Find the objects that are now offscreen beyond the first level
        foreach (int key in LocationDetailGraphics.Keys)
        {
            List<GameObject> locGOs = LocationDetailGraphics[key];
            if (locGOs != null && locGOs.Count > 0)
            {
                foreach (GameObject go in locGOs)
                {
                    go.transform.localPosition = new Vector2(go.transform.localPosition.x, go.transform.localPosition.y - LocationCellSize);
                }
                // A tile's detail graphics share one position, so the first item decides whether
                // the whole list is culled.
                if (locGOs[0].transform.localPosition.y < 0)
                {
                    removeIndex.Add(key);
                }
            }
        }
        // Remove the Objects that are no longer visible on the detail layer
        foreach (int i in removeIndex)
        {
            for (int j = LocationDetailGraphics[i].Count - 1; j >= 0; j--)
            {
                Destroy(LocationDetailGraphics[i][j]);
            }
            LocationDetailGraphics.Remove(i);
        }

        // Draw Route
        ApplicationManager.instance.gameManager.routeManager.DrawState();

        // Only a new record triggers the server save.
        if (level > highestLevelReached)
        {
            highestLevelReached = level;
            ApplicationManager.instance.serverManager.SetHighestLevelReached(highestLevelReached);
        }

        // Trigger Entered Zone
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.EnteredZone, currentLocationIndex.ToString());
    }

    /// <summary>
    /// These read the current tile's data, which may be event, fort, castle or trade post data when
    /// such a tile replaced the terrain entry.
    /// </summary>
    public List<CreatureSpawnData> GetCurrentLocationCreatures()
    {
        return Locations[currentLocationIndex].data.baseLocationData.creaturePool;
    }

    public List<CreatureSpawnData> GetCurrentLocationBoss()
    {
        return Locations[currentLocationIndex].data.baseLocationData.bossPool;
    }

    public List<EventSpawnData> GetCurrentLocationEvents()
    {
        return Locations[currentLocationIndex].data.baseLocationData.eventPool;
    }

    #endregion 

    #region Map Generation
    /// <summary>
    /// Converts a generation row to a level: with startRow 5, row 5 is level 1; offsetByLevel is
    /// its inverse.
    /// </summary>
    private int levelByOffset(Vector2 offset)
    {
        return (int)offset.y - (startRow - 1);
    }

    private int offsetByLevel(int level)
    {
        return level + (startRow - 1);
    }

    /// <summary>
    /// Generates the next row up: heights for it and its neighbours, one tile per column, then
    /// special and event tiles, and finally it trims the oldest row of buttons.
    /// </summary>
    public void GenerateRow()
    {
        // Create the next row
        offset.y += 1;
        // Determine offset as a level
        int level = levelByOffset(offset);

        int actIndex = GetActByLevel(level);

        // AnalyzeTile compares each tile with the rows below and above, so those heights are
        // generated now; rows already in MapHeights are skipped.
        GenerateMapHeights(actIndex, (int)offset.y - 1);
        GenerateMapHeights(actIndex, (int)offset.y);
        GenerateMapHeights(actIndex, (int)offset.y + 1);

        for (int i = 0; i < NumColumns; i++)
        {
            // Tile index for column i of the new row; for example, row 12 with 10 columns gives
            // indices 120 to 129.
            int locIndex = (int)offset.y * NumColumns + i;

            AddTile(actIndex, locIndex);
        }
        // Runs after AddTile, so every tile of the row is already in LocationTiles and Locations
        // before it is replaced.
        GenerateEventRow();

        // Remove offscreen tiles
        if (TerrainButtonWrapper.childCount >= (NumRows + 1) * NumColumns)
        {
            // New buttons are inserted as first siblings, so the oldest row sits at the end. With
            // 18 rows and 10 columns, once there are 190 or more children the ten at positions 180
            // to 189 are destroyed; Destroy is deferred, so the positions stay valid within the
            // loop.
            for (int i = 0; i < NumColumns; i++)
            {
                GameObject itemToRemove = TerrainButtonWrapper.GetChild(NumRows * NumColumns + i).gameObject;

                Destroy(itemToRemove);
            }
        }
    }

    /// <summary>
    /// Fills MapHeights for one row from one noise sample per column; a row counts as done when its
    /// first column is present.
    /// </summary>
    private void GenerateMapHeights(int actIndex, int row)
    {
        int locIndex = row * NumColumns;
        if (!MapHeights.ContainsKey(locIndex))
        {
            float[,] terrainNoiseMap = GetNoiseMap(actIndex, row);
            for (int i = 0; i < NumColumns; i++)
            {
                locIndex = (row) * NumColumns + i;

                int height = GetHeightIndexByAltitude(terrainNoiseMap[i, 0],actIndex);

                // A row whose level, or whose next level, is a castle level never gets height
                // index 0; it is raised to 1. For castle level 29 this applies to levels 28 and
                // 29.
                if(isCastleLevel(LocationLevelFromLocationIndex(locIndex)) || isCastleLevel(LocationLevelFromLocationIndex(locIndex + NumColumns)))
                {
                    if(height == 0)
                    {
                        height++;
                    }
                }

                if (!MapHeights.ContainsKey(locIndex))
                {
                    MapHeights.Add(locIndex, height);
                }

            }

        }
    }

    /// <summary>
    /// Samples a NumColumns-by-1 noise strip for a row with the act's noise settings and the shared
    /// seed; the row number is added to the act's offset to shift the sample along y.
    /// </summary>
    public float[,] GetNoiseMap(int actIndex, int row)
    {
        return NoiseUtil.GenerateNoiseMap(NumColumns, 1, baseSeed, ActList[actIndex].noiseData.noiseScale, ActList[actIndex].noiseData.octaves, ActList[actIndex].noiseData.persistance, ActList[actIndex].noiseData.lacunarity, new Vector2(0, row) + ActList[actIndex].noiseData.offset, NoiseUtil.NormalizeMode.Global);

    }

    /// <summary>
    /// Recomputes a tile's height index straight from the noise, without MapHeights and without the
    /// castle-row raise applied in GenerateMapHeights.
    /// </summary>
    public int GetTerrainIndexByLocationIndex(int locIndex)
    {
        int level = LocationLevelFromLocationIndex(locIndex);
        int actIndex = GetActByLevel(level);
        // offsetByLevel of this level gives back locIndex / NumColumns, which is the tile's own
        // row.
        float[,] terrainNoiseMap = GetNoiseMap(actIndex, offsetByLevel(level));  // a little odd but yletss us a new row from the noise map function
        int column = locIndex % NumColumns;
        return GetHeightIndexByAltitude(terrainNoiseMap[column, 0],actIndex);

    }
    /// <summary>
    /// Places special and event tiles on the newest row and re-creates registered map objects
    /// there; rows up to startRow are skipped.
    /// </summary>
    public void GenerateEventRow()
    {
        //Skip Event Gen for starting rows
        if (offset.y <= startRow)
        {
            return;
        }

        List <float[,]> eventMaps = new List<float[,]>();
        // Each event type gets its own seed: baseSeed + 1000 for the first, + 1001 for the second,
        // and so on. Dynamic ones also add the current clock minute, so their placement depends on
        // when the row is generated.
        int mapSeedOffset = 1000;
        foreach (LocationData data in EventLocationData)
        {
            NoiseData eventNoiseData = data.baseLocationData.noiseData;
            if (eventNoiseData.dynamic)
            {
                eventMaps.Add(NoiseUtil.GenerateNoiseMap(NumColumns, 1, baseSeed + mapSeedOffset+ System.DateTime.Now.Minute, eventNoiseData.noiseScale, eventNoiseData.octaves, eventNoiseData.persistance, eventNoiseData.lacunarity, offset + eventNoiseData.offset, NoiseUtil.NormalizeMode.Local));
            }
            else
            {
                eventMaps.Add(NoiseUtil.GenerateNoiseMap(NumColumns, 1, baseSeed + mapSeedOffset, eventNoiseData.noiseScale, eventNoiseData.octaves, eventNoiseData.persistance, eventNoiseData.lacunarity, offset + eventNoiseData.offset, NoiseUtil.NormalizeMode.Local)); ;
            }
            mapSeedOffset++;
        }

        // Determine offset as a level
        int level = levelByOffset(offset);

        // No Events before this level
        bool spawnEvents = true;
        // Random events are suppressed where (level + 1) % 30 is below NumColumns / 2 + 1. With 10
        // columns the threshold is 6, so levels 0 to 4, 29 to 34, 59 to 64 and so on get none.
        int eventThreshold = NumColumns / 2 + 1;

        if ((level + 1) % 30 < eventThreshold)
        {
            spawnEvents = false;
        }

        for (int i = 0; i < NumColumns; i++)
        {
            int locIndex = (int)offset.y * NumColumns + i;

            // Priority per column is fort, then castle (middle column only), then trade post, then
            // random events, so a special camp tile never also gets a random event.
            bool middleIndex = i == NumColumns / 2;
            if (isFort(locIndex))
            {
                AddFortTile(locIndex);
            } else if (isCastle(locIndex) && middleIndex == true)
            {
                AddCastleTile(locIndex);
            
            } else if (isTradePost(locIndex))
            {
                AddTradePostTile(locIndex);


            } else if (spawnEvents)
            {
                int eventIndex = 0;
                foreach (float[,] eventMap in eventMaps)
                {
                    // The first event map whose value lies strictly between 0 and that event's
                    // spawn threshold wins, provided the tile has no event yet and its terrain
                    // type is not in the event's restrictions.
                    if (!Locations[locIndex].data.hasEvent && eventMap[i, 0] > 0.0f && eventMap[i, 0] < EventLocationData[eventIndex].baseLocationData.spawnThreshold)
                    {
                        // if this was already completed once
                        if(EventCompletionCounts.ContainsKey(locIndex))
                        {
                            // A tile that has completed an event before is never given another
                            // one.
                            continue;
                        } else
                        {
                            if (!EventLocationData[eventIndex].baseLocationData.spawnRestrictions.Contains(Locations[locIndex].data.baseLocationData.type))
                            {
                                AddEventTile(locIndex, eventIndex);
                                break;
                            }
                        }

                       
                    }
                    eventIndex++;
                }

            }

            // A registered map object is rebuilt on every pass over its tile; any previous
            // instance is destroyed first, so there is at most one per tile.
            if (MapObjects.ContainsKey(locIndex))
            {

                if(MapObjectInstances.ContainsKey(locIndex))
                {
                    GameObject oldObj = MapObjectInstances[locIndex];
                    if (oldObj != null)
                    {
                        Destroy(oldObj);
                    }
                    MapObjectInstances.Remove(locIndex);
                }
                
                GameObject mapObj = Instantiate(MapObjects[locIndex]);
                mapObj.transform.SetParent(LocationTiles[locIndex].transform, false);

                MapObjectInstances.Add(locIndex, mapObj);

            }
        }
    }

    /// <summary>
    /// Camp tiles are recognised by substring in the progress manager's camp name, so any name
    /// containing "TradePost" counts; isFort and isCastle work the same way with "Fort" and
    /// "Castle".
    /// </summary>
    public bool isTradePost(int locIndex)
    {
        if (ApplicationManager.instance.gameManager.progressManager.LocationToCampName.ContainsKey(locIndex))
        {
            if (ApplicationManager.instance.gameManager.progressManager.LocationToCampName[locIndex].Contains("TradePost"))
            {
                return true;
            }
        }

        return false;
    }

    public bool isFort(int locIndex)
    {

        if (ApplicationManager.instance.gameManager.progressManager.LocationToCampName.ContainsKey(locIndex))
        {
            if (ApplicationManager.instance.gameManager.progressManager.LocationToCampName[locIndex].Contains("Fort"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True for levels 29, 59, 89 and every 30th level after; also true for -1, since -30 % 30 is
    /// 0.
    /// </summary>
    public bool isCastleLevel(int level)
    {
        return (level - 29) % 30 == 0;
    }

    public bool isCastle(int locIndex)
    {
        if (ApplicationManager.instance.gameManager.progressManager.LocationToCampName.ContainsKey(locIndex))
        {
            if (ApplicationManager.instance.gameManager.progressManager.LocationToCampName[locIndex].Contains("Castle"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds the tile to the map
    /// </summary>
    /// <param name="actIndex"></param>
    /// <param name="locationIndex"></param>
    public void AddTile(int actIndex, int locationIndex)
    {

        // Neighbour heights must already be in MapHeights for this tile's row and for the rows
        // above and below it.
        TileAnalysis analysis;
        AnalyzeTile(locationIndex, out analysis);

        Sprite[] sprite = GetSpriteByLocationIndex(actIndex, locationIndex, analysis);



        // The height index selects the entry within the act's location data and thus the tile's
        // ground type.
        int heightIndex = MapHeights[locationIndex];


        // Add Ground Tile
        GameObject go = Instantiate(TileButtonPrefab);

        // The ground type comes from the unshifted act, while GetSpriteByLocationIndex may use the
        // next act on castle levels.
        LocationType groundType = LocationDataDict[actIndex][heightIndex].baseLocationData.type;

        go.transform.SetParent(TerrainButtonWrapper, false);
        // Inserting as first sibling keeps newer rows at the front of the wrapper, which
        // GenerateRow's trimming depends on.
        go.transform.SetAsFirstSibling();
        // Only the layer matching the ground type receives graphics; the loop breaks after it.
        for (int i = 0; i < TerrainGroundLayers.Count; i++)
        {
            LocationType locType = (LocationType)i;
            if (locType == groundType)
            {
                // Ground Layer
                GameObject groundGO = Instantiate(TileGraphicPrefab);
                groundGO.GetComponent<Image>().color = LocationDataDict[actIndex][heightIndex].baseLocationData.tileBGColor;
                groundGO.transform.GetChild(0).GetComponent<Image>().sprite = sprite[0];

                groundGO.transform.SetParent(TerrainGroundLayers[i].transform, false);
                groundGO.transform.SetAsFirstSibling();
                // Columns run right to left: with 10 columns and 32-pixel cells, column 0 sits at
                // x = 304 and column 9 at x = 16. y is the row's distance above the current level
                // plus one, in cells.
                groundGO.transform.localPosition = new Vector2((-(locationIndex % NumColumns) * LocationCellSize) + (NumColumns * LocationCellSize) - 16, offset.y * LocationCellSize - ((currentLevel) * LocationCellSize) + LocationCellSize);
                TransformTile(groundGO.transform.GetChild(0), analysis);

                // Corner pieces are added only for the height indices equal to the ShallowWater
                // and Land enum values.
                if(heightIndex == (int)LocationType.ShallowWater || heightIndex == (int)LocationType.Land)
                {
                    AddCornerGraphics(groundGO, analysis, actIndex, heightIndex);
                }


                if (!LocationGroundGraphics.ContainsKey(locationIndex))
                {
                    LocationGroundGraphics.Add(locationIndex, groundGO);
                }

                // Detail Layer
                if (sprite[1] != null)
                {

                    GameObject detailTile = Instantiate(TileDetailPrefab);

                    detailTile.transform.GetChild(0).GetComponent<Image>().sprite = sprite[1];
                    detailTile.transform.SetParent(TerrainDetailLayers[i].transform, false);
                    detailTile.transform.SetAsFirstSibling();
                    detailTile.transform.localPosition = new Vector2((-(locationIndex % NumColumns) * LocationCellSize) + (NumColumns * LocationCellSize) - 16, offset.y * LocationCellSize - ((currentLevel) * LocationCellSize) + LocationCellSize);

                    if (!LocationDetailGraphics.ContainsKey(locationIndex))
                    {
                        List<GameObject> goList = new List<GameObject>();
                        goList.Add(detailTile);
                        LocationDetailGraphics.Add(locationIndex, goList);
                    }
                    else if (LocationDetailGraphics[locationIndex] != null)
                    {
                        LocationDetailGraphics[locationIndex].Add(detailTile);
                    }
                    else
                    {
                        List<GameObject> goList = new List<GameObject>();
                        goList.Add(detailTile);
                        LocationDetailGraphics[locationIndex] = goList;
                    }

                }


                break;
            }
        }

        LocationButton locButton = go.GetComponent<LocationButton>();

        locButton.SetLocationData(LocationDataDict[actIndex][heightIndex]);

        locButton.locationIndex = locationIndex;


        // Dictionary.Add throws if this index already has a tile, so a row cannot be generated
        // twice without ClearLocations.
        LocationTiles.Add(locationIndex, go);

        Locations.Add(locationIndex, new Location(LocationDataDict[actIndex][heightIndex]));
    }

    /// <summary>
    /// Fills the analysis for one tile. Screen left corresponds to index + 1 and screen right to
    /// index - 1, because columns are drawn right to left; up is + NumColumns.
    /// </summary>
    private void AnalyzeTile(int locationIndex, out TileAnalysis tileAnalysis)
    {
        int heightIndex = MapHeights[locationIndex];
        tileAnalysis = new TileAnalysis();

        // Edge neighbours are read without a key check, so a missing row throws
        // KeyNotFoundException.
        if (MapHeights[locationIndex + NumColumns] < heightIndex)
        {
            tileAnalysis.topLess = true;
            tileAnalysis.neighborLowerCount++;
        }


        if (MapHeights[locationIndex - 1] < heightIndex)
        {
            tileAnalysis.rightLess = true;
            tileAnalysis.neighborLowerCount++;
        }

        if (MapHeights[locationIndex + 1] < heightIndex)
        {
            tileAnalysis.leftLess = true;
            tileAnalysis.neighborLowerCount++;
        }

        if (MapHeights[locationIndex - (NumColumns)] < heightIndex)
        {
            tileAnalysis.botLess = true;
            tileAnalysis.neighborLowerCount++;
        }

        // Diagonals are checked before they are read: c1 is up-left, c2 up-right, c3 down-left and
        // c4 down-right on screen.
        if (MapHeights.ContainsKey(locationIndex + NumColumns + 1))
        {
            if (MapHeights[locationIndex + NumColumns + 1] < heightIndex)
            {
                tileAnalysis.c1Less = true;
                tileAnalysis.cornerLowerCount++;
                // Less2 marks a drop of two or more height steps, for example height 3 next to
                // height 1.
                if (MapHeights[locationIndex + NumColumns + 1] < heightIndex - 1)
                {
                    tileAnalysis.c1Less2 = true;
                }
            }
        }

        if (MapHeights.ContainsKey(locationIndex + NumColumns - 1))
        {
            if (MapHeights[locationIndex + NumColumns - 1] < heightIndex)
            {
                tileAnalysis.c2Less = true;
                tileAnalysis.cornerLowerCount++;
                if (MapHeights[locationIndex + NumColumns - 1] < heightIndex - 1)
                {
                    tileAnalysis.c2Less2 = true;
                }
            }
        }

        if (MapHeights.ContainsKey(locationIndex - NumColumns + 1))
        {
            if (MapHeights[locationIndex - NumColumns + 1] < heightIndex)
            {
                tileAnalysis.c3Less = true;
                tileAnalysis.cornerLowerCount++;
                if (MapHeights[locationIndex - NumColumns + 1] < heightIndex - 1)
                {
                    tileAnalysis.c3Less2 = true;
                }
            }
        }

        if (MapHeights.ContainsKey(locationIndex - NumColumns - 1))
        {
            if (MapHeights[locationIndex - NumColumns - 1] < heightIndex)
            {
                tileAnalysis.c4Less = true;
                tileAnalysis.cornerLowerCount++;
                if (MapHeights[locationIndex - NumColumns - 1] < heightIndex - 1)
                {
                    tileAnalysis.c4Less2 = true;
                }
            }
        }
    }

    /// <summary>
    /// Orients the ground sprite so its lower edges face the lower neighbours. Unchanged sprites
    /// have the top edge lower for one neighbour, top and right for two adjacent ones, top and
    /// bottom for a straight pair, and top, left and right for three.
    /// </summary>
    private void TransformTile(Transform go, TileAnalysis tileAnalysis)
    {

        // if only one less than rotate
        switch (tileAnalysis.neighborLowerCount)
        {
            // A lower top needs no change; a lower left turns 90 degrees, a lower right -90 and a
            // lower bottom 180.
            case 1:
                if (tileAnalysis.leftLess)
                {
                    go.Rotate(new Vector3(0, 0, 90));
                }
                else if (tileAnalysis.rightLess)
                {
                    go.Rotate(new Vector3(0, 0, -90));
                }
                else if (tileAnalysis.botLess)
                {
                    go.Rotate(new Vector3(0, 0, 180));
                }
                break;
            // Top-right and top-bottom pairs need no change; the other pairs are mirrored or
            // rotated into place.
            case 2:
                if (tileAnalysis.topLess && tileAnalysis.leftLess)
                {
                    go.localScale = new Vector3(-1, 1, 1);
                }
                else if (tileAnalysis.botLess && tileAnalysis.leftLess)
                {
                    go.localScale = new Vector3(-1, -1, 1);

                }
                else if (tileAnalysis.botLess && tileAnalysis.rightLess)
                {
                    go.localScale = new Vector3(1, -1, 1);

                }
                else if (tileAnalysis.leftLess && tileAnalysis.rightLess)
                {
                    go.Rotate(new Vector3(0, 0, -90));
                }
                break;
            // The unrotated sprite has its raised side at the bottom; the one side that is not
            // lower decides the flip or rotation.
            case 3:
                if (!tileAnalysis.topLess)
                {
                    go.localScale = new Vector3(1, -1, 1);

                }
                else if (!tileAnalysis.leftLess)
                {
                    go.Rotate(new Vector3(0, 0, -90));
                }
                else if (!tileAnalysis.rightLess)
                {
                    go.Rotate(new Vector3(0, 0, 90));
                }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Adds a quarter-size corner piece on each lower diagonal that the edge sprite does not
    /// already show. A piece is drawn when neither adjacent edge is lower, or when the diagonal is
    /// two or more steps lower; in that case it uses the next lower height's corner sprite and is
    /// placed behind the tile's own child.
    /// </summary>
    private void AddCornerGraphics(GameObject parentTile, TileAnalysis tileAnalysis, int actIndex, int heightIndex)
    {
        // Check Border Corners first 
        if (tileAnalysis.cornerLowerCount > 0)
        {
            // Corner 1
            if (tileAnalysis.c1Less)
            {
                if ((!tileAnalysis.topLess && !tileAnalysis.leftLess) || tileAnalysis.c1Less2 == true)
                {
                    GameObject go = Instantiate(TileCornerPrefab, parentTile.transform);

                    if (tileAnalysis.c1Less2)
                    {
                        go.transform.SetAsFirstSibling();

                        // heightIndex - 1 is valid here because c1Less2 requires a diagonal height
                        // below heightIndex - 1, which must then be at least 0. Corner sprites are
                        // always groundSprites[1] of the source data.
                        go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex-1].groundSprites[1];

                    } else
                    {
                        go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[1];
                    }

                    // Each corner sits 8 pixels from the centre toward its diagonal; the scale
                    // mirrors the shared piece, and the up-right corner is left unmirrored.
                    go.transform.localPosition = new Vector2(-8, 8);
                    go.transform.localScale = new Vector2(-1, 1);
                }
            }
            // Corner 2
            if (tileAnalysis.c2Less)
            {
                if ((!tileAnalysis.topLess && !tileAnalysis.rightLess) || tileAnalysis.c2Less2 == true)
                {
                    GameObject go = Instantiate(TileCornerPrefab, parentTile.transform);

                    if (tileAnalysis.c2Less2)
                    {
                        go.transform.SetAsFirstSibling();
                        go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex - 1].groundSprites[1];
                    }
                    else
                    {
                        go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[1];
                    }
                    go.transform.localPosition = new Vector2(8, 8);

                }
            }
            // Corner 3
            if (tileAnalysis.c3Less)
            {
                if ((!tileAnalysis.botLess && !tileAnalysis.leftLess) || tileAnalysis.c3Less2 == true)
                {
                    GameObject go = Instantiate(TileCornerPrefab, parentTile.transform);

                    if (tileAnalysis.c3Less2)
                    {
                        go.transform.SetAsFirstSibling();
                        go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex - 1].groundSprites[1];

                    }
                    else
                    {
                        go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[1];
                    }

                    go.transform.localPosition = new Vector2(-8, -8);


                    go.transform.localScale = new Vector2(-1, -1);

                }
            }
                if (tileAnalysis.c4Less)
                {
                    if ((!tileAnalysis.botLess && !tileAnalysis.rightLess) || tileAnalysis.c4Less2 == true)
                    {
                        GameObject go = Instantiate(TileCornerPrefab, parentTile.transform);

                    if (tileAnalysis.c4Less2)
                    {
                        go.transform.SetAsFirstSibling();
                        go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex - 1].groundSprites[1];

                    }
                    else
                    {
                        go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[1];
                    }

                    go.transform.localPosition = new Vector2(8, -8);

                        go.transform.localScale = new Vector2(1, -1);

                    }
                }
               
            }



    }

    /// <summary>
    /// Turns a generated tile into a random-event tile: it hides the tile's detail graphics, saves
    /// a copy of its ordinary data in CleanLocations, gives the button the event data and puts the
    /// event prefab on the tile. CleanLocations.Add and EventInstances.Add throw if the index
    /// already has an entry.
    /// </summary>
    public void AddEventTile(int locationIndex, int eventIndex)
    {

        if (LocationDetailGraphics.ContainsKey(locationIndex))
        {
            foreach (GameObject go in LocationDetailGraphics[locationIndex])
            {
                go.SetActive(false);
            }
        }
        // Add event prefab
        GameObject eventGO = Instantiate(EventLocationData[eventIndex].baseLocationData.eventPrefab);
        LocationButton locButton = LocationTiles[locationIndex].GetComponent<LocationButton>();


        // A separate copy is made so that CompletedZone can restore the tile after
        // SetEventLocationData changes the button's data.
        LocationData cleanData = ScriptableObject.CreateInstance<LocationData>();
        cleanData.prefix = locButton.data.prefix;
        cleanData.suffix = locButton.data.suffix;
        cleanData.baseLocationData = ScriptableObject.CreateInstance<BaseLocationData>();
        cleanData.baseLocationData.init(locButton.data.baseLocationData);

        CleanLocations.Add(locationIndex, cleanData);

        locButton.SetEventLocationData(EventLocationData[eventIndex]);

        Locations[locationIndex].data = locButton.data;

        eventGO.transform.SetParent(LocationTiles[locationIndex].transform, false);
        // The sprite is the first detail sprite of the data the button holds after
        // SetEventLocationData.
        eventGO.GetComponent<Image>().sprite = locButton.data.baseLocationData.detailSprites[0];

        EventInstances.Add(locationIndex, eventGO);


    }

    /// <summary>
    /// Registers a prefab for a tile, replacing any previous one, and instantiates it now if the
    /// tile exists; GenerateEventRow re-creates it when the tile's row is built later.
    /// </summary>
    public void AddObjectToMapTile(int locationIndex, GameObject obj)
    {
        RemoveObjectAtMapTile(locationIndex);

        MapObjects.Add(locationIndex, obj);

        if (LocationTiles.ContainsKey(locationIndex) && LocationTiles[locationIndex] != null)
        {
            GameObject mapObj = Instantiate(obj);
            mapObj.transform.SetParent(LocationTiles[locationIndex].transform, false);
            MapObjectInstances.Add(locationIndex, mapObj);
        }
    }

    /// <summary>
    /// Removes the prefab entry and, if present, destroys its live instance; nothing happens when
    /// no prefab is registered.
    /// </summary>
    public void RemoveObjectAtMapTile(int locationIndex)
    {
        if (MapObjects.ContainsKey(locationIndex))
        {
            MapObjects.Remove(locationIndex);
            if(MapObjectInstances.ContainsKey(locationIndex))
            {
                GameObject mapIcon = MapObjectInstances[locationIndex];
                MapObjectInstances.Remove(locationIndex);
                Destroy(mapIcon);

            }
        }
    }

    /// <summary>
    /// Gives the middle tile of a castle row the act's castle data and adds the castle graphic to
    /// the Detail layer, tracked in LocationDetailGraphics so it scrolls and is culled with the
    /// terrain. It saves no clean data and adds no EventInstances entry, so CompletedZone does not
    /// remove it.
    /// </summary>
    public void AddCastleTile(int locationIndex)
    {

        LocationButton locButton = LocationTiles[locationIndex].GetComponent<LocationButton>();

        int actIndex = GetActByLevel(LocationLevelFromLocationIndex(locationIndex));


        LocationData newData = ScriptableObject.CreateInstance<LocationData>();
        // The act's castleData is assigned directly rather than copied the way act and event data
        // are in LoadLocations.
        newData.baseLocationData = ActList[actIndex].castleData;
        locButton.SetLocationData(newData);
        Locations[locationIndex].data = newData;
        GameObject goCastle = Instantiate(ActList[actIndex].castleData.eventPrefab);
        goCastle.transform.SetParent(TerrainDetailLayers[(int)LocationType.Detail].transform, false);
        // Uses the same position formula as AddTile, so the castle lines up with its tile's ground
        // graphic.
        goCastle.transform.localPosition = new Vector2((-(locationIndex % NumColumns) * LocationCellSize) + (NumColumns * LocationCellSize) - 16, offset.y * LocationCellSize - ((currentLevel) * LocationCellSize) + LocationCellSize);

        goCastle.GetComponent<Image>().sprite = ActList[actIndex].castleData.detailSprites[0];

        if (!LocationDetailGraphics.ContainsKey(locationIndex))
        {
            List<GameObject> goList = new List<GameObject>();
            goList.Add(goCastle);
            LocationDetailGraphics.Add(locationIndex, goList);
        }
        else if (LocationDetailGraphics[locationIndex] != null)
        {
            LocationDetailGraphics[locationIndex].Add(goCastle);
        }
        else
        {
            List<GameObject> goList = new List<GameObject>();
            goList.Add(goCastle);
            LocationDetailGraphics[locationIndex] = goList;
        }

    }

    /// <summary>
    /// Works like AddCastleTile but with the act's fortData, and it is not limited to the middle
    /// column.
    /// </summary>
    public void AddFortTile(int locationIndex)
    {

        LocationButton locButton = LocationTiles[locationIndex].GetComponent<LocationButton>();

        int actIndex = GetActByLevel(LocationLevelFromLocationIndex(locationIndex));


        LocationData newData = ScriptableObject.CreateInstance<LocationData>();
        newData.baseLocationData = ActList[actIndex].fortData;
        locButton.SetLocationData(newData);
        Locations[locationIndex].data = newData;
        GameObject goFort = Instantiate(ActList[actIndex].fortData.eventPrefab);
        goFort.transform.SetParent(TerrainDetailLayers[(int)LocationType.Detail].transform, false);
        goFort.transform.localPosition = new Vector2((-(locationIndex % NumColumns) * LocationCellSize) + (NumColumns * LocationCellSize) - 16, offset.y * LocationCellSize - ((currentLevel) * LocationCellSize) + LocationCellSize);

        goFort.GetComponent<Image>().sprite = ActList[actIndex].fortData.detailSprites[0];

        if (!LocationDetailGraphics.ContainsKey(locationIndex))
        {
            List<GameObject> goList = new List<GameObject>();
            goList.Add(goFort);
            LocationDetailGraphics.Add(locationIndex, goList);
        }
        else if (LocationDetailGraphics[locationIndex] != null)
        {
            LocationDetailGraphics[locationIndex].Add(goFort);
        }
        else
        {
            List<GameObject> goList = new List<GameObject>();
            goList.Add(goFort);
            LocationDetailGraphics[locationIndex] = goList;
        }

    }

    /// <summary>
    /// Works like AddEventTile but with a copy of the act's trade post data, and it leaves the
    /// tile's detail graphics visible. The saved clean data and the EventInstances entry let
    /// CompletedZone remove the trade post when the tile's data reports hasEvent.
    /// </summary>
    public void AddTradePostTile(int locationIndex)
    {
        int actIndex = GetActByLevel(LocationLevelFromLocationIndex(locationIndex));

        GameObject eventGO = Instantiate(ActList[actIndex].tradePostData.eventPrefab);
        LocationButton locButton = LocationTiles[locationIndex].GetComponent<LocationButton>();

        LocationData cleanData = ScriptableObject.CreateInstance<LocationData>();
        cleanData.prefix = locButton.data.prefix;
        cleanData.suffix = locButton.data.suffix;
        cleanData.baseLocationData = ScriptableObject.CreateInstance<BaseLocationData>();
        cleanData.baseLocationData.init(locButton.data.baseLocationData);

        CleanLocations.Add(locationIndex, cleanData);

        BaseLocationData baseLocationData = ScriptableObject.CreateInstance<BaseLocationData>();
        baseLocationData.init(ActList[actIndex].tradePostData);
        LocationData newData = ScriptableObject.CreateInstance<LocationData>();
        newData.baseLocationData = baseLocationData;

        locButton.SetEventLocationData(newData);

        Locations[locationIndex].data = locButton.data;

        eventGO.transform.SetParent(LocationTiles[locationIndex].transform, false);
        eventGO.GetComponent<Image>().sprite = locButton.data.baseLocationData.detailSprites[0];

        EventInstances.Add(locationIndex, eventGO);
    }
    /// <summary>
    /// Returns the first band whose start height is above the altitude; with thresholds 0.3, 0.5
    /// and 0.8, an altitude of 0.4 gives 1. An altitude at or above every threshold falls back to
    /// 0.
    /// </summary>
    private int GetHeightIndexByAltitude(float altitude, int actIndex)
    {
        // First compare for the index to see if it's in range
        for (int i = 0; i < ActList[actIndex].textureData.baseStartHeights.Length; i++)
        {
            if (altitude < ActList[actIndex].textureData.baseStartHeights[i])
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Picks a ground sprite and an optional detail sprite for a tile. Height indices 1 and 2
    /// choose a shaped ground sprite from the neighbour analysis; other heights pick one at random.
    /// </summary>
    private Sprite[] GetSpriteByLocationIndex(int actIndex, int locationIndex, TileAnalysis tileAnalysis)
    {
        int heightIndex = MapHeights[locationIndex];
        if (isCastleLevel(LocationLevelFromLocationIndex(locationIndex)))
        {

            // Castle-level rows draw their sprites from the next act, clamped to the last act in
            // ActList.
            actIndex++;
            if (ActList.Count <= actIndex)
            {
                actIndex = ActList.Count-1;
            }
        }
        int totalGroundSprites = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites.Count;
        int totalDetailSprites = ActList[actIndex].baseLocationDataList[heightIndex].detailSprites.Count;

        Sprite[] sprites = new Sprite[2];

        // Shaped sprite indices: no lower neighbours uses 0, one uses 2, two opposite ones 3, two
        // adjacent ones 4, three 5 and four 6. Index 1 is the corner piece used by
        // AddCornerGraphics.
        if(heightIndex == 1 || heightIndex == 2)
        {

            int spriteIndex;

            switch (tileAnalysis.neighborLowerCount)
            {
                case 0:
                    spriteIndex = 0;
                    break;
                case 1:
                    spriteIndex = 2;
                    break;
                case 2:
                    if((tileAnalysis.topLess && tileAnalysis.botLess) || (tileAnalysis.leftLess && tileAnalysis.rightLess))
                    {
                        spriteIndex = 3;
                    } else
                    {
                        spriteIndex = 4;
                    }
                    break;
                default:
                    spriteIndex = tileAnalysis.neighborLowerCount + 2;
                    break;
            }


            sprites[0] = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[spriteIndex];
        } else
        {
            // Set Ground Sprites by height and by terrain config
            sprites[0] = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[UnityEngine.Random.Range(0, totalGroundSprites)];
        }
       

        // Detail Sprites can be null, so it's possible for some tiles to only have a ground sprite

        if (totalDetailSprites > 0)
        {
            // Random.Range with ints excludes the upper bound, so any of the detail sprites may be
            // picked; with none, sprites[1] stays null and AddTile adds no detail graphic.
            sprites[1] = ActList[actIndex].baseLocationDataList[heightIndex].detailSprites[UnityEngine.Random.Range(0, totalDetailSprites)];
        }
        return sprites;
    }

    #endregion



    #region Zone Progress Bar
    /// <summary>
    /// Resets the stored progress and the UI bar and refreshes the level label.
    /// </summary>
    public void ResetZoneProgress()
    {
        zoneProgress = 0.0f;
        ApplicationManager.instance.gameManager.uiManager.CurrentZoneProgress.fillAmount = zoneProgress;
        ApplicationManager.instance.gameManager.uiManager.CurrentLevelText.text = String.Format("Zone Level: {0}", currentLevel.ToString());
    }
    #endregion

    #region Zone Timer

    /// <summary>
    /// Counts from zero toward time seconds; Update stops the timer and fires CompletedZone when
    /// that time is reached.
    /// </summary>
    public void StartZoneTimer(float time)
    {
        zoneTimerMax = time;
        zoneTimer = 0.0f;
        zoneTimerStarted = true;
        ApplicationManager.instance.gameManager.uiManager.ZoneTimerText.gameObject.SetActive(true);


    }

    /// <summary>
    /// Also called by CompletedZone, so a zone completed by any path hides the timer.
    /// </summary>
    public void StopZoneTimer()
    {
        zoneTimer = 0.0f;
        zoneTimerStarted = false;
        ApplicationManager.instance.gameManager.uiManager.ZoneTimerText.gameObject.SetActive(false);


    }

    /// <summary>
    /// Shows index + 2 out of 10, so index 0 displays "2/10"; the bar uses the stored zoneProgress,
    /// which this method does not change.
    /// </summary>
    public void SetEncounterComplete(int index)
    {
        progressText.text = (index + 2).ToString()+"/10";
        ApplicationManager.instance.gameManager.uiManager.CurrentZoneProgress.fillAmount = zoneProgress;
        // The format string has one placeholder, so only the level appears and the second argument
        // is not shown.
        ApplicationManager.instance.gameManager.uiManager.CurrentLevelText.text = String.Format("Zone Level: {0}", currentLevel.ToString(), (index + 2).ToString());

    }
    #endregion
}
