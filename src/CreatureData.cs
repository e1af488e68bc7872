/*
 * Serves both as an editor-made creature template and, through init, as a per-fight instance
 * copied from one. init takes the base numbers from the template, derives Level from the current
 * location's grid row and difficulty from that location, and fills the resist and ailment
 * dictionaries. Combat values are recomputed on each read from Level, difficulty, boss flags, rage
 * states and buffs, with breakpoints at level 30 and 60.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[CreateAssetMenu]
public class CreatureData : ScriptableObject {
    public string Name;
	public string PluralName;
    public ListenerName SpawnTrigger = ListenerName.None;

	#region Defs
	[Range(1,10)] public int BaseHealth;
	[Range(1,10)] public int BaseMana;
	public float Health;
	public float Mana;
	public int Level;
	[Range(1,10)] public int BaseDamage;
	public ElementType AttackElement;
	[Range(0,10)] public int BaseDefense;
	[Range(1,10)] public int BaseDifficulty;
	[Range(1,10)] public float BaseSpeed;
	[Range(0,10)] public int BaseFireResist;
	[Range(0,10)] public int BaseWaterResist;
	[Range(0,10)] public int BaseElectricResist;
	[Range(0,10)] public int BaseToxicResist;
	/// <summary>
	/// Holds the raw 0 to 10 resist values, not the scaled fractions the resist properties return.
	/// </summary>
	public Dictionary<ElementType,float> Resists = new Dictionary<ElementType, float> ();
	public float CurrentDefense;
	#endregion

	#region Cosmetic
	public string GetName {
		get {
			return UIManager.Capitalize( ApplicationManager.instance.localizationManager.GetLocalizedValue(Name),true).Trim();
		}
	}

	public string GetPluralName {
		get {
			return UIManager.Capitalize( ApplicationManager.instance.localizationManager.GetLocalizedValue(PluralName),true).Trim();
		}
	}

	/// <summary>
	/// Together with isBoss, fort and castle pick the health multiplier; isFort or isCastle alone
	/// changes nothing.
	/// </summary>
	public bool isBoss, isFort, isCastle;
	public int fightIndex;
	public Sprite Sprite;
	public Sprite BloodSprite;
	public AnimatorOverrideController AnimationOverride;
	#endregion

    // rank @ adventure

    [Range(1, 100)]
    public int Rank;

    #region DynamicValues
    public bool isAttacking;
    public float bornFrame;
    /// <summary>
    /// Rage and insane multiply speed and offense; insane is checked first and wins when both are
    /// set.
    /// </summary>
    public bool isRage;
    public bool isInsane;
    #endregion

    #region StateModifiers
    public List<CharacterModifier> stateModifiers = new List<CharacterModifier>();
    public Dictionary<AffixStat, float> ActiveBuffs = new Dictionary<AffixStat, float>();
    /// <summary>
    /// Speed reads the Water entry directly, so init must fill this before Speed is used.
    /// </summary>
    public Dictionary<ElementType, int> AilmentStacks = new Dictionary<ElementType, int> ();
    #endregion

    #region StatCalcs
    /// <summary>
    /// Gets the total health.
    /// </summary>
    /// <value>The total health.</value>
    public int TotalHealth {
		get {
			float scale;
			// Up to level 30 health is 25 + 5 per level (level 10 gives 75) and ignores
			// BaseHealth; above it level 40 gives 25 + BaseHealth + 121 × 2.
			if(Level <= 30) {
				scale = 25+Level*5;
			} else {
				scale = 25+BaseHealth+ (int)Mathf.Pow(Level,1.3f)*2;
			}
			if(isFort && isBoss) {
				scale *= 15;
			} else if( isCastle && isBoss) {
                scale *= 25;
            } else if(isBoss) {
				scale *= 5;
			}
			return (int)scale;
		}
	}
	/// <summary>
	/// Gets the total mana.
	/// </summary>
	/// <value>The total mana.</value>
	public int TotalMana {
		get {
			return BaseMana;
		}
	}

	/// <summary>
	/// Resists are zero up to level 30; above it a base of 10 gives the 0.75 maximum and a base of
	/// 4 gives 0.3.
	/// </summary>
	public float FireResist {
		get {
			if(Level <= 30) {
				return 0;
			}
			return (BaseFireResist/10f * .75f);
		}
	}

	public float WaterResist {
		get {
			if(Level <= 30) {
				return 0;
			}
			return BaseWaterResist/10f * .75f;
		}
	}

	public float ElectricResist {
		get {
			if(Level <= 30) {
				return 0;
			}
			return BaseElectricResist/10f * .75f;
		}
	}

	public float ToxicResist {
		get {
			if(Level <= 30) {
				return 0;
			}
			return BaseToxicResist/10f * .75f;
		}
	}

	/// <summary>
	/// Gets the speed.
	/// </summary>
	/// <value>The speed.</value>
	public float Speed {
		get {
            float buffMod = GetIncreaseFromBuff(AffixStat.incSpeed);
            // BaseSpeed 2 at level 10 gives 3 × 0.75 = 2.25, then / 3 and / 3 again for 0.25; each
            // Water ailment stack divides by a further 5%.
            float speed = BaseSpeed + Level * 0.1f;
			if(Level <= 30) {
				speed *= .75f;
			} else if(Level <= 60) {
				speed *= .9f;
			}
			if(isInsane) {
				speed *= 5;
			} else if(isRage) {
				speed *= 3;
			}
			float retVal = speed * (1+buffMod)/3;
            if(AilmentStacks[ElementType.Water] > 0) {
                retVal /= (1+.05f*AilmentStacks[ElementType.Water]);
            }
            return retVal/3;
		}
	}
	/// <summary>
	/// Gets the difficulty. 
	/// </summary>
	/// <value>The difficulty.</value>
	/// <remarks>Affects both offense and damage.</remarks>
	public float Difficulty {
		get {
			return BaseDifficulty;
		}
	}
	/// <summary>
	/// Gets the offense.
	/// </summary>
	/// <value>The offense.</value>
	public float Offense {
		get {
			// Above level 30, level 40 with difficulty 2 and base damage 3 gives 180 + 5 = 185; at
			// or below 30 it is just 5 + Level, and toxic attackers deal half.
			float baseoff = Mathf.Max(Difficulty*BaseDamage*Level*.75f,1) + 5f;
			if(Level <= 30) {
				baseoff = 5 + Level ;

			}
			if(isInsane) {
				baseoff *= 5;
			} else if(isRage) {
				baseoff *= 3;
			}
			if(AttackElement == ElementType.Toxic) {
				baseoff *= .5f;
			}
			return baseoff;
		}
	}
	/// <summary>
	/// Gets the defense.
	/// </summary>
	/// <value>The defense.</value>
	public float Defense {
		get {
			// Grows with the square of BaseDefense: difficulty 2, defense 3 at level 10 gives 180,
			// divided by 5 to 36.
			float baseValue = Difficulty*BaseDefense*BaseDefense*Level;
			float buffMod = GetIncreaseFromBuff(AffixStat.incDefense);
			float defense = baseValue * (1f + buffMod);
			if(Level <= 30) {
				defense /= 5;
			} else if(Level <= 60) {
				defense /= 3;
			}
			return defense;
		}
	}
	/// <summary>
	/// Gets the experience.
	/// </summary>
	/// <value>The experience.</value>
	public int Experience {
		get {
			// Integer division, so level 25 gives 3.
			return Level/10+1;
		}
	}
	#endregion


	/// <summary>
	/// Order matters: the flags, Level, difficulty and BaseHealth must be set before Health reads
	/// TotalHealth, and the resist and ailment setup comes before CurrentDefense is read.
	/// </summary>
	public void init(CreatureData c, bool _isBoss, bool _isFort, bool _isCastle) {
		isBoss = _isBoss;
		isFort = _isFort;
        isCastle = _isCastle;
        // seed the random generator
        Random.InitState(this.GetInstanceID());

        // setup
        Name = c.Name;
		PluralName = c.PluralName;
        BaseDefense = c.BaseDefense;
        BaseDamage = c.BaseDamage;

		// get current location index and use it to determine the creatures level
		Level = ApplicationManager.instance.gameManager.locationManager.currentLocationIndex / ApplicationManager.instance.gameManager.locationManager.NumColumns - ApplicationManager.instance.gameManager.locationManager.startRow + 1;

        // get current location difficulty and use it to determine the creatures difficulty
        BaseDifficulty = ApplicationManager.instance.gameManager.locationManager
                .Locations[ApplicationManager.instance.gameManager.locationManager.currentLocationIndex]
                .data.baseLocationData.difficulty;

		// boss enc are on a different difficulty table and usually need an additional added value
        if (isBoss)
        {
            BaseDifficulty += 1;
        }

		#region Defs init
		BaseHealth = c.BaseHealth;
        BaseMana = c.BaseMana;
		BaseSpeed = c.BaseSpeed;
		// Random.Range with ints excludes the upper bound, so player level 5 gives 0 to 7 plus 1,
		// that is 1 to 8; the draw uses the generator seeded from this instance's ID, which resets
		// Unity's shared random state.
		Rank = UnityEngine.Random.Range(Mathf.Max(0,ApplicationManager.instance.gameManager.playerManager.level-10),ApplicationManager.instance.gameManager.playerManager.level+3) + 1;
		Health = TotalHealth;
		Mana = TotalMana;
		#endregion
		#region Cosmetic init 
		AnimationOverride = c.AnimationOverride;
		Sprite = c.Sprite;
        BloodSprite = c.BloodSprite;
		fightIndex = c.fightIndex;
		bornFrame = Time.frameCount;
		AttackElement = c.AttackElement;
		BaseFireResist = c.BaseFireResist;
		BaseWaterResist = c.BaseWaterResist;
		BaseElectricResist = c.BaseElectricResist;
		BaseToxicResist = c.BaseToxicResist;
        SpawnTrigger = c.SpawnTrigger;

        // Stored as the raw template values; the resist properties scale them separately.
        Resists[ElementType.Fire] = BaseFireResist;
		Resists[ElementType.Water] = BaseWaterResist;
		Resists[ElementType.Electric] = BaseElectricResist;
		Resists[ElementType.Toxic] = BaseToxicResist;


		// All five elements start at zero stacks so lookups such as the Water check in Speed find
		// a key.
		AilmentStacks[ElementType.Fire] = 0;
		AilmentStacks[ElementType.Water] = 0;
		AilmentStacks[ElementType.Electric] = 0;
		AilmentStacks[ElementType.Toxic] = 0;
		AilmentStacks[ElementType.Physical] = 0;

		// Snapshot of Defense at creation; later buff changes do not update it.
		CurrentDefense = Defense;
        #endregion
    }

    #region Buffs
    /// <summary>
    /// Returns 0 when the stat has no active buff.
    /// </summary>
    public float GetIncreaseFromBuff (AffixStat stat)
    {
        float val = 0;
        if (ActiveBuffs.ContainsKey(stat)) {
            val += ActiveBuffs[stat];
        }
        return val;
    }
    #endregion

    #region StateFunctions
    /// <summary>
    /// Unlike the character version, no stats are recomputed here, since the creature's are read on
    /// demand.
    /// </summary>
    public void AddStateModifier(CharacterModifier mod) {
        stateModifiers.Add(mod);
    }
    #endregion
}
