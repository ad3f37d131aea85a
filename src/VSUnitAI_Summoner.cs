/*
 * Advances a summoner unit along its lane. Whenever an enemy unit, the enemy base or an enemy
 * turret is in reach, checked in that order, it stops and triggers its summon skill. Init fetches
 * the skill before the base init runs, so the skill must be on the unit's skill list.
 */
using UnityEngine;

public class VSUnitAI_Summoner : VSUnitAI
{
	public SkillSummonUnit skill;

	public override void Init(SimpleUnitBase enemyBase, int player, int chl)
	{
        skill = (SkillSummonUnit)GetComponent<Unit>().skillList.GetLike("Summon");
        base.Init(enemyBase, player, chl);
	}

	public override void Reinit(SimpleUnitBase enemyBase, int player, int chl)
	{
        base.Reinit(enemyBase, player, chl);
	}

	protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
	{
		m_AttackTargetUnit = _DetectTarget (m_AttackTargetUnit, attackDistance);
		if (m_AttackTargetUnit != null) {
			_Summon ();
			unit.MoveTo (Vector3.zero);
			return true;
		}

		m_AttackTargetUnit = _CanAttckEnemyBase ();
		if (m_AttackTargetUnit != null) {
			_Summon ();
			unit.MoveTo (Vector3.zero);
			return true;
		}

		m_AttackTargetUnit = _CanAttckEnemyTurret ();
		if (m_AttackTargetUnit != null) {
			_Summon ();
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

	// Call Skill Summon
	protected virtual void _Summon ()
	{
		skill.Summon ();
	}
}
