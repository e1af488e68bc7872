/*
 * Turns screen taps into healing, mana and tap damage for the party, and limits taps to one per
 * tapPeriod. Update reopens the tap window every period, and in auto mode it taps by itself.
 * Purchases set the mode and the multiplier: bought upgrades pick auto tapping and a tapBonus of 2
 * or 3. Each tap also spawns a pooled particle that flies from the pointer to the character it
 * affects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TapManager : MonoBehaviour
{
    public Transform effectParent;
    public GameObject healthParticlePrefab;
    public GameObject manaParticlePrefab;
    public GameObject damageParticlePrefab;
    public float tapPeriod = 0.2f;
    private float timer = 0f;
    /// <summary>
    /// Set by Update once per period and cleared by Tap, so manual taps between periods do nothing.
    /// </summary>
    private bool canTap = false;
    public float tapBonus = 1;
    public AudioData TapSound;
    public AudioData HoldSound;

    /// <summary>
    /// Changed only by SetTapType, which runs when a PurchaseGranted event fires.
    /// </summary>
    private TapType tapType;

    public int healthPerTap = 1;
    public int manaPerTap = 1;
    public int damagePerTap = 1;

    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.PurchaseGranted, SetTapType);
    }

    // Update is called once per frame
    void Update()
    {
        // The timer goes back to 0 instead of keeping the overshoot, so each window opens a little
        // later than an exact multiple of tapPeriod.
        timer += Time.deltaTime;
        if (timer > tapPeriod)
        {
            canTap = true;
            timer = 0;

            if(this.tapType == TapType.AUTO)
            {
                Tap();
            }
        }
    }

    public void SetTapType()
    {
        // Goes back to click mode first, so the result depends only on the purchases currently
        // owned.
        this.tapType = TapType.CLICK;

        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.hand_auto))
        {
            this.tapType = TapType.AUTO;
        }

        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.hand_swipe))
        {
            this.tapBonus = 2;
        }

        // Turbo is checked after swipe, so a player who owns both gets 3.
        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.hand_turbo))
        {
            this.tapBonus = 3;
        }
    }

    public void Tap()
    {      
        if (!ApplicationManager.instance.gameManager.playerManager.adventuring)
        {
            return;
        }

        if (!this.canTap)
        {
            return;
        }

        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ScreenTap, null);

        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();

        // tapBonus sets how many times one tap is applied; with 2, each god ability use, heal,
        // mana gain and damage step happens twice.
        for (int t = 0; t < this.tapBonus; t++)
        {
            ApplicationManager.instance.gameManager.abilityManager.UseGodAbility(ApplicationManager.instance.gameManager.playerManager.currentGodHand);
            
            foreach (Character c in characters)
            {                     
                // Resting characters get nothing. Health and mana are only added while below their
                // totals, and damage only builds up while the party is not walking.
                if (!c.resting)
                {
                    if (c.characterData.Health < c.characterData.TotalHealth)
                    {
                        SpawnParticle(this.healthParticlePrefab, c);
                        c.AddHealth(healthPerTap + c.characterData.HealthPerTap);
                    }
                    if (c.characterData.Mana < c.characterData.TotalMana)
                    {
                        SpawnParticle(this.manaParticlePrefab, c);
                        c.AddMana(manaPerTap + c.characterData.ManaPerTap);
                    }
                    if (!ApplicationManager.instance.gameManager.locationManager.IsWalking)
                    {
                        SpawnParticle(this.damageParticlePrefab, c);
                        c.characterData.CurrentTapDamage += c.characterData.DamagePerTap;
                    }
                }                
            }
        }

        // The tap sound plays only for manual taps, so auto mode stays silent.
        if(this.tapType == TapType.CLICK)
        {
            ApplicationManager.instance.audioManager.PlaySound(this.TapSound);
        }

        this.canTap = false;
    }

    private void SpawnParticle(GameObject particle, Character character)
    {
        GameObject p = ApplicationManager.instance.gameManager.objectPoolManager.GetObject(particle);
        p.transform.SetParent(this.effectParent);
        Vector3 spawnVector;

        Camera camera = Camera.main;

        // The pointer's world position is doubled, then moved by up to 0.5 units on x and y so
        // that particles from the same tap spread apart.
        spawnVector = camera.ScreenToWorldPoint(Input.mousePosition) * 2 + new Vector3(Random.value - .5f, Random.value - .5f);

        p.transform.localPosition = spawnVector;

        MoveToPosition mtp = p.GetComponent<MoveToPosition>();
        mtp.pooled = true;
        // The particle flies to the character's party slot, 5 units below it.
        mtp.SetTargetLocation(ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[character.characterData.fightIndex] + new Vector2(0,-5));
    }
}
