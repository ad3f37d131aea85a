/*
 * Extends the beam so that a shield-free hit sends up to subCount child beams from the hit point
 * to other units within aoeRadius. Awake creates the children from subType and parents them here,
 * and Init gives them a copy of the attack info with fireDistance set to aoeRadius. Update follows
 * the base class, except that growth ends at timer 0 with no hit effect, and each sustained hit
 * either runs _SubAttack or ends every child when the pick has a shield. EndAttack stops the
 * children, then this beam, then clears the filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppointLance2TexMSSplash : AppointLance2TexMS
{
	public GameObject subType;

	/// <summary>
	/// Read only in Awake; no children are made when subType is unset.
	/// </summary>
	private int subCount = 6;

	private List<AppointLance2TexMS> subLance = new List<AppointLance2TexMS>();

	/// <summary>
	/// Tracks picks between frames: _SubAttack drops null entries, and EndAttack clears it.
	/// </summary>
	private AttackUtils.AttackRangeFilter m_Filter = new AttackUtils.AttackRangeFilter();

	private AttackInfo subAttackInfo;

	/// <summary>
	/// CircleCastNonAlloc fills at most these 64 slots per call.
	/// </summary>
	private RaycastHit2D[] _hits = new RaycastHit2D[64];

	/// <summary>
	/// Children are built before base.Awake, which handles only this object's renderer and
	/// material.
	/// </summary>
	public override void Awake()
	{
		if (subType != null)
		{
			for (int i = 0; i < subCount; i++)
			{
				GameObject obj = UnityEngine.Object.Instantiate(subType);
				obj.name = subType.name;
				AppointLance2TexMS component = obj.GetComponent<AppointLance2TexMS>();
				component.transform.SetParent(base.transform);
				component.transform.localPosition = Vector3.zero;
				component.transform.localEulerAngles = Vector3.zero;
				subLance.Add(component);
			}
		}
		base.Awake();
	}

	public override void Init(Unit fromUnit, AttackInfo info)
	{
		base.Init(fromUnit, info);
		subAttackInfo = info.Copy();
		subAttackInfo.attackDistance = info.attackDistance;
		// Child beams reach as far as the splash radius.
		subAttackInfo.fireDistance = info.aoeRadius;
		int flyerLayer = LayerManager.GetLayer(fromUnit.faction).flyerLayer;
		base.gameObject.layer = flyerLayer;
		foreach (AppointLance2TexMS sub in subLance)
		{
			sub.gameObject.layer = flyerLayer;
			sub.Init(fromUnit, subAttackInfo);
		}
	}

	public override void EndAttack()
	{
		foreach (AppointLance2TexMS s in subLance)
		{
			s.EndAttack();
		}
		base.EndAttack();
		// Cleared last, so the next attack starts with an empty filter.
		m_Filter.Clear();
	}

	private void _SubAttack(Vector3 fromPos)
	{
		foreach (AppointLance2TexMS s in subLance)
		{
			// Every child moves to the hit point, and busy ones turn toward their own target.
			s.transform.position = fromPos;
			if (s.inAttack)
			{
				s.transform.up = s.target.GetTransform().position - fromPos;
			}
		}
		m_Filter.ClearNull();
		// A cast with zero direction acts as an overlap test: all units of the target's faction
		// whose colliders touch the aoeRadius circle around fromPos.
		int num = Physics2D.CircleCastNonAlloc(fromPos, m_Info.aoeRadius, Vector2.zero, _hits, float.PositiveInfinity, LayerManager.GetLayer(target.faction).unitMask);
		TargetPick pick = TargetPick.none;
		for (int i = 0; i < num; i++)
		{
			pick = TargetPick.From(ref _hits[i]);
			if (!pick)
			{
				continue;
			}
			Unit ownUnit = pick.GetOwnUnit();
			// Special units and units counted as protected by another shield get no child beam.
			if (!ownUnit.isSpecial && !ownUnit.IsProjectByOtherShield())
			{
				pick.ToShield();
				if (m_Filter.Test(ref pick))
				{
					// First idle child; once none is left, the loop stops.
					AppointLance2TexMS appointLance2TexMS = subLance.Find((AppointLance2TexMS l) => !l.inAttack);
					if (appointLance2TexMS == null)
					{
						break;
					}
					// Large units don't turn the child; it keeps its current direction.
					if (!ownUnit.isLargeSize)
					{
						appointLance2TexMS.transform.up = AlralioMath.Z0(ownUnit.GetTransform().position - fromPos);
					}
					appointLance2TexMS.Attack(ownUnit, subAttackInfo);
				}
			}
		}
	}

	public override void Update()
	{
		if (Common.pause)
		{
			return;
		}
		if (target == null)
		{
			if (m_AttackTimer > 0f)
			{
				EndAttack();
			}
			return;
		}
		if (m_AttackInStarting)
		{
			MeshRenderer component = base.gameObject.GetComponent<MeshRenderer>();
			if (!component.enabled)
			{
				component.enabled = true;
			}
			TargetPick pick;
			if (_TakeAttackTest(out pick))
			{
				Vector3 vector = pick.point - base.transform.position;
				float num = vector.magnitude;
				float totalLen = Mathf.Lerp(0f, num, (0.25f - m_GrowthTimer) / 0.25f);
				float alpha = Mathf.Lerp(0f, 1f, (0.25f - m_GrowthTimer) / 0.25f);
				int sectionCount = (int)(totalLen / sectionLength) + 1;
				_UpdateMesh(sectionCount, alpha, totalLen);
				m_GrowthTimer -= Time.deltaTime;
				// Unlike the base class, growth ends as soon as the timer reaches 0.
				if (m_GrowthTimer <= 0f)
				{
					m_GrowthTimer = 0f;
					m_AttackInStarting = false;
				}
			}
			else
			{
				EndAttack();
			}
			return;
		}
		MeshRenderer component2 = base.gameObject.GetComponent<MeshRenderer>();
		if (m_AttackTimer > 0f)
		{
			TargetPick pick2;
			if (_TakeAttack(out pick2))
			{
				// Despite its name this is the offset to the hit, used only for its length;
				// _SubAttack gets pick2.point.
				Vector3 fromPos = pick2.point - base.transform.position;
				float magnitude = fromPos.magnitude;
				if (m_HitEffect != null)
				{
					m_HitEffect.GetComponent<HitLanceEffect>().StartEffect();
					m_HitEffect.transform.position = pick2.point + new Vector3(0f, 0f, -2f);
				}
				int sectionCount = (int)(magnitude / sectionLength) + 1;
				_UpdateMesh(sectionCount, 1f, magnitude);
				// A shielded hit blocks the splash and ends all child beams.
				if (pick2.shield == null)
				{
					_SubAttack(pick2.point);
				}
				else
				{
					subLance.ForEach(delegate(AppointLance2TexMS s)
					{
						s.EndAttack();
					});
				}
			}
			else
			{
				EndAttack();
			}
			m_AttackTimer -= Time.deltaTime;
		}
		else
		{
			EndAttack();
		}
	}
}
