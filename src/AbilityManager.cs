using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Casts abilities: spawns an ability's action prefab for a hero or for the tap hand, and flies
/// projectiles to their target, where the projectile's own action strikes.
/// </summary>
public class AbilityManager : MonoBehaviour
{
    /// <summary>
    /// Every ability, with its action prefab at the same index (none for passive abilities).
    /// </summary>
    public List<AbilityData> AbilityList = new List<AbilityData>();
    public List<GameObject> AbilityPrefabs = new List<GameObject>();
    /// <summary>
    /// Every projectile, with its prefab at the same index. A projectile prefab carries the
    /// AbilityAction that strikes when it lands.
    /// </summary>
    public List<AbilityObjectData> ProjectileDataList = new List<AbilityObjectData>();
    public List<GameObject> ProjectilePrefabs = new List<GameObject>();
    /// <summary>
    /// What a ranged weapon shoots on a normal attack.
    /// </summary>
    public AbilityObjectData weaponProjectileData;
    public float projectileSpeed = 15f;

    public GameObject SelectedAbilityItemButton;
    public Transform SelectedAbilityPanel;
    public UpgradeAbilityButton upgradeAbilityButton;

    public Dictionary<WeaponType, List<Ability>> WeaponToAbilityListDict = new Dictionary<WeaponType, List<Ability>>();
    public Dictionary<Ability, AbilityData> AbilityDict = new Dictionary<Ability, AbilityData>();
    private Dictionary<Ability, GameObject> abilityPrefabDict = new Dictionary<Ability, GameObject>();
    private Dictionary<AbilityObjectData, GameObject> projectileDict = new Dictionary<AbilityObjectData, GameObject>();

    private class Flight
    {
        public GameObject projectile;
        public Character character;
        public Creature creature;
        public float tapDmg;
    }
    private List<Flight> flights = new List<Flight>();
    private List<GameObject> casts = new List<GameObject>();

    /// <summary>
    /// The order of AbilityList decides each weapon's ability order, which equippedAbilityIndex
    /// points into.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < AbilityList.Count; i++)
        {
            AbilityData data = AbilityList[i];
            AbilityDict[data.ability] = data;
            if (!WeaponToAbilityListDict.ContainsKey(data.weaponRequirement))
            {
                WeaponToAbilityListDict.Add(data.weaponRequirement, new List<Ability>());
            }
            WeaponToAbilityListDict[data.weaponRequirement].Add(data.ability);
            if (i < AbilityPrefabs.Count && AbilityPrefabs[i] != null)
            {
                abilityPrefabDict[data.ability] = AbilityPrefabs[i];
            }
        }
        for (int i = 0; i < ProjectileDataList.Count; i++)
        {
            projectileDict[ProjectileDataList[i]] = ProjectilePrefabs[i];
        }
    }

    private void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.AddedCharacter, FillKnownAbilities);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedWalking, EndCasts);
    }

    /// <summary>
    /// The ability list of a new mule (PlayerManager.BuildMule) starts empty; the first hero added
    /// fills it with every ability.
    /// </summary>
    private void FillKnownAbilities()
    {
        if (ApplicationManager.instance.gameManager.playerManager.KnownAbilities.Count > 0)
        {
            return;
        }
        foreach (AbilityData data in AbilityList)
        {
            ApplicationManager.instance.gameManager.playerManager.AddAbilityToMule(data);
        }
    }

    /// <summary>
    /// A cast lasts until the party walks on: what is left of it goes, and every hero's ability is
    /// ready again.
    /// </summary>
    private void EndCasts()
    {
        // A cast that ended itself (a toxic cloud when walking starts) is already gone.
        foreach (GameObject cast in casts)
        {
            if (cast != null)
            {
                Destroy(cast);
            }
        }
        casts.Clear();
        foreach (Character c in ApplicationManager.instance.gameManager.playerManager.GetCharacters())
        {
            c.abilityReady = c.currentAbility != null;
        }
    }

    /// <summary>
    /// The hero at fightIndex casts its equipped ability at the creature, paying its mana.
    /// </summary>
    public void UseAbility(int fightIndex, Creature creature)
    {
        Character character = ApplicationManager.instance.gameManager.playerManager.GetCharacters()[fightIndex];
        AbilityData ability = character.currentAbility;
        if (ability == null || !abilityPrefabDict.ContainsKey(ability.ability))
        {
            return;
        }
        character.characterData.Mana -= ability.manaCost;
        character.abilityReady = false;
        Cast(ability, character, creature, character.characterData.CurrentTapDamage);
    }

    /// <summary>
    /// The tap hand casts its ability for free, through the first hero able to fight, at the
    /// selected creature or else the first living one. Nothing happens with no target.
    /// </summary>
    public void UseGodAbility(AbilityData ability)
    {
        if (ability == null || !abilityPrefabDict.ContainsKey(ability.ability))
        {
            return;
        }

        Creature target = ApplicationManager.instance.gameManager.uiManager.selectedCreature;
        if (target == null || target.creatureData.Health <= 0)
        {
            target = null;
            foreach (Creature c in ApplicationManager.instance.gameManager.creatureManager.currentCreatures)
            {
                if (c.creatureData.Health > 0)
                {
                    target = c;
                    break;
                }
            }
        }

        if (target == null)
        {
            return;
        }
        foreach (Character caster in ApplicationManager.instance.gameManager.playerManager.GetCharacters())
        {
            if (caster.characterData.Health > 0 && !caster.resting)
            {
                Cast(ability, caster, target, caster.characterData.DamagePerTap);
                return;
            }
        }
    }

    private void Cast(AbilityData ability, Character character, Creature creature, float tapDmg)
    {
        GameObject obj = Instantiate(abilityPrefabDict[ability.ability], transform);
        casts.Add(obj);
        AbilityAction action = obj.GetComponent<AbilityAction>();
        action.character = character;
        action.creature = creature;
        action.TapDmg = tapDmg;
        action.Init();
    }

    /// <summary>
    /// A pooled projectile for the data; it stays live until it lands.
    /// </summary>
    public GameObject GetProjectile(AbilityObjectData data)
    {
        return ApplicationManager.instance.gameManager.objectPoolManager.GetObject(projectileDict[data]);
    }

    /// <summary>
    /// Starts the projectile at the hero and sends it at the creature. The hero's tap damage of this
    /// moment travels with it.
    /// </summary>
    public void AimAndFireProjectile(Character character, Creature creature, GameObject projectile, AbilityObjectData data)
    {
        projectile.transform.position = character.transform.position;
        Flight flight = new Flight();
        flight.projectile = projectile;
        flight.character = character;
        flight.creature = creature;
        flight.tapDmg = character.characterData.CurrentTapDamage;
        flights.Add(flight);
    }

    /// <summary>
    /// Moves every projectile toward its creature. On arrival its action strikes and the projectile
    /// goes back to the pool (inactive); if the creature is gone it just goes back.
    /// </summary>
    private void Update()
    {
        for (int i = flights.Count - 1; i >= 0; i--)
        {
            Flight flight = flights[i];
            if (flight.creature == null)
            {
                flight.projectile.SetActive(false);
                flights.RemoveAt(i);
                continue;
            }

            Vector3 target = flight.creature.transform.position;
            flight.projectile.transform.position = Vector3.MoveTowards(flight.projectile.transform.position, target, projectileSpeed * Time.deltaTime);
            if (flight.projectile.transform.position == target)
            {
                AbilityAction action = flight.projectile.GetComponent<AbilityAction>();
                action.character = flight.character;
                action.creature = flight.creature;
                action.TapDmg = flight.tapDmg;
                action.Init();
                flight.projectile.SetActive(false);
                flights.RemoveAt(i);
            }
        }
    }
}
