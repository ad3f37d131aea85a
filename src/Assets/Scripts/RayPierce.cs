/*
 * Draws and resolves a straight ray attack along the object's local up axis. Attack stores the
 * attacker and its data and raises startAttack. The next unpaused Update lays quads over the whole
 * attack distance, shows them, fades them from the origin outward and hides them after
 * RAY_SHOW_DURATION. Meanwhile _TakeAttack waits RAY_TAKE_ATTACK, box-casts the same rectangle
 * against opposing unit layers and applies the attack to each accepted hit.
 */
using UnityEngine;
using System.Collections;

public class RayPierce : MonoBehaviour
{
	public int sectionCount;

	public float width;

	protected AttackInfo m_Info;

	const float RAY_SHOW_DURATION = 0.4f;

	const float RAY_SHOW_FADE = 0.05f;

	const float RAY_SPEED = 1000f;

	const float RAY_TAKE_ATTACK = 0.05f;
	
	protected Unit m_myUnit;
	
	bool startAttack = false;

	bool inAttacking = false;
	
	float m_AttackTimer;

	Color[] m_Colors;
	
	Vector3[] m_Vertices;
	
	protected Color m_Color;
	
	protected Style m_Style;

	AttackUtils.AttackRangeFilter m_Filter = new AttackUtils.AttackRangeFilter();
	
	/// <summary>
	/// Builds sectionCount quads with four vertices and two triangles each; sectionCount must be
	/// set before Awake, because every buffer size comes from it. m_Vertices and m_Colors are kept
	/// as buffers that Update refills.
	/// </summary>
	void Awake()
	{
		Mesh mesh;
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		MeshRenderer meshRender = gameObject.GetComponent<MeshRenderer> ();
		
		mesh = GetComponent<MeshFilter> ().mesh;
		int[] triangles = new int[sectionCount * 6];
		m_Vertices = new Vector3[sectionCount * 4];
		m_Colors = new Color[sectionCount * 4];
		Vector2[] uv = new Vector2[sectionCount * 4];
		
		for (int i = 0; i < sectionCount; i++) {
			uv [i * 4] = new Vector2 (0, 0);
			uv [i * 4 + 1] = new Vector2 (1, 0);
			uv [i * 4 + 2] = new Vector2 (0, 1);
			uv [i * 4 + 3] = new Vector2 (1, 1);
		}
		
		for (int i = 0; i < sectionCount; i++) {
			// In each quad the vertices are bottom-left, bottom-right, top-left and top-right,
			// matching the uv corners.
			triangles [i * 6 + 0] = i * 4;
			triangles [i * 6 + 1] = i * 4 + 3;
			triangles [i * 6 + 2] = i * 4 + 1;
			
			triangles [i * 6 + 3] = i * 4;
			triangles [i * 6 + 4] = i * 4 + 2;
			triangles [i * 6 + 5] = i * 4 + 3;
		}
		
		mesh.vertices = m_Vertices;
		mesh.colors = m_Colors;
		mesh.triangles = triangles;
		mesh.uv = uv;
		
		meshRender.enabled = false;
		mesh.RecalculateBounds ();
	}
	
	void Update()
	{
		if (Common.pause)
			return;
		
		if (startAttack) {
			MeshRenderer meshRender = gameObject.GetComponent<MeshRenderer> ();
			meshRender.enabled = true;
			
			m_AttackTimer = 0f;

			startAttack = false;
			inAttacking = true;

			// Sections stack along local +Y, each attackDistance / sectionCount tall; a distance
			// of 400 with 4 sections gives spans 0-100, 100-200, 200-300 and 300-400.
			float delta = m_Info.attackDistance / sectionCount;
			for (int i = 0; i < sectionCount; i++) {

				m_Vertices [i * 4] = new Vector3 (-width/2, i * delta, 0f);
				m_Vertices [i * 4 + 1] = new Vector3 (width/2, i * delta, 0f);
				m_Vertices [i * 4 + 2] = new Vector3 (-width/2, (i + 1) * delta, 0f);
				m_Vertices [i * 4 + 3] = new Vector3 (width/2, (i + 1) * delta, 0f);

				m_Colors[i*4] = Color.white;
				m_Colors[i*4+1] = Color.white;
				m_Colors[i*4+2] = Color.white;
				m_Colors[i*4+3] = Color.white;

			}

			gameObject.GetComponent<MeshFilter>().mesh.colors = m_Colors;
			gameObject.GetComponent<MeshFilter>().mesh.vertices = m_Vertices;
			gameObject.GetComponent<MeshFilter>().mesh.RecalculateBounds();

		} else if (inAttacking) {
			m_AttackTimer += Time.deltaTime;

			if (m_AttackTimer > RAY_SHOW_DURATION) {

				MeshRenderer meshRender = gameObject.GetComponent<MeshRenderer> ();
				inAttacking = false;
				meshRender.enabled = false;
			} else if (m_AttackTimer > RAY_TAKE_ATTACK) {

				float delta = m_Info.attackDistance / sectionCount;

				float dist = 0f;

				// Near-end alpha falls from 0.5 at 0.05 s to 0 at 0.225 s and to -0.5 at 0.4 s,
				// while the far end stays at 1; with 4 sections at 0.225 s the section edges get
				// 0, 0.25, 0.5, 0.75 and 1.
				float canshowTimer = 0.5f - (m_AttackTimer - RAY_TAKE_ATTACK)/(RAY_SHOW_DURATION - RAY_SHOW_FADE);

				for (int i = 0; i < sectionCount; i++) {
					float pos1 = Mathf.Lerp(canshowTimer, 1f, (float)i / sectionCount);
					float pos2 = Mathf.Lerp(canshowTimer, 1f, (float)(i + 1) / sectionCount);

					m_Vertices [i * 4] = new Vector3 (-width/2, i * delta + dist, 0f);
					m_Vertices [i * 4 + 1] = new Vector3 (width/2, i * delta + dist, 0f);
					m_Vertices [i * 4 + 2] = new Vector3 (-width/2, (i + 1) * delta + dist, 0f);
					m_Vertices [i * 4 + 3] = new Vector3 (width/2, (i + 1) * delta + dist, 0f);
					
					m_Colors[i*4] = new Color (1f, 1f, 1f, pos1);
					m_Colors[i*4+1] = new Color (1f, 1f, 1f, pos1);
					m_Colors[i*4+2] = new Color (1f, 1f, 1f, pos2);
					m_Colors[i*4+3] = new Color (1f, 1f, 1f, pos2);
				}
				
				gameObject.GetComponent<MeshFilter>().mesh.colors = m_Colors;
				gameObject.GetComponent<MeshFilter>().mesh.vertices = m_Vertices;
				gameObject.GetComponent<MeshFilter>().mesh.RecalculateBounds();
			}
		}
	}
	
	public void Attack(AttackInfo info, Unit u)
	{
		// Calls during a running attack are ignored; the hit color comes from the attacker's
		// faction.
		if (startAttack || inAttacking)
			return;
		
		m_myUnit = u;
		
		m_Info = info;
		startAttack = true;
		
		m_Color = Common.factions[m_myUnit.faction].mainColor;
		
		m_Style = m_myUnit.style;

		StartCoroutine(_TakeAttack ());
	}
	
	IEnumerator _TakeAttack()
	{
		// Hits resolve after the same delay at which Update starts fading the drawn ray.
		yield return new WaitForSeconds (RAY_TAKE_ATTACK);

		if (m_myUnit != null) {
			
			Vector3 direction = VSUtils.Up (transform);
			
			// The box is centred halfway along the ray and rotated to its direction, so it covers
			// width by attackDistance starting at the origin.
			Vector3 fromPos = transform.position + direction * m_Info.attackDistance / 2;
			
			Vector2 boxSize = new Vector2 (width, m_Info.attackDistance);

			RaycastHit2D[] hits;

			hits = Physics2D.BoxCastAll(fromPos,boxSize,VSUtils.DirToAngle(direction),new Vector2(0,0),float.PositiveInfinity,LayerManager.GetLayer(m_myUnit.faction).oppUnitMask);

			// The filter is emptied for each attack, so it judges only this attack's hits.
			m_Filter.Clear();

			for (int i = 0; i < hits.Length; i++) {
				
				TargetPick pick = TargetPick.From(ref hits[i]);
				// A unit with a working shield is redirected to that shield before the checks
				// below.
				pick.ToShield();
				
				if (pick) {
					
					// 忽略特殊部件
					if (m_Info.igornSpecial && pick.GetOwnUnit().isSpecial)
						continue;

					if (pick.GetOwnUnit().IsProjectByOtherShield())
						continue;
					
					if (m_Filter.Test(ref pick)) {
						m_Info.AttackOn(pick, direction, m_myUnit, m_Info.hitEffect, m_Color, m_Style);
					}
				}
			}

		}
	}
}
