/*
 * Steers a homing projectile toward the Unit in info.targetLocked each unpaused frame, aiming at a
 * saved point on the body for large units. Awake builds child sub-projectiles once, and each Init
 * re-tints them and passes them the speed. A hit on a shield or on the locked target makes the
 * subs play hit effects and hides the main body. After subMaxDelayTime a coroutine applies damage
 * and frees the object. It also frees itself when Init finds no target or no ray hit on a large
 * target, after a three-second timeout, or on reaching a lost target's last position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TargetLockedBullet : MonoBehaviour, IBullet
{
	public GameObject subType;

	public int mulSubCount;

	public float subPosXRange;

	public bool useTeamColor = true;

	public float subMaxDelayTime = 0.5f;

	public float fadeAppearTime = 0.05f;

	protected AttackInfo m_Info;

	protected Vector3 m_Direction;

	protected int m_Faction;

	protected bool m_InWaitingSubHit;

	protected GameObject m_fromGO;

	protected Unit m_myUnit;

	protected Vector2 largeSizeUnitLockPointOffset;

	protected bool m_Dodaged;

	protected Color m_Color;

	protected Style m_Style;

	private Color orignColor;

	private Unit targetLocked;

	private Vector2 lastTargetPos;

	private bool firstInit;

	private List<GameObject> subs = new List<GameObject>();

	protected float timeout = 3f;

	/// <summary>
	/// Subs are created once per instance and parented so they travel with it, each scaled by a
	/// random 0.8–1.1. The first sub's delay equals subMaxDelayTime, the same wait _AttackOn uses,
	/// while the others get a random delay in [0, subMaxDelayTime] and an x offset in
	/// [-subPosXRange, subPosXRange].
	/// </summary>
	public virtual void Awake()
	{
		if ((bool)GetComponent<tk2dSprite>())
		{
			orignColor = GetComponent<tk2dSprite>().color;
		}
		if (subType != null)
		{
			for (int i = 0; i < mulSubCount; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(subType);
				gameObject.transform.parent = base.transform;
				float t = UnityEngine.Random.Range(0.8f, 1.1f);
				gameObject.transform.localScale *= t;
				if (i == 0)
				{
					gameObject.GetComponent<TargetLockedBulletSub>().delayHit = subMaxDelayTime;
				}
				else
				{
					gameObject.GetComponent<TargetLockedBulletSub>().delayHit = UnityEngine.Random.Range(0f, subMaxDelayTime);
				}
				gameObject.GetComponent<TargetLockedBulletSub>().localX = UnityEngine.Random.Range(0f - subPosXRange, subPosXRange);
				subs.Add(gameObject);
			}
		}
	}

	/// <summary>
	/// Casts a ray against the target faction's unit mask and reports the first hit that
	/// TargetPick.IsTarget accepts, as an offset from the target's position. For example, a hit at
	/// (5,3) on a target at (4,1) gives (1,2). With no accepted hit, point stays zero and the
	/// method returns false.
	/// </summary>
	private bool _Pick(Vector3 pos, Vector3 dir, Unit target, float dis, out Vector2 point)
	{
		point = Vector2.zero;
		RaycastHit2D[] array = Physics2D.RaycastAll(pos, dir, dis, LayerManager.GetLayer(target.faction).unitMask);
		TargetPick pick = TargetPick.none;
		for (int i = 0; i < array.Length; i++)
		{
			pick = TargetPick.IsTarget(target, ref array[i]);
			if (pick)
			{
				point = array[i].point - (Vector2)target.GetTransform().position;
				return true;
			}
		}
		return false;
	}

	public virtual void Init(Vector3 p, Vector3 dir, Unit fromUnit, AttackInfo info)
	{
		m_Direction = dir;
		m_Direction.z = 0f;
		m_myUnit = fromUnit;
		base.transform.position = p;
		base.transform.up = dir;
		m_Info = info;
		targetLocked = m_Info.targetLocked;
		// Reset so that a pooled instance moves again after a previous hit.
		m_InWaitingSubHit = false;
		if (targetLocked == null)
		{
			FlyerManager.Free(base.gameObject);
			return;
		}
		// Seeds the fallback destination used if the target disappears before impact.
		lastTargetPos = targetLocked.transform.position;
		// A large target is aimed at a body point found along the firing line; if none is hit
		// within fireDistance, the shot is discarded.
		if (targetLocked.isLargeSize && !_Pick(base.transform.position, dir, targetLocked, m_Info.fireDistance, out largeSizeUnitLockPointOffset))
		{
			FlyerManager.Free(base.gameObject);
			return;
		}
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
				Color color = VSUtils.Alpha(Common.factions[fromUnit.faction].mainColor, orignColor.a);
				component.color = color;
				foreach (GameObject sub in subs)
				{
					sub.GetComponent<tk2dSprite>().color = color;
				}
			}
			if (Common.factions[fromUnit.faction].defaultPartLooks != 0)
			{
				string name = component.GetCurrentSpriteDef().name + "_" + Common.factions[fromUnit.faction].defaultPartLooks;
				int spriteIdByName = component.Collection.GetSpriteIdByName(name);
				if (spriteIdByName != -1)
				{
					component.SetSprite(spriteIdByName);
				}
			}
		}
		// Runs on every Init so the subs always use this shot's speed.
		foreach (GameObject sub2 in subs)
		{
			sub2.GetComponent<TargetLockedBulletSub>().Init(m_Info.speed);
		}
		_Show();
		timeout = 3f;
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

	private void Update()
	{
		// Once a hit is accepted, movement and the timeout both stop, leaving _AttackOn to free
		// the object.
		if (!Common.pause && !m_InWaitingSubHit)
		{
			timeout -= Time.deltaTime;
			if (timeout < 0f)
			{
				FlyerManager.Free(base.gameObject);
			}
			// Without a live target it flies to the last known position and frees itself within
			// 0.1 units, since a squared distance under 0.01 means under 0.1.
			if (targetLocked == null)
			{
				base.transform.position = AlralioMath.Z(Vector2.MoveTowards(base.transform.position, lastTargetPos, m_Info.speed * Time.deltaTime), base.transform.position.z);
				if ((lastTargetPos - (Vector2)base.transform.position).sqrMagnitude < 0.01f)
				{
					FlyerManager.Free(base.gameObject);
				}
				else
				{
					base.transform.up = (m_Direction = (lastTargetPos - (Vector2)base.transform.position));
				}
			}
			else
			{
				// Recomputed every frame so the projectile follows a moving target, plus the saved
				// body offset for large units.
				lastTargetPos = ((!targetLocked.isLargeSize) ? ((Vector2)targetLocked.transform.position) : ((Vector2)targetLocked.transform.position + largeSizeUnitLockPointOffset));
				m_Direction = lastTargetPos - (Vector2)base.transform.position;
				base.transform.up = m_Direction;
				base.transform.position = AlralioMath.Z(Vector2.MoveTowards(base.transform.position, lastTargetPos, m_Info.speed * Time.deltaTime), base.transform.position.z);
			}
		}
	}

	/// <summary>
	/// Damage is applied without a hit effect, because effects were already played on collision. It
	/// only lands if the pick still has an owning unit, but the object is freed either way.
	/// </summary>
	private IEnumerator _AttackOn(TargetPick pick)
	{
		yield return new WaitForSeconds(subMaxDelayTime);
		if (pick.GetOwnUnit() != null)
		{
			m_Info.AttackOnWithNoHitEffect(pick, m_Direction, m_myUnit);
		}
		FlyerManager.Free(base.gameObject);
	}

	private void _Hide()
	{
		GetComponent<Renderer>().enabled = false;
		GetComponent<Collider2D>().enabled = false;
	}

	private void _Show()
	{
		GetComponent<Renderer>().enabled = true;
		GetComponent<Collider2D>().enabled = true;
	}

	public virtual void OnCollisionEnter2D(Collision2D coll)
	{
		if (m_InWaitingSubHit)
		{
			return;
		}
		// Only shields or parts of the locked target count; collisions with other units are
		// ignored.
		TargetPick pick = TargetPick.From(coll);
		if (pick.shield != null || pick.GetOwnUnit() == targetLocked)
		{
			// A shield with no owning unit gives a null attack target for the effects.
			Transform attackTarget = ((pick.GetOwnUnit() == null) ? null : pick.GetOwnUnit().GetTransform());
			foreach (GameObject sub in subs)
			{
				sub.GetComponent<TargetLockedBulletSub>().PlayHitEffect(m_Info.hitEffect, m_Color, m_Style, attackTarget);
			}
			m_InWaitingSubHit = true;
			// Hiding also disables the collider, so no further collisions arrive during the delay.
			_Hide();
			EffectManager.CreateHitEffect(m_Info.hitEffect, m_Color, m_Style, pick.point, attackTarget);
			StartCoroutine(_AttackOn(pick));
		}
	}
}
