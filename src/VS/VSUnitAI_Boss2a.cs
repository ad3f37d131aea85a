/*
 * Boss AI that keeps a global boss count and notifies audio and the battle controller when it is
 * enabled or disabled. It summons on a repeating timer, engages nearby targets until it has
 * crossed most of the field, and then holds a fixed line.
 */
using UnityEngine;

public class VSUnitAI_Boss2a : VSUnitAI_Summoner
{
    public float t1;

    void OnEnable()
    {
        VSUnitAI_Boss.bossCount++;

        VSAudioPlayer.BossIn();

        VS2BattleMain.instance.BossIn();
    }
    void OnDisable()
    {
        VSUnitAI_Boss.bossCount--;

        VSAudioPlayer.BossOut();

        // Only this side checks the battle controller for null; OnEnable assumes it exists.
        if(VS2BattleMain.instance != null)
        {
            VS2BattleMain.instance.BossOut();
        }
    }


    protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
    {
        // t1 cycles through [0,5): summoning runs for the first 2 s of each 5 s cycle. For
        // example, t1=4.9 plus 0.2 wraps to 0.1, so summoning resumes.
        t1 = Mathf.Repeat( t1 + Time.deltaTime, 5);
        if(t1 < 2)
        {
            _Summon();
        }

        // Holding line on this side of centre: -300 when heading up, 300 when heading down.
        float finalY = moveEndPosY > 0 ? - 300: 300;

        bool rushOver = false;
        // Past the opposite start line minus 100, the boss stops looking for targets.
        if (moveEndPosY > 0 && unit.position.y < -VSConst.battleVSStartPosY + 100)
        {
            rushOver = true;
        }
        else if (moveEndPosY < 0 && unit.position.y > VSConst.battleVSStartPosY - 100)
        {
            rushOver = true;
        }

        if (!rushOver)
        {
            // A target found stops movement, holds fire and ends the update early.
            if (m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance))
            {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
        }

        if (moveEndPosY > 0 && transform.position.y > finalY)
        {
            unit.MoveTo(Vector3.zero);
        }
        else if (moveEndPosY < 0 && transform.position.y < finalY)
        {
            unit.MoveTo(Vector3.zero);
        }
        else
            unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1.0f));

        unit.Fire(FireMode.Release);
        return true;
    }
}
