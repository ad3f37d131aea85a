/*
 * Each frame this lance shooter turns its lance toward the unit's locked target, then runs the
 * base update, and it fires only while a target is locked.
 */
using UnityEngine;

public class LanceShooterAutoRotate : LanceShooter
{
    protected override void Update()
    {
        if (m_myUnit.targetLocked != null)
        {
            // A large target gets a purely vertical aim: up when the target is above this shooter,
            // down otherwise.
            if (m_myUnit.targetLocked.isLargeSize)
            {
                if (m_myUnit.targetLocked.transform.position.y > base.transform.position.y)
                    m_MyLance.transform.up = Vector3.up;
                else
                    m_MyLance.transform.up = Vector3.down;
            }
            else
                m_MyLance.transform.up = m_myUnit.targetLocked.transform.position - m_MyLance.transform.position;
        }
        base.Update();
    }
    protected override bool FireImp()
    {
        if (m_myUnit.targetLocked != null)
        {
            if (m_MyLance.Attack(m_myUnit.targetLocked, m_InfoBuffed))
            {
                if (m_FirePointEffects[0] != null)
                {
                    m_FirePointEffects[0].Play();
                }
                VSAudioPlayer.Play(VSAudio.FireLance, 1f);
            }
            // True is returned whenever a target is locked, even if Attack declined; the muzzle
            // effect and sound play only when the attack succeeds.
            return true;
        }
        return false;
    }
}
