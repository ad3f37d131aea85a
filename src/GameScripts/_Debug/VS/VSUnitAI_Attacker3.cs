/*
 * Drives a summoned unit of a VSUnitAI_BossH4 boss. It fades in with the same temporary defence
 * bonus as the other summoned attacker. While summoning is disabled, it marches straight toward
 * moveEndPosY without attacking.
 */
using UnityEngine;

public class VSUnitAI_Attacker3 : VSUnitAI_Summoned
{
    /// <summary>
    /// Captured on (re)initialisation, but not read by this class's movement logic.
    /// </summary>
    Vector3 initOffset;

    tk2dSprite sprite;

    VSUnitAI_BossH4 h4Summoner;

    void _OnUpdateAlpha(float v)
    {
        if (sprite != null)
        {
            sprite.color = VSUtils.Alpha(sprite.color, v);
        }
    }

    /// <summary>
    /// Runs when the fade finishes and removes the defence bonus added in Init or Reinit.
    /// </summary>
    void _OnCompleteAlpha()
    {

        sprite.color = VSUtils.Alpha(sprite.color, 1);
        unit.defenceBuffAdd -= 999999;
    }

    public override void Init(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
    {
        // Cast before base.Init, so a summoner of the wrong type fails before any other setup.
        h4Summoner = (VSUnitAI_BossH4)summoner;
        base.Init(enemyBase, player, chl, summoner);
        initOffset = unit.position - summoner.unit.position;

        unit.defenceBuffAdd += 999999;

        sprite = GetComponent<tk2dSprite>();

        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdate", "_OnUpdateAlpha", "oncomplete", "_OnCompleteAlpha"));
    }

    public override void Reinit(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
    {
        h4Summoner = (VSUnitAI_BossH4)summoner;
        base.Reinit(enemyBase, player, chl, summoner);
        initOffset = unit.position - summoner.unit.position;

        unit.defenceBuffAdd += 999999;

        sprite = GetComponent<tk2dSprite>();

        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdate", "_OnUpdateAlpha", "oncomplete", "_OnCompleteAlpha"));
    }

	protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
	{
        if (_summoner == null || _summoner.unit == null)
        {
            return base.CmdUpdate_VSMove(cmd, firstIn);
        }

        // While the boss is summoning, the inherited behaviour decides movement.
        if (h4Summoner.summonEnable)
        {
            return base.CmdUpdate_VSMove(cmd, firstIn);
        }

        // Clears any speed buff, then advances along y at base speed with fire released, so the
        // unit never engages in this mode.
        unit.engine.moveSpeedBuffAdd = 0;
        unit.MoveTo(new Vector3(unit.position.x, moveEndPosY, 1.0f));
        unit.Fire(FireMode.Release);

        return true;
	}
}
