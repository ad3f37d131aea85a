/// <summary>
/// Adds the SkillBaseDefenceField's speed and defence bonuses on start and takes the same amounts
/// off on cancel.
/// </summary>
public class BuffSpeedUp : Buff
{
	private int speed;

	private int defence;
    
	protected override void OnInit()
	{
		SkillBaseDefenceField skillBaseDefenceField = (SkillBaseDefenceField)this.srcSkill;
		this.speed = skillBaseDefenceField.speed;
		this.defence = skillBaseDefenceField.defence;
		// Runs for whatever GetLeftTime reports; zero or less makes the buff untimed.
		this.duration = skillBaseDefenceField.GetLeftTime();
	}

	public override void OnCancel()
	{
		this.unitOn.engine.moveSpeedBuffAdd -= this.speed;
		this.unitOn.defenceBuffAdd -= this.defence;
	}

	public override void OnStart()
	{		
        this.unitOn.engine.moveSpeedBuffAdd += this.speed;
		this.unitOn.defenceBuffAdd += this.defence;
	}
}
