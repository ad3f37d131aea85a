/*
 * A missile that, on self-destruction, spawns its AOE, fires attackCount secondary bullets spread
 * evenly around a circle and frees itself; any 2D collision just sets m_DestroySelf.
 */
using System;
using UnityEngine;

public class SecondaryMissile : Missile
{
	[HideInInspector]
	public float speed2;

	[HideInInspector]
	public float attack2scale;

	[HideInInspector]
	public string flyerTypeName;

	[HideInInspector]
	public float attackDistance2;

	[HideInInspector]
	public int attackCount;

	protected override void _SelfDestory()
	{
		FlyerManager.CreateAOE(m_Info.aoeEffect, base.transform.position, m_Info, m_myUnit, m_Style, m_Faction);
		// Angle step: attackCount 6 gives 60°, so bullets fly at 0, 60, …, 300 degrees.
		float num = 360f / (float)attackCount;
		for (int i = 0; i < attackCount; i++)
		{
			AttackInfo attackInfo = m_Info.Copy();
			attackInfo.speed = speed2;
			// Scaled, then truncated: 25 * 0.5 = 12.5 becomes 12.
			attackInfo.attack = (int)(attackInfo.attack * attack2scale);
			// Each bullet's range varies randomly by up to ±20%.
			attackInfo.attackDistance = attackDistance2 * UnityEngine.Random.Range(0.8f, 1.2f);
			FlyerManager.CreateBullet(flyerTypeName, VSUtils.AngleToDir(num * (float)i), base.transform.position, m_myUnit, attackInfo);
		}
		FlyerManager.Free(base.gameObject);
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (!m_DestroySelf)
		{
			m_DestroySelf = true;
		}
	}
}
