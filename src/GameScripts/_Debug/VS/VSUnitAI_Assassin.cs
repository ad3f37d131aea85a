/*
 * Changes the advance when health falls below half: the unit disables its main frame controller,
 * plays the drone effects found among its children, gains extra move speed and stops firing,
 * heading for the target's height instead. Regaining half health undoes each step, and the drone
 * list and this state reset whenever the command changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VSUnitAI_Assassin : VSUnitAI
{
    /// <summary>
    /// True while the low-health mode is active; it makes the speed buff be added once on entry and
    /// removed once on exit.
    /// </summary>
    bool inRisk = false;
    List<DroneEffect> effects = new List<DroneEffect>();

    protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
    {
        if (isOtherUnit)
            return true;

        // On a command's first frame, collects the DroneEffect on the first child of each child
        // whose name starts with Drone, then stops them all and re-enables the controller.
        if (firstIn)
        {
            effects.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                if(transform.GetChild(i).name.StartsWith("Drone"))
                {
                    effects.Add(transform.GetChild(i).GetChild(0).GetComponent<DroneEffect>());
                }
            }

            effects.ForEach(e =>
            {
                e.Stop();
            });

            inRisk = false;

            unit.GetMainFrame().controller.enabled = true;
        }

        if (unit.curHp < unit.hp * 0.5f)
        {
            if (!inRisk)
            {
                unit.GetMainFrame().controller.enabled = false;


                inRisk = true;

                effects.ForEach(e =>
                {
                    e.Play();
                    e.SetDurationFast();
                });

                // The matching subtraction on exit keeps the buff balanced as long as moveSpeed
                // does not change in between.
                unit.engine.moveSpeedBuffAdd += unit.engine.moveSpeed;
            }
        }
        else if(inRisk)
        {
            unit.GetMainFrame().controller.enabled = true;
            inRisk = false;

            effects.ForEach(e =>
            {
                e.Stop();
            });

            unit.engine.moveSpeedBuffAdd -= unit.engine.moveSpeed;

        }

        m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
        unit.targetLocked = m_AttackTargetUnit;

        if (m_AttackTargetUnit != null)
        {
            if (! inRisk)
            {
                Vector3 v = m_AttackTargetUnit.transform.position - unit.transform.position;

                unit.AimTo(VSUtils.Z1(v));

                unit.Fire(FireMode.Hold);
                unit.MoveTo(Vector3.zero);
            }
            else
            {
                unit.Fire(FireMode.Release);
                
                // Heading up, a unit already above its target stops; heading down, one already
                // below it stops. Otherwise, including when moveEndPosY is exactly 0, it moves to
                // the target's y at its own x.
                bool stillMove = false;
                if(moveEndPosY > 0)
                {
                    if(transform.position.y > m_AttackTargetUnit.transform.position.y)
                    {
                        stillMove = true;
                    }
                }
                else if(moveEndPosY < 0)
                {
                    if (transform.position.y < m_AttackTargetUnit.transform.position.y)
                    {
                        stillMove = true;
                    }
                }

                if (! stillMove)
                {
                    unit.MoveTo(new Vector3(transform.position.x, m_AttackTargetUnit.transform.position.y, 1.0f));
                }
                else
                {
                    unit.MoveTo(Vector3.zero);
                }
            }

        }
        else
        {
            if (!_TryToAttckEnemyBase())
            {
                unit.Fire(FireMode.Release);

                unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1.0f));
            }
        }

        return true;
    }

}
