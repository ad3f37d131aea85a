/*
 * Makes a summoned unit weave left and right around its starting x while advancing along its lane.
 * When it reaches the near edge of its target, it casts its area skill and sets its own health to
 * zero. The target is an enemy unit, else the enemy base, else an enemy turret.
 */
using UnityEngine;

public class VSUnitAI_Zero : VSUnitAI_Summoned
{
	Skill skillAOE;
	float timer = 0;
	float orignX;

	public override void Init(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
	{
		base.Init(enemyBase, player, chl, summoner);
		skillAOE = unit.skillList.GetLike ("MakeAOE");
	}

	public override void Reinit(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
	{
		base.Reinit(enemyBase, player, chl, summoner);
	}

	protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
	{
		if (firstIn)
			orignX = transform.position.x;
		m_AttackTargetUnit = _DetectTarget (m_AttackTargetUnit, attackDistance);
		if (m_AttackTargetUnit == null) {
			m_AttackTargetUnit = _CanAttckEnemyBase ();
			if (m_AttackTargetUnit == null) {
				m_AttackTargetUnit = _CanAttckEnemyTurret ();
			}
		}
		transform.up = moveEndPosY > 0 ? Vector3.up : Vector3.down;
		bool attackBoss = false;
		if (m_AttackTargetUnit != null) {
			if (moveEndPosY > 0) {
				// Contact test: the unit's front edge, using half its extent, is compared with the
				// target's near edge widened by a 50 unit margin.
				if (unit.position.y + unit.bound.extents.y / 2 > m_AttackTargetUnit.position.y - m_AttackTargetUnit.bound.extents.y - 50) {
					skillAOE.Cast();
					unit.curHp = 0;
					attackBoss = true;
				}
			} else if (moveEndPosY < 0) {
				if (unit.position.y - unit.bound.extents.y / 2 < m_AttackTargetUnit.position.y + m_AttackTargetUnit.bound.extents.y + 50) {
					skillAOE.Cast();
					unit.curHp = 0;
					attackBoss = true;
				}
			}

		}

		if (!attackBoss) {
			// The phase advances 18 radians per second, wrapped to 0..2π, giving a sway of ±20
			// units around orignX.
			timer = Mathf.Repeat (timer + Time.deltaTime * 18, Mathf.PI * 2);

			transform.position = new Vector3 (orignX + 20 * Mathf.Sin (timer), transform.position.y + unit.engine.moveSpeed * Time.deltaTime * (moveEndPosY > 0 ? 1 : -1), transform.position.z);
		}
		return true;
	}
}
