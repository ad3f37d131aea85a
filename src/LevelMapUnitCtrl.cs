/*
 * Drives one unit on the map. Init places it from its data entry and adds a faction-coloured
 * outline. Move sets a target sector, and Update turns toward that target and then advances,
 * writing position and angle back to the entry. Idle pirates keep choosing random nearby sectors,
 * and OnGUI draws a faction-coloured type label above each unit.
 */
using UnityEngine;

public class LevelMapUnitCtrl : MonoBehaviour
{
	public enum State
	{
		Idle,
		Move,
	}
	public State state;
	protected Unit m_myUnit;
	protected MapUnitsData.MapUnit m_MapUnitData;

	protected SectorPosition m_TargetSector;

	public virtual void Init(MapUnitsData.MapUnit mu)
	{
		m_MapUnitData = mu;

		m_myUnit = GetComponent<Unit>();
		m_myUnit.transform.position = mu.position;
		m_myUnit.transform.eulerAngles = new Vector3(0f, 0f, mu.angle);
		m_myUnit.transform.localScale = new Vector3(2f, 2f, 1f);

		var renderer = RTEffectRenderer.FindOrCreate(m_myUnit, RTEffectType.Outterline);
		renderer.color = Common.factions[m_MapUnitData.faction].mainColor;
		renderer.Show();

		state = State.Idle;
	}
	public void Move(SectorPosition sectorPos)
	{
		m_TargetSector = sectorPos;
		state = State.Move;
	}
	public virtual void Update()
	{
		float deltaTime = Common.deltaTime;
		// The step is per frame and is not scaled by deltaTime. For example, an engine speed of
		// 500 moves 10 units each frame.
		float moveSpeed = (m_myUnit.engine.moveSpeed / 50f);
		float rotateSpeed = 360f;

		Vector2 dstPos = m_TargetSector.center;

		MainFrame main = m_myUnit.GetMainFrame();
		Vector2 pos = m_myUnit.transform.position;
		float angle = m_MapUnitData.angle;

		if(state == State.Move)
		{
			Vector2 dstDir = dstPos - pos;
			// Within sqrt(10), about 3.16 units, the unit snaps to the sector centre, goes idle
			// and stops its flame.
			if(dstDir.sqrMagnitude < 10)
			{
				pos = dstPos;
				state = State.Idle;
				main.flameCtrl.Stop(0);
			}
			else
			{
				dstDir.Normalize();
				// The unit only advances on frames when _Rotate reports it was already facing the
				// target, so it turns in place first.
				if(_Rotate(dstDir, ref angle, rotateSpeed))
				{
					pos += dstDir * moveSpeed;
					main.flameCtrl.Start(0);
				}
			}

			m_MapUnitData.position = pos;
			m_MapUnitData.angle = angle;
			m_myUnit.transform.position = pos;
			m_myUnit.transform.eulerAngles = new Vector3(0f, 0f, angle);
		}
		else if(state == State.Idle)
		{
			if(m_MapUnitData.type == MapUnitsData.Type.Pirate)
			{
				var playerSectorPos = SectorPosition.Get(m_myUnit.transform.position);
				// Random.Range with ints excludes the max, so the offset is -5..5 sectors on each
				// axis, clamped to the sector grid.
				playerSectorPos.x += Random.Range(-5, 6);
				playerSectorPos.x = Mathf.Clamp(playerSectorPos.x, 0, SectorPosition.widthSector-1);
				playerSectorPos.y += Random.Range(-5, 6);
				playerSectorPos.y = Mathf.Clamp(playerSectorPos.y, 0, SectorPosition.heightSector-1);
				Move(playerSectorPos);
			}
		}
	}


	/// <summary>
	/// Turns by at most rotateSpeed degrees per second. It returns true only when this step moved
	/// less than 0.001°, meaning the unit was already aligned.
	/// </summary>
	bool _Rotate(Vector2 dstDir, ref float angle, float rotateSpeed)
	{
		float dstAngle = VSUtils.DirToAngle(dstDir);
		float nextAngle = Mathf.MoveTowardsAngle(angle, dstAngle, rotateSpeed * Common.deltaTime);
		if(Mathf.Abs(Mathf.DeltaAngle(angle, nextAngle)) < 0.001f)
		{
			angle = nextAngle;
			return true;
		}
		angle = nextAngle;
		return false;
	}

	void OnGUI()
	{
		float fontHeight = m_myUnit.boundRadius * 2;
		Vector3 posHead = transform.position;
		posHead.y += fontHeight;

		Vector2 pos = Camera.main.WorldToScreenPoint(posHead);
		float height = 30;
		float width = 300;

		// The 300x30 label is centred horizontally just above the head. y is flipped because GUI
		// rects start top-left while screen points start bottom-left.
		pos.y += height;
		pos.x -= width / 2f;
		pos.y = Screen.height - pos.y;

		GUI.skin.label.normal.textColor = Common.factions[m_MapUnitData.faction].mainColor;
		GUI.skin.label.fontSize = 18;
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.skin.label.wordWrap = false;
		GUI.Label(new Rect(pos, new Vector2(width, height)), Lang.GetScene("LevelMap", m_MapUnitData.type.ToString()));
	}
}
