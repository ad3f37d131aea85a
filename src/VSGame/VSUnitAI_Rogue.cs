/*
 * Runs a rogue that, once per enable and after a 0.5 s delay, teleports just past the last enemy
 * in its channel and queues a skill-cast command. The cast command casts the Rogue skill, and aims
 * and holds fire at the teleport target if it is in range. Otherwise the rogue attacks a detected
 * target, tries the enemy base, or walks toward moveEndPosY.
 */
using UnityEngine;

public class VSUnitAI_Rogue : VSUnitAI
{
	public const int SkillCast = 3;

	Unit skillTarget = null;
	bool hasCast = false;

	// Avoid jamming
	float castReadyTimer = 0.5f;

	protected override void Awake()
	{
		unit = GetComponent<Unit>();
		// Index 3 in this table is CmdUpdate_CastSkill, matching SkillCast.
		m_CmdList = new CmdUpdate[]
		{
			CmdUpdate_VSMove, CmdUpdate_Hold, CmdUpdate_Stop, CmdUpdate_CastSkill,
		};
		m_CmdChange = true;
	}

	protected new void OnEnable()
	{
		// Re-arms the one-time teleport each time the component is enabled.
		hasCast = false;
	}

	protected bool CmdUpdate_CastSkill(Cmd cmd, bool firstIn)
	{
		if (unit.inTelport)
			return true;

		Skill skill = unit.skillList.Get("Rogue");
		if (skill != null) {
			skill.Cast ();
		}
		if (skillTarget == null)
			skillTarget = _DetectTarget (null, attackDistance);
		if (skillTarget != null) {
			if ((unit.GetTransform().position - skillTarget.GetTransform().position).sqrMagnitude < attackDistance * attackDistance) {
				m_AttackTargetUnit = skillTarget;
				unit.targetLocked = m_AttackTargetUnit;
				Vector3 dir = m_AttackTargetUnit.GetTransform().position - unit.GetTransform().position;
				unit.AimTo (VSUtils.Z1 (dir));
				unit.Fire (FireMode.Hold);
				unit.MoveTo (Vector3.zero);
			}
		}
		return false;//fadein state can not be shottable
	}

	protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
	{
		if (castReadyTimer > 0) {
			castReadyTimer -= Time.deltaTime;
			if (castReadyTimer <= 0)
				castReadyTimer = 0;
		}

		if (firstIn) {
			skillTarget = null;
		}

		// check cast skill to last one in queque
		if (!hasCast && castReadyTimer <= 0) {
			var units = VS2BattleMain.instance.chlUnits [1 - player] [channel];
			if (units.Count > 0) {
				bool isNear = false;
				if( moveEndPosY > 0 ) {
					if (units.Last.Value.unit.transform.position.y > 1100) {
						isNear = true;
					}
				} else if( moveEndPosY < 0 ) {
					if( units.Last.Value.unit.transform.position.y < -1100  ) {
						isNear = true;
					}
				}

				if (!isNear) {
					PushCmd (SkillCast);
					PushCmd (0);
					skillTarget = units.Last.Value.unit;

					// do telport! then cast.
					float posY = skillTarget.GetTransform().position.y;
					if( moveEndPosY > 0 ) {
						posY += 150;
					} else {
						posY -= 150;
					}
					// Lands 150 units beyond the target in the travel direction, clamped to the
					// lane ends; e.g. a target at y 900 while moving up to 1200 gives a landing y
					// of 1050.
					posY = Mathf.Clamp (posY, -Mathf.Abs(moveEndPosY), Mathf.Abs(moveEndPosY));
					unit.Teleport (new Vector3 (transform.position.x, posY, transform.position.z), AlralioMath.Z(-unit.GetDirVector(), 1));
					hasCast = true;
					return false; // cancel state transfer
				}
			}
		} 

		m_AttackTargetUnit = _DetectTarget2 (m_AttackTargetUnit, attackDistance);
		unit.targetLocked = m_AttackTargetUnit;
		if (m_AttackTargetUnit != null) {
			Vector3 dir = m_AttackTargetUnit.GetTransform().position - unit.GetTransform().position;
			unit.AimTo (VSUtils.Z1 (dir));
			unit.Fire (FireMode.Hold);
			unit.MoveTo (Vector3.zero);
		} else if (!_TryToAttckEnemyBase())
        {
			unit.Fire (FireMode.Release);
			unit.MoveTo (new Vector3 (unit.GetTransform().position.x, moveEndPosY, 1));
		}
		return true;
	}

}
