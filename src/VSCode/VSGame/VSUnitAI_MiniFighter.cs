/*
 * Steers a summoned fighter in a zigzag along its channel. It picks a random waypoint, flies
 * straight toward it and picks a new one when close, holding fire only while its target lies
 * within attack distance along y. With no target, waypoints are placed ahead of the unit; once the
 * unit is near a target, they fall in a band around it. The target is the first usable enemy in
 * the opposing channel list, else the enemy base, else the enemy turret.
 */
using UnityEngine;


public class VSUnitAI_MiniFighter : VSUnitAI_Summoned
{
	public const int Return = 3;
	Vector3 _dir;
	Vector3 _point;

	protected Unit _DetectFirstTarget()
	{
		// Skips freed units and any whose y lies beyond ±2000, returning the first remaining one
		// in list order rather than the nearest.
		AlralioLinkedList<VSUnitAI> units = VS2BattleMain.instance.chlUnits[1 - player][channel];
		foreach (var ai in units)
		{
			if (ai.unit.isFree)
				continue;
			if (Mathf.Abs(ai.unit.position.y) > 2000)
				continue;
			return ai.unit;
		}
		return null;
	}

	protected void CalcPoint()
	{
		m_AttackTargetUnit = _DetectFirstTarget();
		if (m_AttackTargetUnit == null)
		{
			m_AttackTargetUnit = _CanAttckEnemyBase();
			if (m_AttackTargetUnit == null)
			{
				m_AttackTargetUnit = _CanAttckEnemyTurret();
			}
		}

		float minY;
		float maxY;
		if (m_AttackTargetUnit == null)
		{
			if (moveEndPosY > 0)
			{
				minY = unit.position.y + 300;
				maxY = unit.position.y + 600;
			}
			else
			{
				minY = unit.position.y - 300;
				maxY = unit.position.y - 600;
			}
		}
		else
		{
			if (moveEndPosY > 0)
			{
				if (unit.position.y > m_AttackTargetUnit.position.y - 600)
				{
					minY = m_AttackTargetUnit.position.y - 600;
					maxY = m_AttackTargetUnit.position.y + 300;
				}
				else
				{
					minY = unit.position.y + 300;
					maxY = unit.position.y + 600;
				}
			}
			else
			{
				if (unit.position.y < m_AttackTargetUnit.position.y + 600)
				{
					minY = m_AttackTargetUnit.position.y - 300;
					maxY = m_AttackTargetUnit.position.y + 600;
				}
				else
				{
					minY = unit.position.y - 300;
					maxY = unit.position.y - 600;
				}
			}
		}

		// x is the channel's lane x plus a jitter from Random.Range(-200, 200); e.g. with no
		// target, moving up from y = 100, y is drawn from 400 to 700.
		_point = new Vector3(VSConst.battleVSmoveChannelPosX[channel] + UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(minY, maxY), 0);
		transform.up = _dir = _point - unit.position;
		_dir.Normalize();
	}

	protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
	{
		// Does nothing while the summoner or its unit is gone.
		if (_summoner == null || _summoner.unit == null)
			return true;
		if (firstIn)
			CalcPoint();

		// The arrival threshold is five frames of travel at the current speed; comparing squared
		// lengths avoids a square root.
		float mission = Time.smoothDeltaTime * 5 * unit.engine.moveSpeed;
		if ((transform.position - _point).sqrMagnitude < mission * mission)
			CalcPoint();

		transform.position += _dir * unit.engine.moveSpeed * Time.deltaTime;

		if (m_AttackTargetUnit != null)
		{
			if (Mathf.Abs(transform.position.y - m_AttackTargetUnit.position.y) < attackDistance)
				unit.Fire(FireMode.Hold);
			else
				unit.Fire(FireMode.Release);
		}
		else
		{
			unit.Fire(FireMode.Release);
		}

		return true;
	}

	public override void Init(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
	{
		base.Init(enemyBase, player, chl, summoner);
	}

	public override void Reinit(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
	{
		base.Reinit(enemyBase, player, chl, summoner);
	}
}
