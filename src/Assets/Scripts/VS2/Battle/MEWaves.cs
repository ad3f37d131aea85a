/*
 * Spawns timed enemy waves from a comma-separated parameter string read in OnStart, which starts a
 * coroutine that builds one group per wave on one chosen channel or on all three. Example:
 * "x,A,B,3,1,no,30,10,5" waits 10 seconds, then every 30 seconds sends 3 A and 1 B down a random
 * channel, stopping after 5 waves.
 */
using UnityEngine;
using System.Collections;

class MEWaves : MissionEvent
{
    bool genInAll;
    int count1;
    int count2;
    int maxWave;
    int curWave;
    VSPlayerUnitInfo info1 = new VSPlayerUnitInfo();
    VSPlayerUnitInfo info2 = new VSPlayerUnitInfo();
    int genChl = -1;

    protected float interval = 30f;
    protected float delay = 10f;
    bool showMsg = true;

    public override void OnStart(VSMissionData.Mission mission, string paramStr)
    {
        string[] arr = paramStr.Split(',');
        info1.name = arr[1];
        info1.level = mission.level;
        info1.star = mission.star;
        info2.name = arr[2];
        info2.level = mission.level;
        info2.star = mission.star;
        count1 = int.Parse(arr[3]);
        count2 = int.Parse(arr[4]);
        // "yes" spawns on all three channels, "no" on one random channel, and any other value is
        // parsed as a fixed channel index.
        if (arr[5] == "yes")
        {
            genInAll = true;
        }
        else if(arr[5] == "no")
        {
            genInAll = false;
            genChl = -1;
        }
        else
        {
            genInAll = false;
            genChl = int.Parse(arr[5]);
        }
        // Invariant culture makes "2.5" parse the same on every system locale.
        interval = float.Parse(arr[6], System.Globalization.CultureInfo.InvariantCulture);
        delay = float.Parse(arr[7], System.Globalization.CultureInfo.InvariantCulture);
        // A maxWave of zero or less lets waves continue until the game stops.
        maxWave = int.Parse(arr[8]);
        if(arr.Length >= 10 && arr[9] == "no")
        {
            showMsg = false;
        }

        VS2BattleMain.instance.StartCoroutine(GenWave());
    }

    public override void OnUpdate()
    {
    }

    IEnumerator GenWave()
    {
        yield return new WaitForSeconds(delay);

        while(true)
        {
            if (VS2BattleMain.instance.isGameStop)
            {
                break;
            }

            if(genInAll)
            {
                for(int i = 0; i < 3; i ++)
                {
                    _BuildGroup(i);
                }                
            }
            else if(genChl == -1)
            {
                _BuildGroup(Random.Range(0, 3));
            }
            else
            {
                _BuildGroup(genChl);
            }

            curWave ++;
            // With maxWave 5 the loop stops right after the fifth group, so the wave message
            // appears only after waves 1 to 4 and no wait follows the last wave.
            if(maxWave > 0 && curWave >= maxWave)
            {
                break;
            }
            if (showMsg)
            {
                AlralioMsgScrollManager.ShowSceneMsgWithKey("EventEnemyWave");
            }
            yield return new WaitForSeconds(interval);
        }
    }

    /// <summary>
    /// Builds all count1 units of the first type, then all count2 of the second, on channel chl.
    /// </summary>
    void _BuildGroup(int chl)
    {
        VS2BattleMain main = VS2BattleMain.instance;
        for(int i = 0; i < count1; i ++)
        {
            main.CreateUnitEnemy1(info1, chl, 25);
        }
        for(int i = 0; i < count2; i ++)
        {
            main.CreateUnitEnemy1(info2, chl, 25);
        }
    }
}
