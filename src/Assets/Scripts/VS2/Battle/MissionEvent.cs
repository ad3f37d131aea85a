/*
 * Base for mission events whose hooks default to doing nothing, false quest tests and zero bosses;
 * subclasses override what they need.
 */
using UnityEngine;

abstract class MissionEvent 
{        
    public virtual void OnStart(VSMissionData.Mission mission, string paramStr)
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual bool QuestCompleteTest(QuestType questType, int param)
    {
        return false;
    }

    public virtual int GetBossCount()
    {
        return 0;
    }
}
