// The Game scene's map and zone: the map panel LocationManager fills with tiles (a LocationButton each) over its
// ground and detail layers, the route's highlights (the tiles that can be added read "Go") and the party's marker;
// the zone's border, backgrounds, creatures, events, damage numbers and tappable loot (a button: a tap picks it up)
// in the world; the retreat screen.
using UnityEngine;
using UnityEngine.UI;
using static MenuScene;

public static partial class GameScene
{
    /// <summary>
    /// Holds the map panel's transform once BuildMap has run; it is null before that.
    /// </summary>
    static Transform mapPanel;

    static void BuildMap()
    {
        // Fills the managers' fields in place, so gm, ui, canvas and world must already be set
        // when this runs.
        LocationManager l = gm.locationManager;
        GameObject map = Child(canvas, "MapPanel", false);
        mapPanel = map.transform;
        Transform tiles = Child(map.transform, "Map").transform;
        l.TerrainGroundContainer = Child(tiles, "Ground").transform;
        l.TerrainDetailContainer = Child(tiles, "Detail").transform;
        l.TerrainButtonWrapper = Child(tiles, "Tiles").transform;
        ui.MapZoneRewardLabel = Text(map.transform, "ZoneRewardLabel");
        ui.MapZoneRewardText = Text(map.transform, "ZoneReward");
        // The close button both hides the map (Panel with deactivate) and fires ClosedMap through
        // the FireEventButton on the same object, so one click does both.
        var close = NewButton<HidePanelButton>(map.transform, "CloseButton", "close", h => { h.Panel = map.transform; h.deactivate = true; });
        close.gameObject.AddComponent<FireEventButton>().eventName = ListenerName.ClosedMap;

        GameObject marker = EngineLoop.CreatePrefab("MapMarker");
        marker.AddComponent<Image>();
        // The marker prefab gets its Image before GameContent.Acts receives it.
        l.ActList = GameContent.Acts(marker);
        l.BaseEventLocationDataList = GameContent.Events();
        l.TerrainLayerPrefab = EngineLoop.CreatePrefab("Layer");
        GameObject tile = EngineLoop.CreatePrefab("Tile");
        tile.AddComponent<Button>();
        // Leave names the LocationButton's "data" field to Placeholders, whose Fill runs after
        // every scene build as GameHost's AfterSceneBuilt.
        Placeholders.Leave(tile.AddComponent<LocationButton>(), "data");
        // The tile prefab carries a Button, so tiles made from it can be pressed with GameHost's
        // click command.
        l.TileButtonPrefab = tile;
        l.TileGraphicPrefab = EngineLoop.CreatePrefab("TileGraphic");
        l.TileGraphicPrefab.AddComponent<Image>();
        Child(l.TileGraphicPrefab.transform, "Sprite").AddComponent<Image>();
        l.TileDetailPrefab = EngineLoop.CreatePrefab("TileDetail");
        Child(l.TileDetailPrefab.transform, "Sprite").AddComponent<Image>();
        l.TileCornerPrefab = EngineLoop.CreatePrefab("TileCorner");
        l.TileCornerPrefab.AddComponent<Image>();

        RouteManager r = gm.routeManager;
        r.PartyLocationPrefab = EngineLoop.CreatePrefab("PartyLocation");
        Label(r.PartyLocationPrefab.transform, "Label", "party_here");
        r.SelectedHighlightPrefab = EngineLoop.CreatePrefab("RouteSelected");
        Label(r.SelectedHighlightPrefab.transform, "Label", "route_here");
        r.CanSelectHighlightPrefab = EngineLoop.CreatePrefab("RouteChoice");
        Child(r.CanSelectHighlightPrefab.transform, "Arrow").AddComponent<Image>();
        Label(r.CanSelectHighlightPrefab.transform, "Label", "route_choice");
        r.nextZoneWaitTime = 2;
        r.ArrowUp = new Sprite { name = "ArrowUp" };
        r.ArrowAngled = new Sprite { name = "ArrowAngled" };

        // The zone as the party sees it.
        l.LocationBackgroundSpriteRenderer = Child(world, "Background").AddComponent<SpriteRenderer>();
        l.LocationBackground2SpriteRenderer = Child(world, "Background2").AddComponent<SpriteRenderer>();
        l.WaterForeground = Child(world, "WaterForeground", false).transform;
        l.BloodMoonForeground = Child(world, "BloodMoonForeground", false).transform;
        l.locationBorder = Child(canvas, "ZoneBorder", false);
        l.locationBorderZoneText = Text(l.locationBorder.transform, "Zone");
        l.progressText = Text(l.locationBorder.transform, "Progress");
        gm.creatureManager.CreatureParent = Child(world, "Creatures").transform;
        gm.eventManager.EventSprite = Child(world, "Event", false).AddComponent<SpriteRenderer>();
        // The retreat screen: a button per checkpoint, the second pressed by itself when the time is up.
        GameObject retreat = Child(canvas, "RetreatPanel", false);
        var auto = retreat.AddComponent<RetreatAutoSelect>();
        auto.RetreatTime = 10;
        auto.Header1Text = Text(retreat.transform, "Header");
        auto.Header2Text = Label(retreat.transform, "Header2", "retreat_choose");
        auto.TimerText = Text(retreat.transform, "Timer");
        auto.ReviveRow = Child(retreat.transform, "ReviveRow");
        Label(auto.ReviveRow.transform, "Label", "retreat_revive");
        ui.RetreatPanel = retreat.transform;
        ui.RetreateButtonParent = Child(retreat.transform, "Checkpoints").transform;
        ui.RetreatButtonPrefab = EngineLoop.CreatePrefab("RetreatButton");
        ui.RetreatButtonPrefab.AddComponent<Button>();
        ui.RetreatButtonPrefab.AddComponent<RetreatButton>().levelText = Text(ui.RetreatButtonPrefab.transform, "Level");

        ui.damageNumberParent = Child(world, "DamageNumbers").transform;
        ui.numberPrefab = EngineLoop.CreatePrefab("Number");
        ui.numberPrefab.AddComponent<SpriteRenderer>();
        ui.numberPrefab.AddComponent<CharacterAnimator>();
        GameObject creature = EngineLoop.CreatePrefab("Creature");
        Placeholders.Leave(creature.AddComponent<Creature>(), "creatureData");
        // The renderer sits on the creature object itself, so the prefab needs no child for its
        // sprite.
        creature.GetComponent<Creature>().spriteRenderer = creature.AddComponent<SpriteRenderer>();
        gm.creatureManager.CreaturePrefab = creature;
        TapObjectManager taps = gm.tapObjectManager;
        taps.tappableObjectParentTransform = Child(world, "Tappables").transform;
        GameObject tappable = EngineLoop.CreatePrefab("Tappable");
        Placeholders.Leave(tappable.AddComponent<TappableObject>(), "data");
        tappable.GetComponent<TappableObject>().spriteRenderer = tappable.AddComponent<SpriteRenderer>();
        // A persistent listener calls TappableObject.Clicked, so clicking a tappable's path with
        // GameHost's click command picks up the loot just as a tap does.
        tappable.AddComponent<Button>().onClick.AddPersistentListener(tappable.GetComponent<TappableObject>(), nameof(TappableObject.Clicked));
        // The "loot" label gives the button a readable label in look output, which joins a
        // button's child texts.
        Label(tappable.transform, "Label", "loot");
        taps.TappableObjectPrefab = tappable;
        taps.itemTapObjectData = GameContent.ItemLoot();
        // Read from the first location of the first act, so ActList, assigned above, must hold at
        // least one act with at least one location.
        taps.TappableObjectDataList = l.ActList[0].baseLocationDataList[0].tappableObjectPool;
    }
}
