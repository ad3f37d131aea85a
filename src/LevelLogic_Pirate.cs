/*
 * Runs a level with no win condition that spawns three AI battleships at start, and manages timed
 * enemy waves. WaveManager gives each new Wave its index and faction, waits the given delay in a
 * coroutine, marks that wave current and lets the caller's function fill it through
 * Wave.CreateUnit. Each frame the waves drop their destroyed units, and IsAllWaveClear combines
 * the current index with the unit counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LevelLogic_Pirate : LevelLogic
{
    public LevelLogic_Pirate()
    {
    }

    bool m_TurorialShown = false;
    bool m_ShowDialog = false;
    string m_TutrialName = "BattleBasic";

    void AddDrop(Unit u)
    {
        ItemDropper c = u.gameObject.AddComponent<ItemDropper>();
        c.Money(10, 20);
        c.Bill(1);
        c.PartRandom();
    }

    public override bool IsWin()
    {
        return false;
    }

    public override void OnStart(PlayerUnit p)
    {
        base.OnStart(p);

        m_QuestShown = true;

        string unitName = "Alien-Middle-BattleShip";
        int faction = 2;
        int level = 1;
        Unit u;
        var config = UnitAI.DefaultAIConfig();
        // Ships line up at x -500 with y at 500, 800 and 1100, turned 180 degrees. Each gets its
        // own UnitAI with the shared default config and a FreeAttack command.
        for (int i = 0; i < 3; i++)
        {
            u = UnitManager.CreatePrefabUnit(unitName, level, faction);
            u.transform.position = new Vector3(-500, 500 + i * 300, 0);
            u.transform.eulerAngles = new Vector3(0, 0, 180);
            u.gameObject.AddComponent<UnitAI>().Init(config);
            u.GetComponent<UnitAI>().PushCmd(UnitAI.CmdType.FreeAttack);
        }

    }

    public override void OnWin()
    {
        base.OnWin();
    }

    public override void OnUpdate()
    {
        // While paused, the base update is skipped entirely.
        if (Common.pause)
        {
            return;
        }

        base.OnUpdate();
    }

}
public class Wave
{
    private int faction;
    private LinkedList<Unit> units = new LinkedList<Unit>();

    public Wave(int id, int f)
    {
        waveId = id;
        faction = f;
    }

    public int waveId
    {
        get; private set;
    }
    public int unitCount
    {
        get { return units.Count; }
    }
    /// <summary>
    /// Tracked units feed unitCount; startDir is a z rotation in degrees.
    /// </summary>
    public Unit CreateUnit(string unitName, int level, Vector3 position, float startDir)
    {
        Unit u = UnitManager.CreatePrefabUnit(unitName, level, faction);
        u.transform.position = position;
        u.transform.eulerAngles = new Vector3(0, 0, startDir);
        units.AddLast(u);
        return u;
    }

    public void OnUpdate()
    {
        // Destroyed Unity objects compare equal to null, so this pass prunes dead units. The next
        // node is taken before removal so the walk can continue.
        var node = units.First;
        while( node != null)
        {
            if( node.Value == null)
            {
                var c = node;
                node = node.Next;
                units.Remove(c);
            }else
            {
                node = node.Next;
            }
        }
    }
}

public class WaveManager : MonoBehaviour
{
    int faction;
    int curWave;

    public WaveManager()
    {
    }

    private List<Wave> waves = new List<Wave>();
    
    public static WaveManager New(int faction)
    {
        var w = new GameObject("WaveManager", typeof(WaveManager));
        w.GetComponent<WaveManager>().faction = faction;
        return w.GetComponent<WaveManager>();
    }

    private void Awake()
    {
        curWave = -1;
    }

    private void Update()
    {
        foreach (var w in waves)
        {
            w.OnUpdate();
        }
    }

    /// <summary>
    /// True only once the last created wave has started and every wave is empty. With no waves, -1
    /// &gt;= -1 makes it true.
    /// </summary>
    public bool IsAllWaveClear()
    {
        if( curWave >= waves.Count - 1)
        {
            foreach(var w in waves)
            {
                if( w.unitCount > 0)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    public void NewWave(WaveCreateFunc func, float delay)
    {
        // The wave id is its list index, so ids run 0, 1, 2 in call order. The wave counts toward
        // waves.Count at once, before its delay ends.
        Wave w = new Wave(waves.Count, faction);
        waves.Add(w);
        StartCoroutine(_CreateWare(w, func, delay));
    }

    IEnumerator _CreateWare(Wave wave, WaveCreateFunc func, float delay)
    {
        yield return new WaitForSeconds(delay);
        curWave = wave.waveId;

        if (BattleMain.instance != null)
        {
            BattleMain.instance.msgShow.ShowWave(curWave);
        }
        func.Invoke(wave);
    }
}
