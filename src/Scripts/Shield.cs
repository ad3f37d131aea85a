/*
 * A shield layered over a Unit that absorbs damage and regenerates over time. CreateShield loads
 * the prefab and Init parents it to a unit. Load accumulates base, level, star and trait values,
 * Clear resets them, and Apply turns them into hp, defence and rps and refills curHp. Start then
 * scales the object to the unit and spawns three effects that Reinit, Renew and TakeDamage expect
 * to exist. TakeDamage drains curHp and returns any overflow; a broken shield stays in repair
 * until Reinit or Renew, while Update keeps regenerating it.
 */
using System.Xml;
using UnityEngine;

public class Shield : MonoBehaviour
{
    /// <summary>
    /// hp is the maximum from Apply and curHp the current amount; the Base fields accumulate in
    /// Load, and the Add and AddPercent fields come from part traits.
    /// </summary>
    [HideInInspector] public int curHp;
    [HideInInspector] public int hp;
    [HideInInspector] public int hpBase;
    [HideInInspector] public int hpAdd;
    [HideInInspector] public float hpAddPercent;

    [HideInInspector] public int defence;
    [HideInInspector] public int defenceBase;
    [HideInInspector] public int defenceAdd;
	[HideInInspector] public float defenceAddPercent;

	[HideInInspector] public float rps;
	[HideInInspector] public float rpsBase;
	[HideInInspector] public float rpsAdd;

	/// <summary>
	/// True while the shield is broken or switched off; IsWork is false then, even with curHp above
	/// 0.
	/// </summary>
	[HideInInspector] public bool inRepiar;

	/// <summary>
	/// An explicit scale for the shield; 0 in X makes Start size it from the unit's bounds instead.
	/// </summary>
	[HideInInspector] public float shieldExtendX;
	[HideInInspector] public float shieldExtendY;
    
    /// <summary>
    /// While set, TakeDamage absorbs nothing and returns 0.
    /// </summary>
    private bool invincible ;
    public Unit unit;

    public GameObject shineEffectProto;
    public GameObject onEffectProto;
    private ShieldShineEffect m_EffectLeft;
    private ShieldOnEffect m_EffectOn;
    private ShieldShineEffect m_EffectRight;


    private const float RECOVERY_CYCLE = 0.5f;
    private const float RECOVERY_FACTOR_IN_REPAIR = 2f;
    private const float START_RECOVERY_TIME = 2f;

    /// <summary>
    /// Countdown to the next regeneration tick in Update.
    /// </summary>
    private float m_RTimer;
    private float m_StartRTimer;

    public static Shield CreateShield()
    {
        string path = "Common/Shield";
        GameObject go = Resources.Load<GameObject>(path);

        // Logs the failure and returns null when the prefab is missing, so callers must check.
        if (go == null)
        {
            Debug.LogError("Load Skill/Shield fail: " + path);
            return null;
        }

        GameObject goto_shield = Object.Instantiate<GameObject>(go);
        return goto_shield.GetComponent<Shield>();
    }

    public void Clear()
	{
		// Resets only what Load adds to and the trait bonuses; shieldExtendX/Y and the final hp,
		// defence and rps keep their values until Load and Apply run again.
		this.hpBase = 0;
		this.defenceBase = 0;
		this.rpsBase = 0f;
		this.defenceAdd = 0;
		this.defenceAddPercent = 0f;
		this.hpAdd = 0;
		this.hpAddPercent = 0f;
		this.rpsAdd = 0f;
	}

	public void Reinit()
	{
		// Refills to the maximum from Apply. Needs Start to have run, because m_EffectOn is
		// created there.
		this.curHp = this.hp;
		this.inRepiar = false;
		base.GetComponent<PolygonCollider2D>().enabled = true;
		this.m_EffectOn.gameObject.SetActive(true);
		this.m_StartRTimer = 0f;
		this.m_RTimer = 0f;
		// A zero-hp shield is hidden entirely.
		if (this.hp == 0)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			base.gameObject.SetActive(true);
		}
		this.invincible = false;
	}

	public void Renew()
	{
		// Ends repair only while hp remains; it does not restore curHp.
		if (this.curHp > 0)
		{
			base.gameObject.SetActive(true);
			this.inRepiar = false;
			base.GetComponent<PolygonCollider2D>().enabled = true;
			this.m_EffectOn.gameObject.SetActive(true);
		}
	}

	public void Invincible(bool yes)
	{
		// Turning invincibility off also hides the shield and marks it in repair, so IsWork stays
		// false until Reinit or Renew.
		base.gameObject.SetActive(yes);
		this.inRepiar = !yes;
		this.invincible = yes;
	}

	public void EnableShield(bool yes)
	{
		// Same show and hide as Invincible, but the invincible flag is left as it is.
		base.gameObject.SetActive(yes);
		this.inRepiar = !yes;
	}

	public void Load(XmlElement e, XmlElement e_levelup,XmlElement e_starup, Part part)
	{
		// Base values add up, so calling Load once per part sums their shields.
		this.hpBase += VSUtils.ReadAttrInt(e, "shieldHp", 0);
		this.defenceBase += VSUtils.ReadAttrInt(e, "shieldDefence", 0);
		this.rpsBase += VSUtils.ReadAttrFloat(e, "shieldRps", 0f);
		this.shieldExtendX += VSUtils.ReadAttrFloat(e, "shieldExtendX", 0f);
		this.shieldExtendY += VSUtils.ReadAttrFloat(e, "shieldExtendY", 0f);
		if (e_levelup != null)
		{
			// The level bonus counts from level 1: level 4 with shieldHp 25 per level adds 75.
			this.hpBase += (int)((float)(part.level - 1) * VSUtils.ReadAttrFloat(e_levelup, "shieldHp", 0f));
			this.defenceBase += (int)((float)(part.level - 1) * VSUtils.ReadAttrFloat(e_levelup, "shieldDefence", 0f));
			// The rps bonus is truncated to a whole number first: level 4 at 0.3 per level gives
			// 0.9, so nothing is added.
			this.rpsBase += (float)((int)((float)(part.level - 1) * VSUtils.ReadAttrFloat(e_levelup, "shieldRps", 0f)));
			// Star bonuses sit inside this branch, so they need e_levelup as well as e_starup.
			this.hpBase += (int)((float)part.star * VSUtils.ReadAttrFloat(e_starup, "shieldHp", 0f));
			this.defenceBase += (int)((float)part.star * VSUtils.ReadAttrFloat(e_starup, "shieldDefence", 0f));
			this.rpsBase += (float)((int)((float)part.star * VSUtils.ReadAttrFloat(e_starup, "shieldRps", 0f)));
		}
		if (part != null && part.charList.enable)
		{
			// Trait bonuses are assigned rather than summed, so the last loaded part with an
			// enabled trait list sets them.
			this.defenceAdd = part.charList.GetCharGainInt(CharType.ShieldDefenceAdd);
			this.defenceAddPercent = part.charList.GetCharGainFloat(CharType.ShieldDefenceAddPercent);
			this.hpAdd = part.charList.GetCharGainInt(CharType.ShieldHpAdd);
			this.hpAddPercent = part.charList.GetCharGainFloat(CharType.ShieldHpAddPercent);
			this.rpsAdd = part.charList.GetCharGainFloat(CharType.ShieldRps);
		}
	}

	public void Apply()
	{
		// Percent first, then the flat bonus, then truncation: hpBase 400 with 25% and +30 gives
		// 530.
		this.hp = (int)((float)this.hpBase * (1f + this.hpAddPercent / 100f) + (float)this.hpAdd);
		this.defence = (int)((float)this.defenceBase * (1f + this.defenceAddPercent / 100f) + (float)this.defenceAdd);
		this.rps = this.rpsBase + this.rpsAdd;
		// Refills the shield, so a later Apply restores full hp.
		this.curHp = this.hp;
	}

	public void Init(Unit u)
	{
		this.unit = u;
		base.gameObject.layer = LayerManager.GetLayer(this.unit.faction).unitLayer;
		base.transform.SetParent(u.transform);
		base.transform.localPosition = Vector3.zero;
		base.transform.localEulerAngles = Vector3.zero;
	}

    private void Start()
    {
        if (this.unit == null)
        {
            return;
        }
        // Without an explicit extent, width is the x extent plus 32. Height is 1.5 times the x
        // extent plus 32 for wide units, otherwise 1.25 times the y extent plus 32, so extents
        // (40, 60) give (72, 107).
        if (this.shieldExtendX == 0f)
        {
            if (this.unit.bound.extents.x > this.unit.bound.extents.y)
            {
                base.transform.localScale = new Vector3(this.unit.bound.extents.x + 32f, this.unit.bound.extents.x * 1.5f + 32f, 1f);
            }
            else
            {
                base.transform.localScale = new Vector3(this.unit.bound.extents.x + 32f, this.unit.bound.extents.y * 1.25f + 32f, 1f);
            }
        }
        else
        {
            // The two-argument Vector3 leaves z at 0.
            base.transform.localScale = new Vector3(this.shieldExtendX, this.shieldExtendY);
        }
        // Two shine effects face opposite sides, at 90 and 270 degrees, for hits from the right
        // and the left; a third effect shows the shield as up.
        GameObject gameObject = Object.Instantiate<GameObject>(this.shineEffectProto);
        gameObject.transform.SetParent(base.transform);
        gameObject.transform.localScale = 2.2f * Vector3.one;
        gameObject.transform.localPosition = new Vector3(0f, 0f, -0.01f);
        gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        this.m_EffectRight = gameObject.GetComponent<ShieldShineEffect>();
        GameObject gameObject2 = Object.Instantiate<GameObject>(this.shineEffectProto);
        gameObject2.transform.SetParent(base.transform);
        gameObject2.transform.localScale = 2.1f * Vector3.one;
        gameObject2.transform.localPosition = new Vector3(0f, 0f, -0.01f);
        gameObject2.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
        this.m_EffectLeft = gameObject2.GetComponent<ShieldShineEffect>();
        GameObject gameObject3 = Object.Instantiate<GameObject>(this.onEffectProto);
        gameObject3.transform.SetParent(base.transform);
        gameObject3.transform.localScale = 2.1f * Vector3.one;
        gameObject3.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        gameObject3.transform.localEulerAngles = Vector3.zero;
        this.m_EffectOn = gameObject3.GetComponent<ShieldOnEffect>();
        // Fills curHp from hp as it stands when Start runs; a zero hp hides the shield.
        this.curHp = this.hp;
        if (this.hp == 0)
        {
            base.gameObject.SetActive(false);
        }
    }

    public int TakeDamage(int damage, AttackInfo info, bool crit, Vector3 attackPos, Unit fromUnit)
    {
        // Early exits return 0 and leave the regeneration timer alone.
        if (this.invincible)
        {
            return 0;
        }
        int result = 0;
        if (damage <= 0)
        {
            return 0;
        }
        // Any hit that passes these checks, even one dodged below, zeroes the countdown, so
        // regeneration ticks again on the next Update.
        this.m_StartRTimer = 0f;
        this.m_RTimer = 0f;
        if (this.unit.dodge > 0f)
        {
            float num = this.unit.dodge;
            // Weapon types ordered after Close cut dodge by a quarter, so dodge 40 becomes 30.
            if (info.weaponType > WeaponType.Close)
            {
                num *= 0.75f;
            }
            // A dodge of 99.999 or more always dodges, without a roll.
            if (num >= 99.999f || Random.Range(0f, 100f) < num)
            {
                BattleTextPopManager.DrawGoodState(AlralioLocalization.GetScene("Dodge"), this.unit.faction, attackPos, true);
                return 0;
            }
        }
        int num2 = AttackInfo.DamageOnDefence(damage, info, this.defence, DefenceType.Other);
        if (info.weaponType > WeaponType.Close)
        {
            // Those weapon types also do only 60% of the damage left after defence.
            num2 = (int)((float)num2 * 0.6f);
        }
        if (num2 > 0)
        {
            // A breaking hit returns the overflow, so 80 against curHp 50 returns 30, and turns
            // off the collider and the up effect until Reinit or Renew.
            if (num2 >= this.curHp)
            {
                result = num2 - this.curHp;
                this.curHp = 0;
                this.inRepiar = true;
                this.m_RTimer = 0.5f;
                base.GetComponent<PolygonCollider2D>().enabled = false;
                this.m_EffectOn.gameObject.SetActive(false);
            }
            else
            {
                this.curHp -= num2;
            }
            // The popup and OnDamageBy use the whole post-defence amount, even when part of it
            // overflowed.
            BattleTextPopManager.DrawDamageShield(num2, this.unit.faction, attackPos, crit);
            Vector3 attackDstDir = attackPos - this.unit.transform.position;
            if (VSUtils.AtLeftOrRight(this.unit.GetDirVector(), attackDstDir))
            {
                this.m_EffectLeft.Play();
            }
            else
            {
                this.m_EffectRight.Play();
            }
            if (fromUnit != null)
            {
                // Lets the unit's buffs react, for example BuffThorns.
                this.unit.OnDamageBy(fromUnit, num2);
            }
        }
        return result;
    }

    public void Update()
    {
        // Common.pause freezes regeneration; an inactive shield GameObject gets no Update from
        // Unity at all.
        if (Common.pause)
        {
            return;
        }
        if (this.rps > 0f)
        {
            // Regeneration also runs while broken, but IsWork stays false until inRepiar is
            // cleared.
            if (this.curHp < this.hp)
            {
                this.m_RTimer -= Time.deltaTime;
                if (this.m_RTimer < 0f)
                {
                    // Each 0.5 s tick adds half of rps, truncated: rps 15 gives 7 per tick, or 14
                    // per second, and rps below 2 adds nothing.
                    this.curHp += (int)(0.5f * this.rps);
                    this.curHp = Mathf.Min(this.curHp, this.hp);
                    this.m_RTimer = 0.5f;
                }
            }
            else
            {
                this.m_RTimer = 0.5f;
            }
        }
    }

    public bool IsWork()
    {
        return this.curHp > 0 && !this.inRepiar;
    }

    public string ToHpText()
    {
        // Each line shows the final value, plus a green rich-text bonus when that value exceeds
        // the base.
        string text = AlralioLocalization.GetCore("Attribute", "ShieldHp") + "\n" + this.hp.ToString() + ((this.hp - this.hpBase > 0) ? string.Format("<color=#00ff00ff>(+{0})</color>", this.hp - this.hpBase) : string.Empty);
        string str = AlralioLocalization.GetCore("Attribute", "ShieldDefence") + "\n" + this.defence.ToString() + ((this.defence - this.defenceBase > 0) ? string.Format("<color=#00ff00ff>(+{0})</color>", this.defence - this.defenceBase) : string.Empty);
        return text + "\n" + str;
    }

    public string ToDefenceText()
    {
        return AlralioLocalization.GetCore("Attribute", "ShieldDefence") + " " + this.defence.ToString() + ((this.defence - this.defenceBase > 0) ? string.Format("<color=#00ff00ff>(+{0})</color>", this.defence - this.defenceBase) : string.Empty);
    }

    public string ToRpsText()
    {
        return AlralioLocalization.GetCore("Attribute", "ShieldRps") + " " + this.rps.ToString() + ((this.rps - this.rpsBase > 0f) ? string.Format("<color=#00ff00ff>(+{0})</color>", this.rps - this.rpsBase) : string.Empty);
    }
}
