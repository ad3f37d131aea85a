/*
 * Flies a projectile in a straight line toward the fixed point in AttackInfo.positionDest. It
 * moves at info.speed on each unpaused frame, and Init must run first because Update reads m_Info.
 * When it gets within one world unit of that point, or after any collision, it spawns an area
 * effect through FlyerManager.CreateAOE and returns itself to FlyerManager. Team tint and sprite
 * variant are applied only on the first Init of each instance.
 */
using DG.Tweening;
using UnityEngine;

public class PositionBulletAOE : MonoBehaviour, IBullet
{
	public bool useTeamColor = true;

	public string aoeName = "AOE";

	protected AttackInfo m_Info;

	protected Vector3 m_Direction;

	protected int m_Faction;

	protected GameObject m_fromGO;

	protected Unit m_myUnit;

	protected Vector2 largeSizeUnitLockPointOffset;

	protected Color m_Color;

	protected Style m_Style;

	private Color orignColor;

	private float fadeAppearTime = 0.05f;

	private bool firstInit;

	private bool hasCollider;

	private bool m_DestroySelf;

	protected float timeout = 3f;

	/// <summary>
	/// Caches the sprite's starting alpha so the team tint keeps it, and records whether a
	/// Collider2D is present.
	/// </summary>
	public virtual void Awake()
	{
		orignColor = GetComponent<tk2dSprite>().color;
		if (GetComponent<Collider2D>() != null)
		{
			hasCollider = true;
		}
		else
		{
			hasCollider = false;
		}
	}

	public virtual void Init(Vector3 p, Vector3 dir, Unit fromUnit, AttackInfo info)
	{
		m_Direction = dir;
		m_Direction.z = 0f;
		m_myUnit = fromUnit;
		base.transform.position = p;
		base.transform.up = dir;
		m_Info = info;
		// Pooled instances skip this block on later Inits, so they keep the faction colour and
		// look from their first use.
		if (!firstInit)
		{
			firstInit = true;
			EffectManager.CreateChildrenEffect(base.transform, m_myUnit);
			m_Color = Common.factions[fromUnit.faction].mainColor;
			m_Style = fromUnit.style;
			m_Faction = fromUnit.faction;
			tk2dSprite component = GetComponent<tk2dSprite>();
			if (useTeamColor)
			{
				component.color = VSUtils.Alpha(Common.factions[fromUnit.faction].mainColor, orignColor.a);
			}
			if (Common.factions[fromUnit.faction].defaultPartLooks != 0)
			{
				// For example, sprite "shot" with defaultPartLooks 2 looks up "shot_2"; if that id
				// is -1, the current sprite stays.
				string name = component.GetCurrentSpriteDef().name + "_" + Common.factions[fromUnit.faction].defaultPartLooks;
				int spriteIdByName = component.Collection.GetSpriteIdByName(name);
				if (spriteIdByName != -1)
				{
					component.SetSprite(spriteIdByName);
				}
			}
		}
		// Cleared on every Init so a reused instance does not explode on its first frame.
		m_DestroySelf = false;
	}

	private void _OnFaceUpdateTK2D(float v)
	{
		Color color = GetComponent<tk2dSprite>().color;
		color.a = v;
		GetComponent<tk2dSprite>().color = color;
	}

	private void _OnFadeCompleteTK2D()
	{
		GetComponent<Renderer>().enabled = true;
		GetComponent<Collider2D>().enabled = true;
	}

	/// <summary>
	/// The AOE is created from the cached style and faction before the object is handed back to the
	/// pool.
	/// </summary>
	protected void _SelfDestory()
	{
		FlyerManager.CreateAOE(m_Info.aoeEffect, base.transform.position, m_Info, m_myUnit, m_Style, m_Faction);
		FlyerManager.Free(base.gameObject);
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (hasCollider || !m_DestroySelf)
		{
			m_DestroySelf = true;
		}
	}

	private void Update()
	{
		if (Common.pause)
		{
			return;
		}
		if (m_DestroySelf)
		{
			_SelfDestory();
			return;
		}
		// A squared distance under 1 means within one unit; for example, an offset of (0.6, 0.7)
		// gives 0.85, which detonates.
		Vector2 vector = m_Info.positionDest - (Vector2)base.transform.position;
		if (vector.sqrMagnitude < 1f)
		{
			_SelfDestory();
		}
		else
		{
			base.transform.up = (m_Direction = vector);
			// Moves at most speed × deltaTime toward the destination and keeps the current z.
			base.transform.position = AlralioMath.Z(Vector2.MoveTowards(base.transform.position, m_Info.positionDest, m_Info.speed * Time.deltaTime), base.transform.position.z);
		}
	}
}
