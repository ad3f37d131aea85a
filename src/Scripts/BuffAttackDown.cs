/*
 * Lowers a unit's computed attack by the skill's percentage for effectTime, pairing
 * StartHullDamage on start with StopHullDamage on cancel.
 */
using UnityEngine;

public class BuffAttackDown : Buff
{
	private float downPercent;
    
	protected override void OnInit()
	{
		this.downPercent = ((SkillAttackDown)this.srcSkill).downPercent;
		this.duration = ((SkillAttackDown)this.srcSkill).effectTime;
	}

	public override void OnCalcAttackInfo(AttackInfo info)
	{
		// Rounds up: attack 45 with downPercent 30 gives 31.5, stored as 32.
		info.attack = Mathf.CeilToInt(info.attack * (100f - this.downPercent) / 100f);
	}

	public override void OnCancel()
	{        
		this.unitOn.StopHullDamage();
    }

	public override void OnStart()
	{		
        BattleTextPopManager.DrawBadState(AlralioLocalization.GetScene("AttackDown"), this.unitOn.faction, this.unitOn.GetTransform().position + new Vector3(0f, this.unitOn.boundRadius * 2f, 0f), true);
        this.unitOn.StartHullDamage();
    }
}
