/*
 * Missile that only marks itself for destruction on any collision, and when it self-destructs
 * spawns its area effect at its position and frees itself.
 */
using UnityEngine;

public class AOEMissile : Missile {
	protected override void _SelfDestory ()
	{
		FlyerManager.CreateAOE(m_Info.aoeEffect, transform.position, m_Info, m_myUnit, m_Style, m_Faction);
		FlyerManager.Free (this.gameObject);
	}

	protected new void OnCollisionEnter2D(Collision2D coll)
	{
		if (m_DestroySelf)
			return;
		m_DestroySelf = true;
	}
}
