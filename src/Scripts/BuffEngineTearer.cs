/*
 * Slows a unit by a percentage of its move speed for the skill's effectTime, shows smoke while
 * active, and pops a cyan label, or red for faction 1.
 */
using UnityEngine;

public class BuffEngineTearer : Buff
{
	private float speedDownPercent;

	private float speedSlowDown;

	protected override void OnInit()
	{
		SkillEngineTearer skillEngineTearer = (SkillEngineTearer)this.srcSkill;
		this.speedDownPercent = skillEngineTearer.speedDownPercent;
		this.duration = skillEngineTearer.effectTime;
	}

	public override void OnCancel()
	{
		this.unitOn.engine.moveSpeedBuffAdd += this.speedSlowDown;
        this.unitOn.StopSmoke();
	}

	public override void OnStart()
	{
        // Measured at start rather than at init, and stored so that OnCancel restores exactly the
        // same amount: moveSpeed 200 at 25% removes 50.
        this.speedSlowDown = this.speedDownPercent / 100f * this.unitOn.engine.moveSpeed;
        this.unitOn.engine.moveSpeedBuffAdd -= this.speedSlowDown;
        this.unitOn.StartSmoke();
        BattleTextPopManager.Draw(AlralioLocalization.GetScene("EngineTearer"), (this.unitOn.faction != 1) ? Color.cyan : Color.red, this.unitOn.GetTransform().position + new Vector3(0f, this.unitOn.boundRadius * 2f, 0f), true);
	}
}
