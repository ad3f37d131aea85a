/*
 * Controls a stationary defensive unit. Each frame it looks for a target within attack distance,
 * then aims and holds fire at it, or releases fire and faces its side's forward direction (up for
 * player 0, down otherwise). Init also spawns a health bar from a prefab that is loaded once and
 * cached statically for every tower.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Unit))]
public class VSUnitAI_Tower : VSUnitAI 
{
	protected Unit m_AttackTarget;

	static GameObject hpBarType = null;

	public void Init(int player, int chl)
	{
		channel = chl;
		this.player = player;

		if (hpBarType == null)
		{
			hpBarType = Resources.Load<GameObject>("Misc/UnitHpBar");
		}
		GameObject go = UnityEngine.Object.Instantiate<GameObject>(hpBarType);
		go.GetComponent<UnitHpBar>().Init(unit, -1);
	}

	void Awake()
	{
		unit = GetComponent<Unit>();
	}

	void Update() 
    {
		if (VS2BattleMain.instance.isGameStop) 
        {
			unit.MoveTo (Vector3.zero);
			unit.Fire (FireMode.Release);
			return;
		}

		if (_detectTimer > 0) 
        {
			_detectTimer -= Time.deltaTime;
			// Clamped so the countdown never goes below zero.
			if (_detectTimer < 0)
				_detectTimer = 0;
		}

		m_AttackTarget = _DetectTarget(m_AttackTarget, attackDistance);
		unit.targetLocked = m_AttackTarget;
		if (m_AttackTarget != null) 
        {
			Vector3 dir = m_AttackTarget.GetTransform().position - unit.GetTransform().position;
			unit.AimTo (VSUtils.Z1 (dir));
			unit.Fire (FireMode.Hold);
		} 
        else 
        {
			unit.Fire (FireMode.Release);
			if( player == 0 )
				unit.AimTo (VSUtils.Z1 (Vector3.up));
			else
				unit.AimTo (VSUtils.Z1 (Vector3.down));
		}
	}
}
