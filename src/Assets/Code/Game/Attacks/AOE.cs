/*
 * Deals one area hit around a point and plays a sprite animation for effectDuration seconds. Init
 * needs the frames that Awake loaded. It sizes the effect from aoeRadius, records the attacker,
 * faction colour and style, may shake the camera and starts _TakeAttack. After a short delay that
 * coroutine circle-casts against the opposing faction's units. It damages shields first, then
 * units no shield covers, and Update animates the frames and frees the object.
 */
using UnityEngine;
using System.Collections;

/// <summary>
///  AOE 伤害。
///  先对范围内的护盾造成伤害，再对不受其他护盾保护的单位造成伤害，均需通过过滤器。
/// </summary>
public class AOE : MonoBehaviour 
{
    public string spriteName;

    public bool shake = false;
    protected const float TAKE_ATTACK_DELAY = 0.05f;

    /// <summary>
    /// 效果的总时间。
    /// </summary>
    public float effectDuration = 0f;
    protected float m_EffectTimer = 0f;
    protected Sprite[] m_Sprites;
    protected AttackInfo m_Info;
    protected Unit m_Unit;
    protected Color m_Color;
    protected Style m_Style;
    protected int m_Faction;
    /// <summary>
    /// 过滤器。
    /// </summary>
    protected AttackUtils.AttackRangeFilter m_Filter = new AttackUtils.AttackRangeFilter();

    public void Init(Vector3 position, AttackInfo info, Unit unit, Style style, int faction)
    {
        m_Info = info;
        m_Info.weaponType = WeaponType.AOE;

        transform.position = position + new Vector3(0, 0, -1);
        // Scale follows the diameter, so an aoeRadius of 50 gives a scale of 100, the same circle
        // the cast uses.
        transform.localScale = new Vector3(info.aoeRadius * 2, info.aoeRadius * 2, 1);

        m_EffectTimer = effectDuration;
        m_Unit = unit;
        m_Color = Common.factions[faction].mainColor;
        m_Style = style;
        m_Faction = faction;

        StartCoroutine(_TakeAttack());

        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<SpriteRenderer>().sprite = m_Sprites[0];
        if (tk2dCamera.Instance.GetComponent<ShakeCamera>() != null && shake)
        {
            // 800 squared is 640000, so only effects within 800 units of the camera shake it.
            if ((tk2dCamera.Instance.transform.position - transform.position).sqrMagnitude < 640000)
            {
                tk2dCamera.Instance.GetComponent<ShakeCamera>().Shake(5, 15);
            }
        }

        VSAudioPlayer.Play(VSAudio.EffectAOE);
    }

	void Awake() 
    {
        // Init and Update index this array, so spriteName must name at least one sprite.
        m_Sprites = Resources.LoadAll<Sprite>("Flyer/Image/" + spriteName);
	}
	
	void Start () 
    {
	
	}

    protected virtual IEnumerator _TakeAttack()
    {
        yield return new WaitForSeconds(TAKE_ATTACK_DELAY);

        // Reset for each attack so nothing the filter kept from an earlier use of this object
        // carries over.
        m_Filter.Clear();

        RaycastHit2D[] hits;
        hits = Physics2D.CircleCastAll(transform.position, m_Info.aoeRadius, Vector2.zero, Mathf.Infinity, LayerManager.GetLayer(m_Faction).oppUnitMask);

        TargetPick pick = TargetPick.none;
        // 首先对护盾造成伤害。
        for (int i = 0; i < hits.Length; i++)
        {
            {
                pick = TargetPick.From(ref hits[i]);
                pick.ToShield();
                if (pick.shield != null)
                {
                    if (m_Filter.Test(ref pick))
                    {
                        m_Info.AttackOn(pick, Vector3.zero, m_Unit, "NONE", m_Color, m_Style);
                    }
                }
            }
        }

        // 再对单位造成伤害。
        for (int i = 0; i < hits.Length; i++)
        {
            // Shield hits were already handled in the first pass, so they are skipped here.
            pick = TargetPick.From(ref hits[i]);
            pick.ToShield();
            if (pick.shield != null)
            {
                continue;
            }

            if (pick)
            {
                Unit t = pick.GetOwnUnit();
                // Special units are exempt only when the attack info says to ignore them.
                if (t.isSpecial && m_Info.igornSpecial)
                {
                    continue;
                }
                if (t.IsProjectByOtherShield())
                {
                    continue;
                }

                if (m_Filter.Test(ref pick))
                {
                    m_Info.AttackOn(pick, Vector3.zero, m_Unit, "NONE", m_Color, m_Style);
                }
            }
        }
    }

    void Update()
    {
        // The 0.01 offset keeps the frame below Length at the end. With 4 frames, a duration of 1
        // and a timer of 0.5, Lerp gives 1.96, so frame 1 is shown.
        int index = Mathf.FloorToInt(Mathf.Lerp(0, m_Sprites.Length, (effectDuration - m_EffectTimer) / effectDuration - 0.01f));
        GetComponent<SpriteRenderer>().sprite = m_Sprites[index];

        // AOE 动态效果
        m_EffectTimer -= Time.deltaTime;
        if (m_EffectTimer < 0)
        {
            FlyerManager.Free(this.gameObject);
        }
    }
}
