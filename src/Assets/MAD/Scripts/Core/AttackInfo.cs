/*
 * Holds one weapon's attack stats and turns them into damage. The load methods fill the stats from
 * XML definition elements in a fixed order: base attributes first, then level and star additions
 * plus character bonuses from the part, then weapon-only settings such as effects, damage type and
 * debuff. Most numeric stats come in three fields: a Base value, a Char bonus and the total used
 * in combat. When a hit lands, AttackOn or AttackOnWithNoHitEffect calls GetAttackDamage to pick
 * normal or crit damage, sends it through any working shield, then to the unit. Static helpers
 * cover crits, back hits, defence, armor and damage-type matching.
 */
using System;
using UnityEngine;

/// <summary>
/// Plain mutable data object; Copy gives a shallow clone, so array and Unit fields stay shared
/// between copies.
/// </summary>
public class AttackInfo
{
	public AttackType attackType;

	public DamageType damageType;

	public WeaponType weaponType;

	/// <summary>
	/// Total fire rate used in combat, the sum of fireRateBase and fireRateChar.
	/// </summary>
	public float fireRate;

	public float fireRateBase;

	public float fireRateChar;

	public float cooldown;

	public float cooldownBase;

	public float cooldownChar;

	public float duration;

	public float durationBase;

	public float durationChar;

	/// <summary>
	/// Total attack, attackBase plus attackChar, recomputed at the end of each add step.
	/// </summary>
	public int attack;

	public int attackBase;

	public int attackChar;

	public float speed;

	public MissileType missileType;

	/// <summary>
	/// Per-cycle damage used only by the non-bullet branch of GetDPS, where it is divided by dsc.
	/// </summary>
	public int damagePerCycle;

	public int damagePerCycleBase;

	public int damagePerCycleChar;

	public float armorPenetration;

	public bool armorDestroy;

	public bool armorIgnore;

	public float defencePenetration;

	/// <summary>
	/// Crit chance in percent (0 to 100), capped at 60 whenever the totals are recomputed.
	/// </summary>
	public float critProb;

	public float critProbBase;

	public float critProbChar;

	/// <summary>
	/// Extra crit damage in percent; CalcCritAttack turns it into a multiplier of 2 plus this value
	/// over 100.
	/// </summary>
	public float critAttackAddPercent;

	public float critAttackAddPercentBase;

	public float critAttackAddPercentChar;

	public bool backHitCrit;

	public float backHitCritAttackAddPercent;

	public float fireDistance;

	public float aoeRadius;

	public int aimLead;

	public Unit targetLocked;

	public Vector2 positionDest;

	public string hitEffect;

	public string aoeEffect;

	public bool igornSpecial;

	public bool greed;

	/// <summary>
	/// Substrings of target unit names that force a crit in GetAttackDamage; filled only when the
	/// weapon info has a non-empty comma list.
	/// </summary>
	public string[] critUnitKeys;

	public float rotateSpeed = 30f;

	/// <summary>
	/// Divisor that turns attack into the per-cycle figure shown for DPC weapons and used in
	/// GetDPS.
	/// </summary>
	public float dsc = 0.5f;

	public float attackDistance = 1200f;

	public float attackArc = 60f;

	public float weaponRotateRange = 60f;

	public float weaponRotateSpeed = 90f;

	public float fireGuiding = 0.02f;

	public string debuffName = string.Empty;

	/// <summary>
	/// Estimates damage per second. Bullet weapons scale fireRate times attack; other weapons scale
	/// damagePerCycle over dsc and then multiply by uptime, duration over duration plus cooldown.
	/// Both branches then add the crit value weighted by critProb as a percentage.
	/// </summary>
	public float GetDPS()
	{
		if (this.attackType == AttackType.Bullet)
		{
			float num = this.fireRate * (float)this.attack * (this.defencePenetration + 60f) / this.defencePenetration + 60f;
			float num2 = num * (100f + this.critAttackAddPercent) / 100f;
			num += num2 * this.critProb / 100f;
			return num;
		}
		float num4 = (float)this.damagePerCycle / this.dsc * (this.defencePenetration + 60f) / this.defencePenetration + 60f;
		// Uptime fraction: with duration 3 and cooldown 7 the damage is multiplied by 0.3.
		num4 *= this.duration / (this.duration + this.cooldown);
		float num3 = num4 * (100f + this.critAttackAddPercent) / 100f;
		num4 += num3 * this.critProb / 100f;
		return num4;
	}

	public AttackInfo Copy()
	{
		return (AttackInfo)base.MemberwiseClone();
	}

	/// <summary>
	/// Loads a part's weapon from PartDefine, keyed by the part's transform name and part type.
	/// Base values must be read before _LoadPartAdd, because the level and star steps add onto the
	/// Base fields.
	/// </summary>
	public void Load(Part part)
	{
		System.Xml.XmlElement baseAttrInfo = PartDefine.GetBaseAttrInfo(part.transform.name, part.partType);
		System.Xml.XmlElement starUpAdd = PartDefine.GetStarUpAdd(part.transform.name, part.partType);
		System.Xml.XmlElement levelUpAdd = PartDefine.GetLevelUpAdd(part.transform.name, part.partType);
		this._LoadPartBase(baseAttrInfo);
		this._LoadPartAdd(levelUpAdd, starUpAdd, part);
		System.Xml.XmlElement weaponInfo = PartDefine.GetWeaponInfo(part.transform.name);
		this.hitEffect = VSUtils.ReadAttrStr(weaponInfo, "hitEffect", string.Empty);
		this.aoeEffect = VSUtils.ReadAttrStr(weaponInfo, "aoeEffect", string.Empty);
		this.damageType = VSUtils.ReadAttrEnum<DamageType>(weaponInfo, "damageType", DamageType.Normal);
		this.missileType = VSUtils.ReadAttrEnum<MissileType>(weaponInfo, "missileType", this.missileType);
		this.igornSpecial = VSUtils.ReadAttrBool(weaponInfo, "igornSpecial", this.igornSpecial);
		// Split on commas only, so any spaces around the keys are kept in the matching substrings.
		string a = VSUtils.ReadAttrStr(weaponInfo, "critUnitKeys", string.Empty);
		if (a != string.Empty)
		{
			this.critUnitKeys = a.Split(new char[]
			{
				','
			});
		}
		this.debuffName = VSUtils.ReadAttrStr(weaponInfo, "debuffName", string.Empty);
	}

	/// <summary>
	/// Same flow as Load, but every section comes from the given simple-unit XML document, always
	/// as a weapon part.
	/// </summary>
	public void LoadSimpleUnit(System.Xml.XmlDocument doc, Part simpleUnitPart)
	{
		System.Xml.XmlElement baseAttrInfo = SimpleUnitDefine.GetBaseAttrInfo(doc, PartType.Weapon);
		System.Xml.XmlElement starUpAdd = SimpleUnitDefine.GetStarUpAdd(doc, PartType.Weapon);
		System.Xml.XmlElement levelUpAdd = SimpleUnitDefine.GetLevelUpAdd(doc, PartType.Weapon);
		this._LoadPartBase(baseAttrInfo);
		this._LoadPartAdd(levelUpAdd, starUpAdd, simpleUnitPart);
		System.Xml.XmlElement weaponInfo = SimpleUnitDefine.GetWeaponInfo(doc);
		this.aoeEffect = VSUtils.ReadAttrStr(weaponInfo, "aoeEffect", string.Empty);
		this.hitEffect = VSUtils.ReadAttrStr(weaponInfo, "hitEffect", string.Empty);
		this.damageType = VSUtils.ReadAttrEnum<DamageType>(weaponInfo, "damageType", DamageType.Normal);
		this.missileType = VSUtils.ReadAttrEnum<MissileType>(weaponInfo, "missileType", this.missileType);
		this.igornSpecial = VSUtils.ReadAttrBool(weaponInfo, "igornSpecial", this.igornSpecial);
		string a = VSUtils.ReadAttrStr(weaponInfo, "critUnitKeys", string.Empty);
		if (a != string.Empty)
		{
			this.critUnitKeys = a.Split(new char[]
			{
				','
			});
		}
		this.debuffName = VSUtils.ReadAttrStr(weaponInfo, "debuffName", string.Empty);
	}

	/// <summary>
	/// Loads from an already chosen element. With no part, _LoadAdd gets no level or star elements,
	/// so it only clears character bonuses and recomputes totals. The damageType argument applies
	/// only when the node has no damageType attribute.
	/// </summary>
	public void LoadFromNode(System.Xml.XmlElement node, System.Xml.XmlElement levelUpAdd, System.Xml.XmlElement starUpAdd, DamageType damageType, Part part)
	{
		this._LoadPartBase(node);
		if (part != null)
		{
			this._LoadPartAdd(levelUpAdd, starUpAdd, part);
		}
		else
		{
			this._LoadAdd(null, null, 0, 0);
		}
		this.aoeEffect = VSUtils.ReadAttrStr(node, "aoeEffect", string.Empty);
		this.hitEffect = VSUtils.ReadAttrStr(node, "hitEffect", string.Empty);
		this.damageType = VSUtils.ReadAttrEnum<DamageType>(node, "damageType", damageType);
		this.missileType = VSUtils.ReadAttrEnum<MissileType>(node, "missileType", this.missileType);
		this.igornSpecial = VSUtils.ReadAttrBool(node, "igornSpecial", this.igornSpecial);
	}

	/// <summary>
	/// Level and star come as plain numbers rather than from a Part. The damageType set first is
	/// the fallback for the attribute read below.
	/// </summary>
	public void LoadFromNode(System.Xml.XmlElement node, System.Xml.XmlElement levelUpAdd, System.Xml.XmlElement starUpAdd, DamageType damageType, int level, int star)
	{
		this._LoadPartBase(node);
		this._LoadAdd(levelUpAdd, starUpAdd, level, star);
		this.damageType = damageType;
		this.aoeEffect = VSUtils.ReadAttrStr(node, "aoeEffect", string.Empty);
		this.hitEffect = VSUtils.ReadAttrStr(node, "hitEffect", string.Empty);
		this.damageType = VSUtils.ReadAttrEnum<DamageType>(node, "damageType", damageType);
		this.missileType = VSUtils.ReadAttrEnum<MissileType>(node, "missileType", this.missileType);
		this.igornSpecial = VSUtils.ReadAttrBool(node, "igornSpecial", this.igornSpecial);
	}

	/// <summary>
	/// Reads base attributes; each read falls back to the current field value, so missing
	/// attributes keep what is already there. A null element changes nothing.
	/// </summary>
	private void _LoadPartBase(System.Xml.XmlElement e)
	{
		if (e == null)
		{
			return;
		}
		this.attackBase = VSUtils.ReadAttrInt(e, "attack", this.attackBase);
		this.critProbBase = VSUtils.ReadAttrFloat(e, "critProb", this.critProbBase);
		this.critAttackAddPercentBase = VSUtils.ReadAttrFloat(e, "critAttackAddPercent", this.critAttackAddPercentBase);
		this.speed = VSUtils.ReadAttrFloat(e, "speed", this.speed);
		// The bullet turn speed comes from the attribute named bulletRotateSpeed.
		this.rotateSpeed = VSUtils.ReadAttrFloat(e, "bulletRotateSpeed", this.rotateSpeed);
		this.fireRateBase = VSUtils.ReadAttrFloat(e, "fireRate", this.fireRateBase);
		this.durationBase = VSUtils.ReadAttrFloat(e, "duration", this.durationBase);
		this.cooldownBase = VSUtils.ReadAttrFloat(e, "cooldown", this.cooldownBase);
		this.attackDistance = VSUtils.ReadAttrFloat(e, "attackDistance", this.attackDistance);
		// fireDistance falls back to attackDistance, both when the attribute is missing and,
		// below, when it is zero or negative.
		this.fireDistance = VSUtils.ReadAttrFloat(e, "fireDistance", this.attackDistance);
		// aoeRadius and greed fall back to fixed defaults, so they reset on each load instead of
		// keeping earlier values.
		this.aoeRadius = VSUtils.ReadAttrFloat(e, "aoeRadius", 0f);
		this.attackArc = VSUtils.ReadAttrFloat(e, "attackArc", this.attackArc);
		this.aimLead = VSUtils.ReadAttrInt(e, "aimLead", this.aimLead);
		this.dsc = VSUtils.ReadAttrFloat(e, "dsc", this.dsc);
		this.weaponRotateRange = VSUtils.ReadAttrFloat(e, "weaponRotateRange", this.weaponRotateRange);
		this.weaponRotateSpeed = VSUtils.ReadAttrFloat(e, "weaponRotateSpeed", this.weaponRotateSpeed);
		this.fireGuiding = VSUtils.ReadAttrFloat(e, "fireGuiding", this.fireGuiding);
		this.greed = VSUtils.ReadAttrBool(e, "greed", false);
		if (this.fireDistance <= 0f)
		{
			this.fireDistance = this.attackDistance;
		}
	}

	/// <summary>
	/// Adds growth for level and star, clears most character bonuses, then rebuilds the totals.
	/// Level growth uses level - 1, so level 1 adds nothing. Example: a level-up attack of 5 at
	/// level 3 adds 10.
	/// </summary>
	private void _LoadAdd(System.Xml.XmlElement e_levelup, System.Xml.XmlElement e_starup, int level, int star)
	{
		if (e_levelup != null)
		{
			// The product is truncated toward zero by the int cast, so 2 × 2.6 adds 5, not 5.2.
			this.attackBase += (int)((float)(level - 1) * VSUtils.ReadAttrFloat(e_levelup, "attack", 0f));
			this.critProbBase += (float)(level - 1) * VSUtils.ReadAttrFloat(e_levelup, "critProb", 0f);
			this.critAttackAddPercentBase += (float)(level - 1) * VSUtils.ReadAttrFloat(e_levelup, "critAttackAddPercent", 0f);
			this.fireRateBase += (float)(level - 1) * VSUtils.ReadAttrFloat(e_levelup, "fireRate", 0f);
			this.durationBase += (float)(level - 1) * VSUtils.ReadAttrFloat(e_levelup, "duration", 0f);
			// Cooldown growth is subtracted: a positive cooldown attribute shortens the cooldown
			// at each level.
			this.cooldownBase -= (float)(level - 1) * VSUtils.ReadAttrFloat(e_levelup, "cooldown", 0f);
		}
		if (e_starup != null)
		{
			this.attackBase += (int)((float)star * VSUtils.ReadAttrFloat(e_starup, "attack", 0f));
			this.critProbBase += (float)star * VSUtils.ReadAttrFloat(e_starup, "critProb", 0f);
			// Crit damage growth from stars uses star - 1, while the other star additions multiply
			// by star.
			this.critAttackAddPercentBase += (float)(star - 1) * VSUtils.ReadAttrFloat(e_starup, "critAttackAddPercent", 0f);
			this.fireRateBase += (float)star * VSUtils.ReadAttrFloat(e_starup, "fireRate", 0f);
			this.durationBase += (float)star * VSUtils.ReadAttrFloat(e_starup, "duration", 0f);
			this.cooldownBase -= (float)star * VSUtils.ReadAttrFloat(e_starup, "cooldown", 0f);
		}
		// Bonuses from a part do not apply on this path, so these Char fields and the armor and
		// defence flags are zeroed before the totals are built.
		this.attackChar = 0;
		this.critProbChar = 0f;
		this.critAttackAddPercentChar = 0f;
		this.armorPenetration = 0f;
		this.armorDestroy = false;
		this.armorIgnore = false;
		this.defencePenetration = 0f;
		this.backHitCrit = false;
		this.backHitCritAttackAddPercent = 0f;
		this.durationChar = 0f;
		this.cooldownChar = 0f;
		this.attack = this.attackChar + this.attackBase;
		this.critAttackAddPercent = this.critAttackAddPercentBase + this.critAttackAddPercentChar;
		this.fireRate = this.fireRateBase + this.fireRateChar;
		this.critProb = this.critProbBase + this.critProbChar;
		this.duration = this.durationBase + this.durationChar;
		this.cooldown = this.cooldownBase + this.cooldownChar;
		// The crit chance is capped after summing base and bonus, so neither part can push it
		// above 60.
		if (this.critProb > 60f)
		{
			this.critProb = 60f;
		}
	}

	/// <summary>
	/// Same growth rules as _LoadAdd, with level and star taken from the part. When the part's
	/// charList is enabled, its bonuses fill the Char fields and the armor, defence and back-hit
	/// settings. Percentage bonuses are computed against the Base values just updated, so the
	/// growth must come first.
	/// </summary>
	private void _LoadPartAdd(System.Xml.XmlElement e_levelup, System.Xml.XmlElement e_starup, Part part)
	{
		if (e_levelup != null)
		{
			this.attackBase += (int)((float)(part.level - 1) * VSUtils.ReadAttrFloat(e_levelup, "attack", 0f));
			this.critProbBase += (float)(part.level - 1) * VSUtils.ReadAttrFloat(e_levelup, "critProb", 0f);
			this.critAttackAddPercentBase += (float)(part.level - 1) * VSUtils.ReadAttrFloat(e_levelup, "critAttackAddPercent", 0f);
			this.fireRateBase += (float)(part.level - 1) * VSUtils.ReadAttrFloat(e_levelup, "fireRate", 0f);
			this.durationBase += (float)(part.level - 1) * VSUtils.ReadAttrFloat(e_levelup, "duration", 0f);
			this.cooldownBase -= (float)(part.level - 1) * VSUtils.ReadAttrFloat(e_levelup, "cooldown", 0f);
		}
		if (e_starup != null)
		{
			this.attackBase += (int)((float)part.star * VSUtils.ReadAttrFloat(e_starup, "attack", 0f));
			this.critProbBase += (float)part.star * VSUtils.ReadAttrFloat(e_starup, "critProb", 0f);
			this.critAttackAddPercentBase += (float)(part.star - 1) * VSUtils.ReadAttrFloat(e_starup, "critAttackAddPercent", 0f);
			this.fireRateBase += (float)part.star * VSUtils.ReadAttrFloat(e_starup, "fireRate", 0f);
			this.durationBase += (float)part.star * VSUtils.ReadAttrFloat(e_starup, "duration", 0f);
			this.cooldownBase -= (float)part.star * VSUtils.ReadAttrFloat(e_starup, "cooldown", 0f);
		}
		if (part != null && part.charList.enable)
		{
			this.attackChar = part.charList.GetCharGainInt(CharType.WeaponAttackAdd, CharType.WeaponAttackAddPerent, this.attackBase);
			this.critProbChar = part.charList.GetCharGainFloat(CharType.WeaponCritProbAdd, CharType.None, 0f);
			this.critAttackAddPercentChar = part.charList.GetCharGainFloat(CharType.WeaponCritAttackAddPercent, CharType.None, 0f);
			this.armorPenetration = part.charList.GetCharGainFloat(CharType.WeaponArmorPenetrate, CharType.None, 0f);
			this.armorDestroy = part.charList.GetCharBool(CharType.WeaponArmorDestroy);
			this.armorIgnore = part.charList.GetCharBool(CharType.WeaponArmorIgnore);
			this.defencePenetration = part.charList.GetCharGainFloat(CharType.WeaponDefencePenetrate, CharType.None, 0f);
			this.backHitCrit = part.charList.GetCharBool(CharType.WeaponBackHitCrit);
			this.backHitCritAttackAddPercent = part.charList.GetCharGainFloat(CharType.WeaponBackHitCritAttackAddPercent, CharType.None, 0f);
			this.fireRateChar = part.charList.GetCharGainFloat(CharType.None, CharType.WeaponRateAddPerent, this.fireRateBase);
			this.durationChar = part.charList.GetCharGainFloat(CharType.WeaponDurationAdd, CharType.WeaponDurationAddPercent, this.durationBase);
			// The cooldown reduction is negated, so adding cooldownChar to cooldownBase below
			// lowers the total cooldown.
			this.cooldownChar = -part.charList.GetCharGainFloat(CharType.WeaponCooldownReduce, CharType.WeaponCooldownReducePercent, this.cooldownBase);
		}
		this.attack = this.attackChar + this.attackBase;
		this.critAttackAddPercent = this.critAttackAddPercentBase + this.critAttackAddPercentChar;
		this.fireRate = this.fireRateBase + this.fireRateChar;
		this.critProb = this.critProbBase + this.critProbChar;
		this.duration = this.durationBase + this.durationChar;
		this.cooldown = this.cooldownBase + this.cooldownChar;
		if (this.critProb > 60f)
		{
			this.critProb = 60f;
		}
	}

	/// <summary>
	/// Crit damage: attack times (1 + (100 + add) / 100). Example: attack 100 with add 50 gives 100
	/// × 2.5 = 250; with add 0 it doubles.
	/// </summary>
	public static int CalcCritAttack(int baseAttack, float critAttackAddPercent)
	{
		float num = 100f + critAttackAddPercent;
		return (int)((float)baseAttack * (1f + num * 0.01f));
	}

	/// <summary>
	/// True when the attack direction points the same way the target faces, i.e. the hit comes from
	/// behind. If both vectors are unit length, the 0.17 threshold means under about 80 degrees
	/// apart. A zero direction never counts.
	/// </summary>
	public static bool IsAttackBack(Vector3 attackDir, Unit dstUnit)
	{
		return !attackDir.Equals(Vector3.zero) && (double)Vector3.Dot(attackDir, dstUnit.GetDirVector()) > 0.17;
	}

	public static bool IsAttackBack(Vector3 attackDir, Part dstPart)
	{
		return !attackDir.Equals(Vector3.zero) && (double)Vector3.Dot(attackDir, dstPart.GetDirVector()) > 0.17;
	}

	/// <summary>
	/// Matches a damage type to a defence type by their shared numeric value, or through the two
	/// broad types, which cover every defence type up to Super or up to Heavy by enum order.
	/// </summary>
	public static bool IsAnti(DamageType damageType, DefenceType defenceType)
	{
		return damageType == (DamageType)defenceType || (damageType == DamageType.AntiLMHS && defenceType <= DefenceType.Super) || (damageType == DamageType.AntiLMH && defenceType <= DefenceType.Heavy);
	}

	/// <summary>
	/// Defence reduces damage by defence / (60 + defence) after penetration, rounded up. Example:
	/// 100 damage against defence 60 with no penetration gives 100 × (1 − 60/120) = 50. A matching
	/// damage type is first scaled by the global anti factor.
	/// </summary>
	public static int DamageOnDefence(int damageTake, AttackInfo info, int defence, DefenceType type)
	{
		float damage = damageTake;
		if (AttackInfo.IsAnti(info.damageType, type))
		{
			damage *= VSGobal.GetAntiDamageFactor();
		}
		float halfDamageDefence = 60f;
		float defenceLeft = defence - info.defencePenetration;
		if (defenceLeft < 0f)
		{
			defenceLeft = 0f;
		}
		return (int)Mathf.Ceil(damage * (1f - defenceLeft / (halfDamageDefence + defenceLeft)));
	}

	/// <summary>
	/// Armor first blocks damage, then wears down by the damage that passes. Ignore lets all damage
	/// through without wearing armor; destroy lets it all through and reports the full max armor as
	/// used up.
	/// </summary>
	public static int DamageOnArmor(int damageTake, AttackInfo info, int curArmor, int maxArmor, out int armorConsume)
	{
		if (info.armorIgnore)
		{
			armorConsume = 0;
			return damageTake;
		}
		if (info.armorDestroy)
		{
			armorConsume = maxArmor;
			return damageTake;
		}
		float damagePerArmor = 2f;
		// Penetration is a percentage of current armor that stops blocking. Example: 30 armor with
		// 50 penetration blocks 15, so 100 damage passes 85 and uses ceil(85 / 2) = 43 armor.
		float armorBlock = (1f - info.armorPenetration * 0.01f) * curArmor;
		int damagePassed = 0;
		armorConsume = 0;
		if (armorBlock >= damageTake)
		{
			damagePassed = 0;
		}
		else
		{
			damagePassed = damageTake - (int)armorBlock;
			armorConsume = (int)Mathf.Ceil(damagePassed / damagePerArmor);
		}
		return damagePassed;
	}

	/// <summary>
	/// Static crit roll with no name-key check. A back hit with backHitCrit always crits with the
	/// back bonus; a chance below 0.001 never crits; 99.999 or more always crits without rolling.
	/// </summary>
	public static int CalcDamageValue(AttackInfo info, bool isBack, out bool crit)
	{
		if (info.backHitCrit && isBack)
		{
			int result = AttackInfo.CalcCritAttack(info.attack, info.critAttackAddPercent + info.backHitCritAttackAddPercent);
			crit = true;
			return result;
		}
		if (info.critProb < 0.001f)
		{
			crit = false;
			return info.attack;
		}
		if (info.critProb >= 99.999f || UnityEngine.Random.Range(0f, 100f) < info.critProb)
		{
			crit = true;
			return AttackInfo.CalcCritAttack(info.attack, info.critAttackAddPercent);
		}
		crit = false;
		return info.attack;
	}

	/// <summary>
	/// Label, line break, total attack, and the bonus in green only when it is positive.
	/// </summary>
	public string ToAttackText()
	{
		return string.Concat(new string[]
		{
			AlralioLocalization.GetCore("Attribute", "Attack"),
			"\n",
			this.attack.ToString(),
			(this.attackChar > 0) ? string.Format("<color=#00ff00ff>(+{0})</color>", this.attackChar) : string.Empty
		});
	}

	public string ToFireRateText()
	{
		return string.Concat(new string[]
		{
			AlralioLocalization.GetCore("Attribute", "FireRate"),
			"\n",
			this.F2(this.fireRate),
			(this.fireRateChar > 0f) ? string.Format("<color=#00ff00ff>(+{0})</color>", this.F2(this.fireRateChar)) : string.Empty
		});
	}

	/// <summary>
	/// Two lines: crit chance, then crit damage shown as 100 plus the add percent, each with its
	/// green bonus when positive.
	/// </summary>
	public string ToCritProbText()
	{
		string text = string.Concat(new string[]
		{
			AlralioLocalization.GetCore("Attribute", "CritProb"),
			"\n",
			this.F2(this.critProb),
			"%",
			(this.critProbChar > 0f) ? string.Format("<color=#00ff00ff>(+{0}%)</color>", this.F2(this.critProbChar)) : string.Empty
		});
		string text2 = string.Concat(new string[]
		{
			AlralioLocalization.GetCore("Attribute", "CritAttackAddPercent"),
			"\n",
			this.F2(100f + this.critAttackAddPercent),
			"%",
			(this.critAttackAddPercentChar > 0f) ? string.Format("<color=#00ff00ff>(+{0}%)</color>", this.F2(this.critAttackAddPercentChar)) : string.Empty
		});
		return text + "\n" + text2;
	}

	/// <summary>
	/// Per-cycle attack is attack divided by dsc and truncated; with attack 10 and dsc 0.5 it shows
	/// 20.
	/// </summary>
	public string ToAttackDPCText()
	{
		return string.Concat(new string[]
		{
			AlralioLocalization.GetCore("Attribute", "AttackDPC"),
			"\n",
			((int)((float)this.attack / this.dsc)).ToString(),
			(this.attackChar > 0) ? string.Format("<color=#00ff00ff>(+{0})</color>", (int)((float)this.attackChar / this.dsc)) : string.Empty
		});
	}

	/// <summary>
	/// Share of time active, rounded to whole percent: duration 3 and cooldown 7 show 30%.
	/// </summary>
	public string ToCoolRateText()
	{
		float num = this.duration / (this.duration + this.cooldown) * 100f;
		return AlralioLocalization.GetCore("Attribute", "CoolRate") + "\n" + num.ToString("f0") + "%";
	}

	public string ToFireDistanceText()
	{
		return AlralioLocalization.GetCore("Attribute", "FireDistance") + "\n" + this.fireDistance;
	}

	public string ToDefencePenetrationText()
	{
		return AlralioLocalization.GetCore("Attribute", "DefencePenetration") + "\n" + string.Format("{0}", this.defencePenetration) + string.Format("<color=#00ff00ff>(+{0})</color>", this.defencePenetration);
	}

	/// <summary>
	/// Rounds to two decimals before formatting, so 1.236 shows as 1.24.
	/// </summary>
	private string F2(float v)
	{
		return string.Format("{0}", Math.Round((double)v, 2));
	}

	/// <summary>
	/// Writes lines for the info panel: attack and fire rate for bullets, per-cycle attack,
	/// duration and cooldown for DPC, then crit lines only when the values exceed 0.001.
	/// </summary>
	public void ToInfoText(PartInfoText pi)
	{
		if (this.attackType == AttackType.Bullet)
		{
			pi.Add(AlralioLocalization.GetCore("Attribute", "Attack") + " " + this.attack.ToString() + ((this.attackChar > 0) ? string.Format("<color=#00ff00ff>(+{0})</color>", this.attackChar) : string.Empty), string.Empty);
			pi.Add(AlralioLocalization.GetCore("Attribute", "FireRate") + " " + this.fireRate.ToString() + ((this.fireRateChar > 0f) ? string.Format("<color=#00ff00ff>(+{0})</color>", this.fireRateChar) : string.Empty), string.Empty);
		}
		else if (this.attackType == AttackType.DPC)
		{
			pi.Add(AlralioLocalization.GetCore("Attribute", "AttackDPC") + " " + ((int)((float)this.attack / this.dsc)).ToString() + ((this.attackChar > 0) ? string.Format("<color=#00ff00ff>(+{0})</color>", (int)((float)this.attackChar / this.dsc)) : string.Empty), string.Empty);
			pi.Add(AlralioLocalization.GetCore("Attribute", "Duration") + " " + this.duration.ToString() + ((this.durationChar > 0f) ? string.Format("<color=#00ff00ff>(+{0})</color>", this.durationChar) : string.Empty), string.Empty);
			pi.Add(AlralioLocalization.GetCore("Attribute", "Cooldown") + " " + this.cooldown.ToString() + ((this.cooldownChar > 0f) ? string.Format("<color=#00ff00ff>(-{0})</color>", this.cooldownChar) : string.Empty), string.Empty);
		}
		if (this.critProb > 0.001f)
		{
			pi.Add(AlralioLocalization.GetCore("Attribute", "CritProb") + " " + this.critProb.ToString() + "%" + ((this.critProbChar > 0f) ? string.Format("<color=#00ff00ff>(+{0}%)</color>", this.critProbChar) : string.Empty), string.Empty);
		}
		if (this.critAttackAddPercent > 0.001f)
		{
			pi.Add(AlralioLocalization.GetCore("Attribute", "CritAttackAddPercent") + " " + this.critAttackAddPercent.ToString() + "%" + ((this.critAttackAddPercentChar > 0f) ? string.Format("<color=#00ff00ff>(+{0}%)</color>", this.critAttackAddPercentChar) : string.Empty), string.Empty);
		}
	}

	/// <summary>
	/// Instance form of CalcCritAttack using this weapon's attack and add percent.
	/// </summary>
	public int GetCritAttack()
	{
		float num = 100f + this.critAttackAddPercent;
		return (int)((float)this.attack * (1f + num * 0.01f));
	}

	/// <summary>
	/// Crit damage that also includes the back-hit add percent.
	/// </summary>
	public int GetCritAttackFromBack()
	{
		float num = 100f + this.critAttackAddPercent + this.backHitCritAttackAddPercent;
		return (int)((float)this.attack * (1f + num * 0.01f));
	}

	/// <summary>
	/// Picks the damage for one hit. A back hit with backHitCrit crits first. Next, any name key
	/// found as a substring of the target unit's name forces a crit. Otherwise the chance is
	/// rolled. Every crit on this path, rolled ones too, uses GetCritAttackFromBack, so the
	/// back-hit bonus is always added.
	/// </summary>
	public int GetAttackDamage(ref TargetPick pick, bool isBack, out bool crit)
	{
		if (this.backHitCrit && isBack)
		{
			int critAttackFromBack = this.GetCritAttackFromBack();
			crit = true;
			return critAttackFromBack;
		}
		if (this.critUnitKeys != null && this.critUnitKeys.Length > 0)
		{
			Unit ownUnit = pick.GetOwnUnit();
			foreach (string value in this.critUnitKeys)
			{
				if (ownUnit.unitName.Contains(value))
				{
					int critAttackFromBack = this.GetCritAttackFromBack();
					crit = true;
					return critAttackFromBack;
				}
			}
		}
		int result;
		// A chance of zero or less skips the roll; 99.999 or more crits without calling Random.
		if (this.critProb <= 0f)
		{
			result = this.attack;
			crit = false;
		}
		else if (this.critProb >= 99.999f || UnityEngine.Random.Range(0f, 100f) < this.critProb)
		{
			result = this.GetCritAttackFromBack();
			crit = true;
		}
		else
		{
			result = this.attack;
			crit = false;
		}
		return result;
	}

	/// <summary>
	/// Applies one hit without spawning effects. The attacker's buffs react first; the hit stops if
	/// the pick has no owning unit. A working shield takes the damage, rolled without back-hit, and
	/// the hit ends there unless some damage comes through. The debuff is added before the unit
	/// takes damage.
	/// </summary>
	public void AttackOnWithNoHitEffect(TargetPick pick, Vector3 attackDir, Unit fromUnit)
	{
		bool crit;
		int damage;
		int damageThroughShield = 0;
		if (fromUnit != null)
		{
			fromUnit.buffList.OnAttackOn(pick);
		}
		Unit ownUnit = pick.GetOwnUnit();
		if (ownUnit == null)
		{
			return;
		}
		if (this.greed)
		{
			this.Greed(fromUnit, pick.point);
		}
		if (pick.shield != null && pick.shield.IsWork())
		{
			damage = this.GetAttackDamage(ref pick, false, out crit);
			damageThroughShield = pick.shield.TakeDamage(damage, this, crit, pick.point, fromUnit);
			if (damageThroughShield <= 0)
			{
				return;
			}
		}
		if (this.debuffName != null && fromUnit != null)
		{
			Buff.CreateAndAdd(ownUnit, fromUnit, this.debuffName);
		}
		if (pick.unit != null)
		{
			bool isBack = AttackInfo.IsAttackBack(attackDir, pick.unit);
			// Damage that came through the shield is used as is and never counts as a crit, so it
			// is not rolled a second time.
			if (damageThroughShield > 0)
			{
				damage = damageThroughShield;
				crit = false;
			}
			else
			{
				damage = this.GetAttackDamage(ref pick, isBack, out crit);
			}
			if (damage > 0)
			{
				pick.unit.TakeDamage(damage, this, crit, pick.point, fromUnit);
			}
		}
	}

	/// <summary>
	/// Same order as AttackOnWithNoHitEffect, plus a hit effect on the owning unit's transform. A
	/// shield hit shows its own effect even when it absorbs everything; a unit hit shows one even
	/// when the damage is zero.
	/// </summary>
	public void AttackOn(TargetPick pick, Vector3 attackDir, Unit fromUnit, string hitEffectName, Color effectColor, Style effectStyle)
	{
		bool crit;
		int damage;
		int damageThroughShield = 0;
		if (fromUnit != null)
		{
			fromUnit.buffList.OnAttackOn(pick);
		}
		Unit ownUnit = pick.GetOwnUnit();
		if (ownUnit == null)
		{
			return;
		}
		if (this.greed)
		{
			this.Greed(fromUnit, pick.point);
		}
		if (pick.shield != null && pick.shield.IsWork())
		{
			damage = this.GetAttackDamage(ref pick, false, out crit);
			damageThroughShield = pick.shield.TakeDamage(damage, this, crit, pick.point, fromUnit);
			EffectManager.CreateHitEffect(hitEffectName, effectColor, effectStyle, pick.point, pick.GetOwnUnit().GetTransform());
			if (damageThroughShield <= 0)
			{
				return;
			}
		}
		if (this.debuffName != null && fromUnit != null)
		{
			Buff.CreateAndAdd(ownUnit, fromUnit, this.debuffName);
		}
		if (pick.unit != null)
		{
			bool isBack = AttackInfo.IsAttackBack(attackDir, pick.unit);
			if (damageThroughShield > 0)
			{
				damage = damageThroughShield;
				crit = false;
			}
			else
			{
				damage = this.GetAttackDamage(ref pick, isBack, out crit);
			}
			if (damage > 0)
			{
				pick.unit.TakeDamage(damage, this, crit, pick.point, fromUnit);
			}
			EffectManager.CreateHitEffect(hitEffectName, effectColor, effectStyle, pick.point, pick.GetOwnUnit().GetTransform());
		}
	}

	/// <summary>
	/// Chance to earn battle money on a hit, only during battle and only when the attacker's
	/// playerId is 0. The amount depends on the attacker's level; it is added to the battle total
	/// and shown as popup text at the hit point.
	/// </summary>
	private void Greed(Unit fromUnit, Vector3 pos)
	{
		if (Common.isInBattle && this.greed)
		{
			if (fromUnit != null && fromUnit.playerId == 0 && UnityEngine.Random.Range(0f, 100f) < VSGobal.GetGreedProb(true))
			{
				int greedMoney = VSGobal.GetGreedMoney(fromUnit.level);
				VS2BattleMain.instance.moneyBattleGet += greedMoney;
				string txt = AlralioLocalization.FormatScene<int>("ItemMoney", greedMoney);
				BattleTextPopManager.Draw(txt, Color.white, pos, true);
			}
		}
	}
}
