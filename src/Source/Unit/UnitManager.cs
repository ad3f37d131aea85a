using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

using Debug = UnityEngine.Debug;

public class UnitManager
{
	private static GameObject m_UnitNode;
	private static GameObject m_RecycleNode;
	
	private static Dictionary<int, LinkedList<Unit>> m_FactionUnits;
	private static LinkedList<Unit> m_AllUnits;
	
	private static Dictionary<string, LinkedList<GameObject>> m_Recycle;
	private static LinkedList<RecycleDelayItem> m_RecycleDelay;

	private static Stopwatch m_Watch = new Stopwatch();
	
	public static LinkedList<Unit> GetUnits(int f)
	{
		LinkedList<Unit> units;
		if (m_FactionUnits.TryGetValue(f, out units))
		{
			return units;
		}
		units = new LinkedList<Unit>();
		
		m_FactionUnits.Add(f, units);
		
		return units;
	}

	public static LinkedList<Unit> allUnits
	{
		get {
			return m_AllUnits;
		}
	}

	public static Dictionary<int, LinkedList<Unit>> factionUnits
	{
		get {
			return m_FactionUnits;
		}
	}

	public static void Init()
	{
		m_FactionUnits = new Dictionary<int, LinkedList<Unit>>();
		m_AllUnits = new LinkedList<Unit>();
		m_Recycle = new Dictionary<string, LinkedList<GameObject>>();
		m_RecycleDelay = new LinkedList<RecycleDelayItem>();

		m_UnitNode = GameObject.Find("Units");
		if (m_UnitNode == null)
		{
			m_UnitNode = new GameObject("Units");
		}
		
		m_RecycleNode = GameObject.Find("UnitsRecycle");
		if (m_RecycleNode == null)
		{
			m_RecycleNode = new GameObject("UnitsRecycle");
		}
	}
	
	private struct RecycleDelayItem
	{
		public float time;
		public GameObject go;
		public int faction;
	}
	public static void Free(Unit unit)
	{
		for (int i = 0; i < unit.transform.childCount; i++)
		{
			if (unit.transform.GetChild(i).GetComponent<Effect>())
			{
				unit.transform.GetChild(i).GetComponent<Effect>().Free();
				i--;
			}
		}

		GameObject go = unit.gameObject;
		
		go.SetActive(false);
		
		go.transform.position = Const.FAR_AWAY;
		
		go.transform.SetParent(m_RecycleNode.transform);
		
		RecycleDelayItem item;
		
		item.go = go;
		item.time = Time.time;		
		item.faction = unit.faction;
		
		m_RecycleDelay.AddLast(item);

		unit.isFree = true;
		_UnReg(unit);
	}
	
	public static void Update()
	{
		float time = Time.time;
		LinkedListNode<RecycleDelayItem> node = m_RecycleDelay.First;
		LinkedListNode<RecycleDelayItem> next;
		while (node != null)
		{
			next = node.Next;
			
			//延迟3秒让一些效果可以消失，然后回收
			if (time > node.Value.time + 3)
			{
				GameObject obj = node.Value.go;
				LinkedList<GameObject> ll;
				string key = obj.name + "." + node.Value.faction;
				
				if (m_Recycle.TryGetValue(key, out ll))
				{
					ll.AddLast(obj);
				}
				else
				{
					ll = new LinkedList<GameObject>();
					ll.AddLast(obj);
					m_Recycle.Add(key, ll);
				}
	
				m_RecycleDelay.Remove(node);
			}
			
			node = next;
		}
	}
	
	private static GameObject _Get(string name, int faction, out bool isNew)
	{
		LinkedList<GameObject> list;
		string key = name + "." + faction;

		if (m_Recycle.TryGetValue(key, out list) && list != null && list.Count > 0)
		{
			GameObject obj = list.First.Value;
			list.RemoveFirst();

			obj.name = name;
			obj.SetActive(true);
			obj.transform.SetParent(m_UnitNode.transform);
			obj.GetComponent<Unit>().isFree = false;

			isNew = false;
			return obj;
		}

		GameObject prefab = Resources.Load<GameObject>("SimpleUnit/" + name);

		GameObject go = GameObject.Instantiate(prefab);
		go.name = prefab.name;

		go.transform.SetParent(m_UnitNode.transform);
		go.GetComponent<Unit>().isFree = false;

		isNew = true;

		return go;
	}

	public static PrefabUnit CreatePrefabUnit(string name, int level, int faction)
	{
		GameObject go = new GameObject(name);
		
		if (m_UnitNode != null)
		{
			go.transform.SetParent(m_UnitNode.transform);
		}
		
		PrefabUnit pu = go.AddComponent<PrefabUnit>();
		pu.Init(name, level, faction);
		
		_Reg(pu);
		
		return pu;
	}
	
	public static PlayerUnit CreatePlayerUnit(ulong id, int faction = Common.playerFaction)
	{		
		GameObject go = new GameObject("Loading_" + id);
		
		if (m_UnitNode != null)
		{
			go.transform.SetParent(m_UnitNode.transform);
		}
		
		
		PlayerUnit pu = go.AddComponent<PlayerUnit>();
		pu.Init(id, faction);

		_Reg(pu);
		
		return pu;
	}
	
	public static CustomUnit CreateCustomUnit(ulong id, int faction)
	{
		GameObject go = new GameObject("Loading_" + id);
		
		if (m_UnitNode != null)
		{
			go.transform.SetParent(m_UnitNode.transform);
		}
		
		
		CustomUnit cu = go.AddComponent<CustomUnit>();
		cu.Init(id, faction);

		_Reg(cu);
		
		return cu;
	}

	public static SimpleUnit CreateSimpleUnit(bool isPlayer0, string name, int level, int star, int faction)
	{
		return CreateSimpleUnit(isPlayer0 ? 0 : 1, name, level, star, faction);
	}

	public static SimpleUnit CreateSimpleUnit(int playerId, string name, int level, int star, int faction)
	{
		bool isNew;
		GameObject go = _Get(name, faction, out isNew);

		SimpleUnit su = go.GetComponent<SimpleUnit>();
		if (isNew)
		{
			su.Init(playerId, name, level, star, faction, false);
		}
		else
		{
			su.Reinit(playerId, level, star);
		}

		_Reg(su);
		return su;
	}

	public static SimpleUnit CreateSimpleUnitSummoned(int playerId, string name, int level, int star, int faction, Unit summoner)
	{
		bool isNew;
		GameObject go = _Get(name, faction, out isNew);

		SimpleUnit su = go.GetComponent<SimpleUnit>();
		if (isNew)
		{
			su.Init(playerId, name, level, star, faction, true, summoner);
		}
		else
		{
			su.Reinit(playerId, level, star, summoner);
		}
		
		_Reg(su);
		return su;
	}
	
	public static SimpleUnit CreateSimpleUnitNoReg(bool isPlayer0, string name, int level, int star, int faction)
	{
		return CreateSimpleUnitNoReg(isPlayer0 ? 0 : 1, name, level, star, faction);
	}

	public static SimpleUnit CreateSimpleUnitNoReg(int playerId, string name, int level, int star, int faction)
	{
		GameObject prefab = Resources.Load<GameObject>("SimpleUnit/" + name);

		GameObject go = GameObject.Instantiate(prefab);
		go.name = prefab.name;
		
		go.transform.SetParent(m_UnitNode.transform);
		go.GetComponent<Unit>().isFree = false;
		
		SimpleUnit su = go.GetComponent<SimpleUnit>();
		su.Init(playerId, name, level, star, faction, false);

		return su;
	}
	
	private static void _UnReg(Unit unit)
	{
		try
		{
			m_FactionUnits[unit.faction].Remove(unit);
			m_AllUnits.Remove(unit);
		}
		catch (System.Exception)
		{

		}
	}
	private static void _Reg(Unit unit)
	{
		LinkedList<Unit> list;
		if (m_FactionUnits.TryGetValue(unit.faction, out list))
		{
			m_FactionUnits[unit.faction].AddLast(unit);
		}
		else
		{
			list = new LinkedList<Unit>();
			list.AddFirst(unit);
			m_FactionUnits.Add(unit.faction, list);
		}

		m_AllUnits.AddLast(unit);
	}
}
