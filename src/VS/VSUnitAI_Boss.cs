/*
 * Keeps a static count of enabled bosses and tells the audio player and the battle main each time
 * one is enabled or disabled. The advance override only steers movement: it stops for an enemy
 * unit, the enemy base or the turret, and otherwise heads for moveEndPosY.
 */
using UnityEngine;

public class VSUnitAI_Boss : VSUnitAI
{

    public static int bossCount = 0;

    void OnEnable()
    {
        bossCount++;
        VSAudioPlayer.BossIn();

        VS2BattleMain.instance.BossIn();
    }
    void OnDisable()
    {
        bossCount--;
        VSAudioPlayer.BossOut();
        
        if(VS2BattleMain.instance != null)
        {
            VS2BattleMain.instance.BossOut();
        }
    }


    protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
    {
        bool rushOver = false;
        // With S as VSConst.battleVSStartPosY, an upward mover below -S + 100, or a downward mover
        // above S - 100, skips every check and just advances. For S 1000, an upward boss at y -950
        // is still rushing.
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
            m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);

            if (m_AttackTargetUnit != null)
            {
                unit.MoveTo(Vector3.zero);
                return true;
            }

            // Each check overwrites m_AttackTargetUnit, so the first match stops the unit and
            // later checks are not tried.
            if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null)
            {
                unit.MoveTo(Vector3.zero);
                return true;
            }

            if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null)
            {
                unit.MoveTo(Vector3.zero);
                return true;
            }
        }

        
        unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1.0f));
        return true;
    }
}
