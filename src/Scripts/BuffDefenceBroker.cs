/*
 * Takes a percentage of the unit's defence away through defenceBuffAdd for the skill's effectTime,
 * then gives it back.
 */
using UnityEngine;

public class BuffDefenceBroker : Buff
{
	public int defenceDown;

	protected override void OnInit()
	{
		float num = ((SkillDefenceBroker)this.srcSkill).defenceDownPercent;
		// This is fixed at creation and truncated: defence 157 at 20% gives 31.4, so 31 is removed
		// in OnStart and the same 31 is restored in OnCancel.
		this.defenceDown = (int)(this.unitOn.defence * num / 100f);
		this.duration = ((SkillDefenceBroker)this.srcSkill).effectTime;
	}

	public override void OnCancel()
	{
		this.unitOn.defenceBuffAdd += this.defenceDown;
	}

	public override void OnStart()
	{
		this.unitOn.defenceBuffAdd -= this.defenceDown;
		BattleTextPopManager.DrawBadState(AlralioLocalization.GetScene("DefenceBroker"), this.unitOn.faction, this.unitOn.GetTransform().position + new Vector3(0f, this.unitOn.boundRadius * 2f, 0f), true);
	}
}
