/*
 * Moves a medic vertically toward its lane end until it is within 100 units of the boss on the
 * side it approaches from, then stops. It also stops whenever an enemy unit, the enemy base or an
 * enemy turret is in reach. SetBoss must run first, because it hands the boss to the linked skill
 * and CmdUpdate_VSMove reads boss.
 */
using UnityEngine;

public class VSUnitAI_MedicToBoss : VSUnitAI
{
	private Unit boss;
	private SkillMedicLinkToBoss skill;

	public void SetBoss(Unit boss)
	{
		this.boss = boss;
		skill = (SkillMedicLinkToBoss)unit.skillList.Get( "MedicLinkToBoss" );
		skill.boss = boss;
	}

	protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
	{
		// Enter boss' radar and move vertically
		bool enterRadar = false;
		if (moveEndPosY > 0) {
			if (unit.position.y < boss.position.y - 100)
				enterRadar = true;
		} else if (moveEndPosY < 0) {
			if (unit.position.y > boss.position.y + 100)
				enterRadar = true;
		}

		m_AttackTargetUnit = _DetectTarget (m_AttackTargetUnit, attackDistance);
		if (m_AttackTargetUnit != null) {
			enterRadar = false;
		} else {
			m_AttackTargetUnit = _CanAttckEnemyBase ();
			if (m_AttackTargetUnit != null) {
				enterRadar = false;
			} else {
				m_AttackTargetUnit = _CanAttckEnemyTurret ();
				if (m_AttackTargetUnit != null) {
					enterRadar = false;
				}
			}
		}

		if (enterRadar) {
			unit.MoveTo (new Vector3 (unit.GetTransform ().position.x, moveEndPosY, 1));
		} else {
			unit.MoveTo (Vector3.zero);
		}

		return true;
	}
}
