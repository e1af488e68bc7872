/*
 * Keeps the player's chosen path across a grid of location tiles as a map from level to tile
 * index, and draws that path and the next possible steps on the map. Tile indices are laid out row
 * by row, so adding NumColumns to an index gives the tile in the next row, and one less or one
 * more gives its left or right neighbour there. A CompletedZone event, raised elsewhere or by
 * closing the map, starts a wait timer. When it runs out, Update either moves the party to the
 * next route entry or replays the zone. AddLocationToRoute and RemoveFromChosenRoute edit the
 * route and then call DrawState, which rebuilds every highlight and sets which tiles accept a
 * click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RouteManager : MonoBehaviour
{
    public GameObject CanSelectHighlightPrefab;
    public GameObject SelectedHighlightPrefab;
    public GameObject RouteHighlightPrefab;
    public GameObject PartyLocationPrefab;
    public GameObject CompletedLocationPrefab;

    /// <summary>
    /// Holds every highlight object DrawState created; each DrawState destroys and empties it
    /// before drawing again.
    /// </summary>
    public List<GameObject> routeHighlightList = new List<GameObject>();
    public List<GameObject> completedLocationList = new List<GameObject>();
    /// <summary>
    /// Key is a level and value is the tile index chosen for that level; GoToNextLocationInRoute
    /// reads the entry for currentLevel + 1.
    /// </summary>
    public Dictionary<int, int> route = new Dictionary<int, int>();

    /// <summary>
    /// Created once by Reset; DrawState reparents it without a null check, so Reset has to run
    /// before the first DrawState.
    /// </summary>
    public GameObject partyLocationObj;

    public int currentPartyColumn = 4;
    /// <summary>
    /// Decides what happens when the wait timer fires: advance along the route when true, replay
    /// the current zone when false.
    /// </summary>
    public bool isProgressing = true;

    public float nextZoneTimer = 0;
    /// <summary>
    /// Seconds counted from a CompletedZone event before the party moves on.
    /// </summary>
    public float nextZoneWaitTime;
    public bool nextZoneTimerActive = false;

    /// <summary>
    /// Levels between checkpoints; GetRetreatOptions derives its retreat levels from it.
    /// </summary>
    public int checkPointDistance = 10;

    /// <summary>
    /// Used for both diagonal steps; the left one is mirrored by a negative X scale in DrawState.
    /// </summary>
    public Sprite ArrowAngled;
    public Sprite ArrowUp;

    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedZone, CompletedZone);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClosedMap, OnClosedMap);

    }

    void OnClosedMap()
    {
        // Closing the map while idle in the wilds, with a tile picked for the next level and the
        // zone finished, raises CompletedZone so the timer starts as if the zone had just been
        // completed.
        if (!ApplicationManager.instance.gameManager.playerManager.adventuring && ApplicationManager.instance.gameManager.playerManager.isInWilds && HasSelectedRoute() && ApplicationManager.instance.gameManager.locationManager.zoneProgress >= 1)
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedZone, ApplicationManager.instance.gameManager.locationManager.currentLocationIndex.ToString());
        }
    }
    void CompletedZone(string sLocationIndex)
    {
        // The event's location argument is ignored; only the timer is started, and Update does the
        // rest.
        nextZoneTimerActive = true;
    }
    /// <summary>
    /// Makes sure the party marker exists; the location index worked out afterwards stays local to
    /// this method.
    /// </summary>
    public void Reset(int _level = -1)
    {
        if (partyLocationObj == null)
        {
            partyLocationObj = Instantiate(PartyLocationPrefab);
        }

        int locationIndex = 0;
        int level = 1;
        if (_level>-1)
        {
            level = _level;
        }
        if(ApplicationManager.instance.gameManager.locationManager.highestLevelReached > checkPointDistance)
        {
           locationIndex = ApplicationManager.instance.gameManager.locationManager.LocationIndexFromLocationLevel(level);
        }
        if (locationIndex<0)
        {
            locationIndex = 0;
        }

    }

    /// <summary>
    /// Empties the route without redrawing, so highlights stay until the next DrawState.
    /// </summary>
    public void ClearRoute()
    {
        route.Clear();
    }
    /// <summary>
    /// Returns levels the party can retreat to, each one below a multiple of checkPointDistance.
    /// With a distance of 10: below level 15 gives {0}, below 25 gives {0, 9}, below 35 gives {0,
    /// 9, 19}, and from 35 on the last three checkpoints are used.
    /// </summary>
    public int[] GetRetreatOptions()
    {
        int[] routeOptions;
        if(ApplicationManager.instance.gameManager.locationManager.currentLevel < checkPointDistance*1.5f)
        {
            routeOptions = new int[1];
            routeOptions[0] = 0;
            return routeOptions;
        }
        else if (ApplicationManager.instance.gameManager.locationManager.currentLevel < checkPointDistance*2.5f)
        {
            routeOptions = new int[2];
            routeOptions[0] = 0;
            routeOptions[1] = checkPointDistance - 1;
            return routeOptions;
        }
        else if (ApplicationManager.instance.gameManager.locationManager.currentLevel < checkPointDistance * 3.5f)
        {
            routeOptions = new int[3];
            routeOptions[0] = 0;
            routeOptions[1] = checkPointDistance - 1;
            routeOptions[2] = checkPointDistance * 2 - 1;
            return routeOptions;
        }
        else if ( ApplicationManager.instance.gameManager.locationManager.currentLevel >= checkPointDistance * 3.5f)
        {

            // Rounds the level down to a checkpoint; level 47 with distance 10 gives 40, so the
            // options become {19, 29, 39}.
            int checkPointLevel = ApplicationManager.instance.gameManager.locationManager.currentLevel - ApplicationManager.instance.gameManager.locationManager.currentLevel % checkPointDistance;

            routeOptions = new int[3];
            routeOptions[0] = checkPointLevel - checkPointDistance * 2-1;
            routeOptions[1] = checkPointLevel - checkPointDistance-1;
            routeOptions[2] = checkPointLevel - 1;
            return routeOptions;
        }

        routeOptions = new int[0];
        return routeOptions;

    }

    public bool HasSelectedRoute()
    {
        // True only when a tile has been chosen for the level directly after the current one.
        return route.ContainsKey(ApplicationManager.instance.gameManager.locationManager.currentLevel + 1);
    }

    void Update()
    {
        if (route.Count > 0 && HasSelectedRoute())
        {
            int partyOffsetX = 0;
            // Compares the chosen tile with the tile straight above: a smaller index gives an
            // offset of 1, a larger one -1, and the same index 0.
            if (route[ApplicationManager.instance.gameManager.locationManager.currentLevel + 1] < ApplicationManager.instance.gameManager.locationManager.currentLocationIndex + ApplicationManager.instance.gameManager.locationManager.NumColumns)
            {
                partyOffsetX = 1;
            }
            else if (route[ApplicationManager.instance.gameManager.locationManager.currentLevel + 1] > ApplicationManager.instance.gameManager.locationManager.currentLocationIndex + ApplicationManager.instance.gameManager.locationManager.NumColumns)
            {
                partyOffsetX = -1;
            }

            if (ApplicationManager.instance.gameManager.locationManager.zoneProgress < 1 && partyLocationObj!=null)
            {
                // Moves the marker 40 units up, and 40 units sideways times the offset, scaled by
                // zone progress; progress 0.5 with offset -1 places it at (-20, 20).
                partyLocationObj.GetComponent<RectTransform>().localPosition = new Vector3(ApplicationManager.instance.gameManager.locationManager.zoneProgress * 40 * partyOffsetX, ApplicationManager.instance.gameManager.locationManager.zoneProgress * 40, 0);
            }
        }

        if (nextZoneTimerActive)
        {
            // Counts only while active; the timer is cleared before acting, so a later
            // CompletedZone starts again from zero.
            nextZoneTimer += Time.deltaTime;
            if (nextZoneTimer>=nextZoneWaitTime)
            {
                nextZoneTimerActive = false;
                nextZoneTimer = 0;
                if (ApplicationManager.instance.gameManager.routeManager.isProgressing)
                {
                    ApplicationManager.instance.gameManager.routeManager.GoToNextLocationInRoute();
                }
                else
                {
                    //not progressing, replay the current zone
                    ApplicationManager.instance.gameManager.playerManager.ReplayZone();
                }
                
            }
        }
    }

    public void SetProgressMode(bool shouldProgress)
    {
        isProgressing = shouldProgress;
    }

    /// <summary>
    /// Moves the party one level on, using the chosen tile or, when none was chosen, a default that
    /// is then stored in the route.
    /// </summary>
    public void GoToNextLocationInRoute()
    {

        int nextLevel = ApplicationManager.instance.gameManager.locationManager.currentLevel + 1;

        if (!route.ContainsKey(nextLevel))
        {
            // Default step is the tile straight up in the next row.
            int nextLocationIndex = ApplicationManager.instance.gameManager.locationManager.currentLocationIndex + ApplicationManager.instance.gameManager.locationManager.NumColumns;
            if (ApplicationManager.instance.gameManager.locationManager.isCastleLevel(nextLevel))
            {
                // Castle levels instead use the index LocationIndexFromLocationLevel gives plus
                // half the column count, rounded down; with 9 columns that adds 4.
                nextLocationIndex = ApplicationManager.instance.gameManager.locationManager.LocationIndexFromLocationLevel(nextLevel) + ApplicationManager.instance.gameManager.locationManager.NumColumns/2;

            }
            route.Add(nextLevel, nextLocationIndex);
        }

        // The location is set before its state is reset and before Adventure starts, so both work
        // on the new location.
        ApplicationManager.instance.gameManager.locationManager.SetLocation(route[nextLevel]);
        ApplicationManager.instance.gameManager.locationManager.locationStateContext.state.Reset();

        ApplicationManager.instance.gameManager.playerManager.Adventure();

    }
    public void RemoveFromChosenRoute(int locationIndex)
    {

        // Finds the first level whose chosen tile matches, then drops that level and each
        // following level until one is missing; with {5:a, 6:b, 7:c}, removing b leaves only
        // {5:a}.
        foreach (int level in route.Keys)
        {
            int routeLocationIndex = route[level];
            if (routeLocationIndex==locationIndex)
            {
                for(int i=level; route.ContainsKey(i); i++)
                {
                    route.Remove(i);
                }
                // Leaving the loop at once matters, because the route was changed while its keys
                // were being enumerated.
                break;
            }
        }

        DrawState();
    }

    public void AddLocationToRoute(int locationIndex)
    {
        // The level comes from the tile index, so a click on any tile updates the entry for that
        // tile's own level.
        int locationLevel = ApplicationManager.instance.gameManager.locationManager.LocationLevelFromLocationIndex(locationIndex);

        if (ApplicationManager.instance.gameManager.locationManager.isCastle(locationLevel))
        {
            // Castle tiles are snapped to one index per level, built from that level's index and
            // startRow rows of NumColumns.
            locationIndex = ApplicationManager.instance.gameManager.locationManager.LocationIndexFromLocationLevel( locationLevel) + ApplicationManager.instance.gameManager.locationManager.startRow * ApplicationManager.instance.gameManager.locationManager.NumColumns;
        }

        if (!route.ContainsKey(locationLevel))
        {
            route.Add(locationLevel, locationIndex);
        }
        else
        {
            // Picking another tile for a level already in the route replaces it; entries for later
            // levels are kept.
            route[locationLevel] = locationIndex;
        }

        DrawState();

        // Tells listeners a tile was added; the event carries no argument.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.AddedRouteTile, null);

    }

    public void DrawState()
    {
        //remove old highlights
        int i;
        for(i=0; i< routeHighlightList.Count; i++)
        {
            Destroy(routeHighlightList[i]);
        }
        routeHighlightList.Clear();


        // Marks chosen tiles for the visible levels from currentLevel + 1 up to but not including
        // currentLevel + NumRows; entries whose tile is not in LocationTiles are skipped.
        for (int rowIndex = ApplicationManager.instance.gameManager.locationManager.currentLevel + 1; rowIndex < (ApplicationManager.instance.gameManager.locationManager.currentLevel + ApplicationManager.instance.gameManager.locationManager.NumRows); rowIndex++)
        {
            GameObject highlight;
            //if we already selected a tile for this zone, show selected
            if (route.ContainsKey(rowIndex) && ApplicationManager.instance.gameManager.locationManager.LocationTiles.ContainsKey(route[rowIndex]))
            {
                highlight = SelectedHighlightPrefab;
                GameObject go = Instantiate(highlight);
                GameObject locationObject = ApplicationManager.instance.gameManager.locationManager.LocationTiles[route[rowIndex]];
                go.transform.SetParent(locationObject.transform, false);

                routeHighlightList.Add(go);
            }

        }


        //unselect all tiles
        foreach (int locationIndex in ApplicationManager.instance.gameManager.locationManager.LocationTiles.Keys)
        {
            // Every tile is made unclickable first, so only the neighbours enabled below accept a
            // click.
            GameObject location = ApplicationManager.instance.gameManager.locationManager.LocationTiles[locationIndex];
            if (location != null)
            {
                LocationButton locationButton = location.GetComponent<LocationButton>();
                locationButton.canAdd = false;
            }
        }

        int currentLocation = ApplicationManager.instance.gameManager.locationManager.currentLocationIndex;
        // Puts the party marker on the current tile, centred; Update later moves it within that
        // tile.
        partyLocationObj.transform.SetParent(ApplicationManager.instance.gameManager.locationManager.LocationTiles[currentLocation].transform, false);
        partyLocationObj.GetComponent<RectTransform>().localPosition = Vector2.zero;

        if (route.Count > 0)
        {
            // Highest level in the route, which marks the end of the chosen path; starting at 0
            // assumes levels are positive.
            int lastRow = 0;
            foreach (int row in route.Keys)
            {
                if (row > lastRow)
                    lastRow = row;
            }
            currentLocation = route[lastRow];
            // Never offers steps from behind the party: a route end with a lower index than the
            // current tile is replaced by the current tile.
            if (currentLocation < ApplicationManager.instance.gameManager.locationManager.currentLocationIndex)
                currentLocation = ApplicationManager.instance.gameManager.locationManager.currentLocationIndex;
        }

        // Offers steps only when the tile straight above the path end exists.
        if (ApplicationManager.instance.gameManager.locationManager.LocationTiles.ContainsKey(currentLocation + ApplicationManager.instance.gameManager.locationManager.NumColumns))
        {

            // Skips the left diagonal in the leftmost column; with 5 columns, index 10 gives 10 %
            // 5 == 0, so no left step.
            if (currentLocation % ApplicationManager.instance.gameManager.locationManager.NumColumns != 0)
            {

                ApplicationManager.instance.gameManager.locationManager.LocationTiles[currentLocation + ApplicationManager.instance.gameManager.locationManager.NumColumns - 1].GetComponent<LocationButton>().canAdd = true;
                GameObject highlight = Instantiate(CanSelectHighlightPrefab);
                GameObject locationObject = ApplicationManager.instance.gameManager.locationManager.LocationTiles[currentLocation + ApplicationManager.instance.gameManager.locationManager.NumColumns - 1];
                highlight.transform.SetParent(locationObject.transform, false);
                highlight.transform.GetChild(0).GetComponent<Image>().sprite=ArrowAngled;
                // Flips the angled arrow so it points left.
                highlight.transform.GetChild(0).transform.localScale = new Vector2(-1, 1);
                routeHighlightList.Add(highlight);
            }

            //up arrow is always available
            ApplicationManager.instance.gameManager.locationManager.LocationTiles[currentLocation + ApplicationManager.instance.gameManager.locationManager.NumColumns].GetComponent<LocationButton>().canAdd = true;
            GameObject upHighlight = Instantiate(CanSelectHighlightPrefab);
            GameObject upLocationObject = ApplicationManager.instance.gameManager.locationManager.LocationTiles[currentLocation + ApplicationManager.instance.gameManager.locationManager.NumColumns];
            upHighlight.transform.SetParent(upLocationObject.transform, false);
            upHighlight.transform.GetChild(0).GetComponent<Image>().sprite = ArrowUp;
            routeHighlightList.Add(upHighlight);
            

            // Skips the right diagonal in the rightmost column, or when that tile does not exist;
            // with 5 columns, index 9 gives (9 + 1) % 5 == 0.
            if ((currentLocation + 1) % ApplicationManager.instance.gameManager.locationManager.NumColumns != 0 && ApplicationManager.instance.gameManager.locationManager.LocationTiles.ContainsKey(currentLocation + ApplicationManager.instance.gameManager.locationManager.NumColumns + 1))
            {


                ApplicationManager.instance.gameManager.locationManager.LocationTiles[currentLocation + ApplicationManager.instance.gameManager.locationManager.NumColumns+1].GetComponent<LocationButton>().canAdd = true;
                GameObject highlight = Instantiate(CanSelectHighlightPrefab);
                GameObject locationObject = ApplicationManager.instance.gameManager.locationManager.LocationTiles[currentLocation + ApplicationManager.instance.gameManager.locationManager.NumColumns + 1];
                highlight.transform.SetParent(locationObject.transform, false);
                highlight.transform.GetChild(0).GetComponent<Image>().sprite = ArrowAngled;
                routeHighlightList.Add(highlight);

            }
        }

    }


}
