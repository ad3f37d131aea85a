/*
 * Drives a summoned unit that fades in while heavily defended and then keeps formation with a boss
 * of type VSUnitAI_BossH2. Init and Reinit both record the unit's starting offset from the
 * summoner, add a large defence bonus and start a 0.5 s alpha tween whose completion callback
 * removes that bonus. While the summoner's summonEnable is false, each move update compares the
 * unit's y with the summoner's y plus that offset. The unit then catches up, keeps pace, or stops
 * and attacks. Otherwise the base movement logic runs.
 */
using UnityEngine;

public class VSUnitAI_Attacker2 : VSUnitAI_Summoned
{
    /// <summary>
    /// Offset from the summoner captured at (re)initialisation; only its y part is used, as the
    /// formation slot to hold.
    /// </summary>
    Vector3 initOffset;
    tk2dSprite sprite;

    VSUnitAI_BossH2 h2Summoner;

    /// <summary>
    /// iTween onupdate callback, called by name with values going from 0 to 1; the null check
    /// covers updates that arrive before the sprite is looked up.
    /// </summary>
    void _OnUpdateAlpha(float v)
    {
        if (sprite != null)
        {
            sprite.color = VSUtils.Alpha(sprite.color, v);
        }
    }

    /// <summary>
    /// iTween oncomplete callback: forces full opacity and takes back the defence bonus added at
    /// (re)initialisation, so the unit can only be hurt normally once the fade ends.
    /// </summary>
    void _OnCompleteAlpha()
    {

        sprite.color = VSUtils.Alpha(sprite.color, 1);
        unit.defenceBuffAdd -= 999999;
    }

    public override void Init(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
    {
        // The cast comes first so that a summoner of the wrong type throws before any state is
        // set.
        h2Summoner = (VSUnitAI_BossH2)summoner;

        base.Init(enemyBase, player, chl, summoner);
        initOffset = unit.position - summoner.unit.position;

        unit.defenceBuffAdd += 999999;

        sprite = GetComponent<tk2dSprite>();

        // Stops any running tween on this object before starting a fresh fade from transparent.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdate", "_OnUpdateAlpha", "oncomplete", "_OnCompleteAlpha"));
    }

    public override void Reinit(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
    {
        h2Summoner = (VSUnitAI_BossH2)summoner;

        base.Reinit(enemyBase, player, chl, summoner);
        initOffset = unit.position - summoner.unit.position;

        unit.defenceBuffAdd += 999999;

        sprite = GetComponent<tk2dSprite>();

        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdate", "_OnUpdateAlpha", "oncomplete", "_OnCompleteAlpha"));
    }

	protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
	{
        if(_summoner == null || _summoner.unit == null)
        {
            return base.CmdUpdate_VSMove(cmd, firstIn);
        }

        if(h2Summoner.summonEnable)
        {
            return base.CmdUpdate_VSMove(cmd, firstIn);
        }

        // -1 means the unit is behind its slot, 1 means ahead, 0 means within 100 units of it. For
        // example, with the summoner at y=500, offset y=-200 and moveEndPosY>0, the slot is 300.
        // At y=150 (below 200) the state is -1; at y=450 (above 400) it is 1. When moveEndPosY is
        // 0, the state stays 0.
        int moveState = 0;

        if (moveEndPosY > 0)
        {
            if (unit.position.y < _summoner.unit.position.y + initOffset.y - 100)
            {
                moveState = -1;
            }
            else if (unit.position.y > _summoner.unit.position.y + initOffset.y + 100)
            {
                moveState = 1;
            }
        }
        else if(moveEndPosY < 0)
        {
            if (unit.position.y > _summoner.unit.position.y + initOffset.y + 100)
            {
                moveState = -1;
            }
            else if (unit.position.y < _summoner.unit.position.y + initOffset.y - 100)
            {
                moveState = 1;
            }
        }



        Vector3 v = _summoner.unit.position - unit.position;

        // Behind: advances at base speed with fire released, to close the gap.
        if (moveState < 0)
        {
            unit.engine.moveSpeedBuffAdd = 0;
            unit.MoveTo(new Vector3(unit.position.x, moveEndPosY, 1.0f));
            unit.Fire(FireMode.Release);
        }
        else if (moveState > 0)
        {
            unit.engine.moveSpeedBuffAdd = 0;

            // Ahead: stops and holds fire. Targets are tried in order: units within
            // attackDistance, then the enemy base, then a turret. Each assigned result is tested
            // as the condition.
            if (m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance))
            {
                unit.MoveTo(Vector3.zero);
                unit.targetLocked = m_AttackTargetUnit;
                unit.Fire(FireMode.Hold);
            }
            else if (m_AttackTargetUnit = _CanAttckEnemyBase())
            {
                unit.MoveTo(Vector3.zero);
                unit.targetLocked = m_AttackTargetUnit;
                unit.Fire(FireMode.Hold);
            }
            else if (m_AttackTargetUnit = _CanAttckEnemyTurret())
            {
                unit.MoveTo(Vector3.zero);
                unit.targetLocked = m_AttackTargetUnit;
                unit.Fire(FireMode.Hold);
            }
            else
            {
                // Nothing to attack: waits in place facing its direction of travel until the
                // summoner catches up.
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Release);
                unit.FaceTo(moveEndPosY > 0 ? Vector3.up : Vector3.down);
            }
        }
        else
        {
            // Within the band: the speed buff is set to the speed difference so that the total
            // matches the summoner's speed.
            unit.engine.moveSpeedBuffAdd = _summoner.unit.engine.moveSpeed - unit.engine.moveSpeed;
            unit.MoveTo(new Vector3(unit.position.x, moveEndPosY, 1.0f));
            unit.Fire(FireMode.Release);
        }
		return true;
	}

}
