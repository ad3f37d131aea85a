/*
 * Advances a unit along its lane toward moveEndPosY. Each update it checks for an enemy unit, then
 * the enemy base, then an enemy turret, and halts in place as soon as one is in reach, making no
 * fire call of its own.
 */
using UnityEngine;

public class VSUnitAI_NoAttack : VSUnitAI
{
	protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
	{
		m_AttackTargetUnit = _DetectTarget (m_AttackTargetUnit, attackDistance);
		if (m_AttackTargetUnit != null) {
			unit.MoveTo (Vector3.zero);
			return true;
		}

		m_AttackTargetUnit = _CanAttckEnemyBase ();
		if (m_AttackTargetUnit != null) {
			unit.MoveTo (Vector3.zero);
			return true;
		}

		m_AttackTargetUnit = _CanAttckEnemyTurret ();
		if (m_AttackTargetUnit != null) {
			unit.MoveTo (Vector3.zero);
			return true;
		}

		if (moveEndPosY > 0) {
			unit.MoveTo (new Vector3 (unit.GetTransform().position.x, moveEndPosY, 1));
		} else {
			unit.MoveTo (new Vector3 (unit.GetTransform().position.x, moveEndPosY, 1));
		}


		return true;
	}
}
