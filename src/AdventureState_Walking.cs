/*
 * Drives the walk between encounters. The first tick after a reset resets the scrolling location
 * wrap, starts the walk animations, marks the previous encounter complete, clears leftovers and
 * sets the walking flag. When the timer passes half of timeToFinish, it spawns either an event or
 * creatures for the next encounter. Resting characters regain health during the walk. On
 * completion it stops the animations, clears walking, and fires StoppedWalking, plus the first
 * spawned creature's trigger if it has one.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdventureState_Walking : TimedState
{
    private Transform bg1, bg2;
    public override string StateText
    {
        get
        {
            return "Walking";
        }
    }

    private bool began;
    private bool spawnedEncounter;

    public AdventureState_Walking()
    {
        // Base walk length is 5 seconds, and the speed bonus shortens it in real time.
        this.timeToFinish = 5f;
    }

    public override void Behave()
    {
        List<Character> charactersList = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        if (!began)
        {
            began = true;

            var loopTransform = ApplicationManager.instance.gameManager.locationManager.LocationWrap;
            // The y position is reset to 18.7 and z is kept.
            loopTransform.localPosition = new Vector3(0, 18.7f, loopTransform.localPosition.z); 
            

            foreach (Character _char in charactersList)
            {
                _char.CharacterSpriteTransform.rotation = Quaternion.identity;
                _char.CharacterTrail.gameObject.SetActive(false);
                if (!_char.resting)
                {
                    Wiggle wiggle = _char.CharacterSpriteTransform.gameObject.GetComponent<Wiggle>();
                    wiggle.BeginAnimation(0.3f, true);
                }
                // This check sits inside the character loop, so the pet animation is begun once
                // per character.
                if (ApplicationManager.instance.gameManager.petManager.petObj != null)
                {
                    Wiggle wiggle = ApplicationManager.instance.gameManager.petManager.petObj.GetComponent<Pet>().wiggle;
                    wiggle.BeginAnimation(0.3f, true);
                }
            }

            LocationState locationState = (LocationState)ApplicationManager.instance.gameManager.locationManager.locationStateContext.state;

            // Encounter increments currentEncounters, so index currentEncounters - 1 is the
            // encounter just finished. For example, a count of 1 marks index 0. The first walk,
            // with a count of 0, marks nothing.
            if (locationState.farmingState.currentEncounters > 0)
            {
                ApplicationManager.instance.gameManager.locationManager.SetEncounterComplete(locationState.farmingState.currentEncounters - 1);
            }
            ApplicationManager.instance.gameManager.creatureManager.ClearCreatures();
            ApplicationManager.instance.gameManager.eventManager.ClearEvent();
            ApplicationManager.instance.gameManager.locationManager.IsWalking = true;
            ApplicationManager.instance.gameManager.locationManager.walkTimeLeft = timeToFinish;

            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.StartedWalking, null);
        }

        // Spawning happens once per walk, on the first tick where the timer passes half the
        // duration; with the 5 second default that is 2.5.
        if (!spawnedEncounter && timer > timeToFinish/2f)
        {
            LocationState locationState = (LocationState)ApplicationManager.instance.gameManager.locationManager.locationStateContext.state;
            spawnedEncounter = true;

            bool eventFound = false;

            List<EventSpawnData> locationEvents = ApplicationManager.instance.gameManager.locationManager.GetCurrentLocationEvents();
            // An event is only possible if the location has events and this is not the last
            // encounter. With encountersToFinish 5, counts 0 to 3 may roll for an event, so the
            // fifth encounter always spawns creatures.
            if (locationEvents.Count > 0 && locationState.farmingState.currentEncounters < locationState.farmingState.encountersToFinish - 1)
            {
                // Seeding with the frame count makes the roll depend on the frame number.
                Random.InitState(Time.frameCount);
                float roll = Random.value;
                // Random.value lies in [0,1]. For example, an eventProbability of 0.3 gives an
                // event when the roll is below 0.3.
                if (roll < locationState.locationData.baseLocationData.eventProbability)
                {
                    ApplicationManager.instance.gameManager.eventManager.SpawnEvent();
                    eventFound = true;
                }
            }

            // Creatures are the fallback whenever no event was spawned.
            if (!eventFound)
            {
                ApplicationManager.instance.gameManager.creatureManager.SpawnCreatures();
            }          
        }

        base.Behave();


        // This line adds deltaTime scaled by currSpeedBonus. With a bonus of 2, each real second
        // advances the walk by 2 seconds here.
        timer += Time.deltaTime * ApplicationManager.instance.gameManager.playerManager.currSpeedBonus;
        ApplicationManager.instance.gameManager.locationManager.walkTimeLeft = timeToFinish - timer;



        foreach (Character _char in charactersList)
        {
            if (_char.resting)
            {
                // Health is set to restedAmt/30 of the total. For example, 15 seconds of rest
                // gives half of TotalHealth. No clamp is applied here.
                _char.characterData.Health = (_char.restedAmt / 30f) * _char.characterData.TotalHealth;
                _char.restedAmt += Time.deltaTime;
            }

            if (isComplete)
            {
                if (!_char.resting)
                {
                    Wiggle wiggle = _char.CharacterSpriteTransform.gameObject.GetComponent<Wiggle>();
                    wiggle.Stop(true);
                }

                ApplicationManager.instance.gameManager.locationManager.IsWalking = false;
            }

        }

        if (isComplete)
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.StoppedWalking, null);
            // The null and empty checks guard the read of the first creature's SpawnTrigger, and
            // None means there is no trigger to fire.
            if (ApplicationManager.instance.gameManager.creatureManager.currentCreatureData != null &&
                ApplicationManager.instance.gameManager.creatureManager.currentCreatureData.Count > 0 &&
                ApplicationManager.instance.gameManager.creatureManager.currentCreatureData[0] != null && ApplicationManager.instance.gameManager.creatureManager.currentCreatureData[0].SpawnTrigger != ListenerName.None)
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ApplicationManager.instance.gameManager.creatureManager.currentCreatureData[0].SpawnTrigger, null);
            }
        }
    }

    public void ScreenTap()
    {
        if (began && !isComplete)
        {

        }
    }

    public override void Reset()
    {
        base.Reset();
        // Clearing both flags makes the next walk initialise and spawn again.
        spawnedEncounter = false;
        began = false;
    }
}
