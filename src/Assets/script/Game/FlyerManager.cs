/*
 * Pools and spawns projectile objects for each faction. Prototypes are looked up by style under a
 * "Flyer_" prefix, then taken from a free list or instantiated, parented under a shared "Flyers"
 * node, put on the faction's flyer layer and set up through their IBullet or AOE component.
 * Objects return through Free, which deactivates them and files them under their current name, so
 * the name given at creation acts as the pool key. Init should run before spawning so the parent
 * node exists; it also empties the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyerManager
{
    /// <summary>
    /// Parent for every spawned flyer; while it is null, spawned objects stay unparented.
    /// </summary>
    public static GameObject m_FlyerNodeGO = null;
    /// <summary>
    /// Free lists keyed by prototype name, a dot and the faction; for example, a prototype named P
    /// for faction 2 uses key "P.2". Each list holds inactive objects ready for reuse.
    /// </summary>
    private static Dictionary<string, LinkedList<GameObject>> m_FlyerRecycle = new Dictionary<string, LinkedList<GameObject>>();
    static private GameObject[] m_FragmentsProto;

    static private GameObject _Get(GameObject protoType, int faction)
    {
        LinkedList<GameObject> listGameobjects;
        // Built the same way as the name given to new instances below, so Free can find the bucket
        // from go.name alone.
        string key = protoType.name + "." + faction;
        if (m_FlyerRecycle.TryGetValue(key, out listGameobjects))
        {
            // An existing but empty list falls through to a fresh instance.
            if (listGameobjects != null && listGameobjects.Count > 0)
            {
                GameObject go = listGameobjects.First.Value;
                listGameobjects.RemoveFirst();
                go.SetActive(true);
                return go;
            }
        }

        //直接生成
        var newOne = Object.Instantiate(protoType);
        // Renaming a pooled object afterwards would send it to a different bucket when it is
        // freed.
        newOne.name = protoType.name + "." + faction;
        return newOne;
    }

    static public void Free(GameObject go)
    {
        go.SetActive(false);
        // Parks the object at the shared far-away point while it waits in the pool.
        go.transform.position = Const.FAR_AWAY;
        LinkedList<GameObject> list;
        // The first object freed under a name creates that name's list.
        if (m_FlyerRecycle.TryGetValue(go.name, out list))
        {
            list.AddLast(go);
        }
        else
        {
            list = new LinkedList<GameObject>();
            list.AddLast(go);
            m_FlyerRecycle.Add(go.name, list);
        }
    }

    public static void Init()
    {
        m_FlyerNodeGO = GameObject.Find("Flyers");
        if (m_FlyerNodeGO == null)
        {
            m_FlyerNodeGO = new GameObject("Flyers");
        }


        // Drops the pool's references without destroying the objects, so anything freed before
        // this call is no longer handed out.
        m_FlyerRecycle.Clear();
    }

    static public GameObject CreateBullet(string flyerName, Vector3 dir, Vector3 position, Unit fromUnit, AttackInfo info)
    {
        // A null or empty name means the attack has no flyer.
        if (flyerName == null || flyerName.Equals(string.Empty))
        {
            return null;
        }

        flyerName = "Flyer_" + flyerName;
        // The prototype comes from the firing unit's style, and the pool key uses the unit's
        // faction.
        GameObject prefab = StyleDefine.GetProtoType(fromUnit.style, flyerName);

        if (prefab == null)
        {
            return null;
        }

        GameObject go = _Get(prefab, fromUnit.faction);
        if (m_FlyerNodeGO != null)
        {
            go.transform.SetParent(m_FlyerNodeGO.transform);
        }

        IBullet bullet = go.GetComponent<IBullet>();
        go.layer = LayerManager.GetLayer(fromUnit.faction).flyerLayer;
        // Depth is forced to -1 whatever the caller passed in.
        position.z = -1.0f;
        bullet.Init(position, dir, fromUnit, info);
        return go;
    }

    /// <summary>
    /// Unlike CreateBullet, style and faction come in as arguments instead of being read from
    /// fromUnit.
    /// </summary>
    static public GameObject CreateAOE(string flyerName, Vector3 position, AttackInfo info, Unit fromUnit, Style style, int faction)
    {
        if (flyerName == null || flyerName.Equals(string.Empty))
        {
            return null;
        }

        GameObject prefab = StyleDefine.GetProtoType(style, "Flyer_" + flyerName);

        if (prefab == null)
        {
            return null;
        }

        GameObject go = _Get(prefab, faction);
        if (m_FlyerNodeGO != null)
        {
            go.transform.SetParent(m_FlyerNodeGO.transform);
        }

        AOE aoe = go.GetComponent<AOE>();
        go.layer = LayerManager.GetLayer(faction).flyerLayer;
        position.z = -1.0f;
        aoe.Init(position, info, fromUnit, style, faction);
        return go;
    }

    static public void CreateFragments_NoUsed(int count, Vector3 pos)
    {
        for (int i = 0; i < count; ++i)
        {
            bool show = false;
            bool clash = false;
            // Random.Range over ints excludes the upper bound, so chance is 0..100 and each roll
            // passes with odds 25/101. A piece shows if the first roll passes (clash false) or,
            // failing that, the second passes (clash true), which is about 43% of pieces overall.
            int chance = Random.Range(0, 101);
            if (chance < 25)
            {
                show = true;
                clash = false;
            }
            else
            {
                chance = Random.Range(0, 101);
                if (chance < 25)
                {
                    show = true;
                    clash = true;
                }
            }

            if (!show)
            {
                continue;
            }

            // Index 0..5, so the prototype array needs at least six slots.
            int sel = Random.Range(0, 6);
            if (m_FragmentsProto[sel] != null)
            {
                GameObject go = Object.Instantiate(m_FragmentsProto[sel]);
                if (m_FlyerNodeGO != null)
                {
                    go.transform.SetParent(m_FlyerNodeGO.transform);
                }

                go.layer = LayerManager.GetOtherFlyerLayer();
                Vector3 pos2 = pos;
                pos2.z = -1.0f;
                go.transform.position = pos2;
                Fragment irp = go.GetComponent<Fragment>();
            }
        }
    }

    public static void CreateFragments_NoUsed(Unit unit)
    {
        for (int i = 0; i < unit.maxFragmentCount; ++i)
        {
            bool show = false;
            bool clash = false;
            // Uses the same two-roll chance as the overload above.
            int chance = Random.Range(0, 101);
            if (chance < 25)
            {
                show = true;
                clash = false;
            }
            else
            {
                chance = Random.Range(0, 101);
                if (chance < 25)
                {
                    show = true;
                    clash = true;
                }
            }

            if (!show)
            {
                continue;
            }

            int sel = Random.Range(0, 6);
            if (m_FragmentsProto[sel] != null)
            {
                GameObject go = Object.Instantiate(m_FragmentsProto[sel]);
                if (m_FlyerNodeGO != null)
                {
                    go.transform.SetParent(m_FlyerNodeGO.transform);
                }

                go.layer = LayerManager.GetOtherFlyerLayer();
                Vector3 pos = unit.transform.position;
                pos.z = -1.0f;
                go.transform.position = pos;
                var fragment = go.GetComponent<Fragment>();
                // Attack is an eighth of the unit's hp by integer division; for example, hp 100
                // gives 12. clash goes in as the show-only flag, so first-roll pieces deal damage
                // and second-roll pieces are visual only.
                fragment.Init(unit, clash, unit.hp / 8);
            }
        }
    }

    //给某单位创造技能
    public static GameObject CreateUnmanaged(string flyerName, Unit unit)
    {
        if (flyerName == null || flyerName.Equals(string.Empty))
        {
            return null;
        }

        flyerName = "Flyer_" + flyerName;
        // Not pooled or parented: the instance comes straight from StyleDefine and only its layer
        // is set. Its name, whatever that call gives, decides its bucket if it is later passed to
        // Free.
        GameObject prefab = StyleDefine.Instantiate(unit.style, flyerName);
        prefab.layer = LayerManager.GetLayer(unit.faction).flyerLayer;
        return prefab;
    }
}
