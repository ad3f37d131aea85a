/*
 * Draws a lance beam as a mesh strip along local Y: a narrow core row of quads and a wider fringe
 * row behind it, each cut into sections with scrolling UVs. Init sizes the buffers for the attack
 * distance and sets the colors. Update first stretches and fades the beam in toward the target,
 * then, while the attack timer runs, redraws it to each point _TakeAttack returns and moves the
 * hit effect there. _UpdateMesh rebuilds the whole mesh from a section count, alpha and length on
 * each call.
 */
using DG.Tweening;
using UnityEngine;

public class AppointLance2LMS : AppointLance
{
	/// <summary>
	/// Length along local Y covered by one quad; a beam is whole sections plus one shorter last
	/// section.
	/// </summary>
	public float sectionLength = 128f;

	public float coreTextureSpeed = 1f;

	public float fringeTextureSpeed = 0.5f;

	private Color coreColor = Color.white;

	private Color fringeColor = Color.white;

	/// <summary>
	/// Scroll offsets, kept in [0,1) by Mathf.Repeat.
	/// </summary>
	private float m_coreV;

	private float m_fringeV;

	/// <summary>
	/// Count the triangle array was last sized for; resetting it to 0 forces a reallocation on the
	/// next _UpdateMesh, since the count is always at least 1.
	/// </summary>
	private int m_LastSectionCount;

	public override void Awake()
	{
		MeshRenderer component = base.gameObject.GetComponent<MeshRenderer>();
		// Hidden until the growth phase of Update turns it on.
		component.enabled = false;
		m_AttackTimer = 0f;
		m_AttackInStarting = false;
		target = null;
	}

	public override void Init(Unit fromUnit, AttackInfo info)
	{
		m_myUnit = fromUnit;
		m_Info = info;
		// The hit effect starts parked at Const.FAR_AWAY and is moved to each hit point.
		m_HitEffect = EffectManager.CreateEffect<HitLanceEffect>("Hit", m_Info.hitEffect, Common.factions[m_myUnit.faction].mainColor, m_myUnit.style, Const.FAR_AWAY, null);
		m_myUnit = fromUnit;
		m_Info = info;
		// Room for the core and fringe copy of every section over the full attack distance; 300 /
		// 128 gives 2 + 1 = 3 sections, 24 vertices, 36 indices.
		int num = (int)(m_Info.attackDistance / sectionLength) + 1;
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		m_Triangles = new int[num * 6 * 2];
		m_Vertices = new Vector3[num * 4 * 2];
		m_Colors = new Color[num * 4 * 2];
		m_UV = new Vector2[num * 4 * 2];
		mesh.vertices = m_Vertices;
		m_LastSectionCount = 0;
		coreColor = Color.white;
		// Fringe uses the faction color at 0.3 alpha; core stays white.
		fringeColor = Common.factions[fromUnit.faction].mainColor;
		fringeColor.a = 0.3f;
	}

	/// <summary>
	/// Core quads use indices 0..sectionCount-1 (num2) and fringe quads
	/// sectionCount..2*sectionCount-1 (num3), so one pass writes both layers. Triangles reference
	/// only the first 8*sectionCount vertices, so entries left over from a longer beam are not
	/// drawn.
	/// </summary>
	private void _UpdateMesh(int sectionCount, float alpha, float totalLen)
	{
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		if (m_LastSectionCount != sectionCount)
		{
			m_LastSectionCount = sectionCount;
			m_Triangles = new int[m_LastSectionCount * 6 * 2];
		}
		m_coreV -= Time.deltaTime * coreTextureSpeed;
		m_fringeV -= Time.deltaTime * fringeTextureSpeed;
		m_coreV = Mathf.Repeat(m_coreV, 1f);
		m_fringeV = Mathf.Repeat(m_fringeV, 1f);
		// Length of the last section: with totalLen 300 and 3 sections it is 300 - 2*128 = 44; an
		// exact multiple such as 256 leaves it at 0.
		float num = totalLen - (float)(sectionCount - 1) * sectionLength;
		int num2 = 0;
		int num3 = sectionCount;
		while (num2 < sectionCount)
		{
			m_Colors[4 * num2] = new Color(coreColor.r, coreColor.g, coreColor.b, coreColor.a * alpha);
			m_Colors[4 * num2 + 1] = new Color(coreColor.r, coreColor.g, coreColor.b, coreColor.a * alpha);
			m_Colors[4 * num2 + 2] = new Color(coreColor.r, coreColor.g, coreColor.b, coreColor.a * alpha);
			m_Colors[4 * num2 + 3] = new Color(coreColor.r, coreColor.g, coreColor.b, coreColor.a * alpha);
			m_Colors[4 * num3] = new Color(fringeColor.r, fringeColor.g, fringeColor.b, fringeColor.a * alpha);
			m_Colors[4 * num3 + 1] = new Color(fringeColor.r, fringeColor.g, fringeColor.b, fringeColor.a * alpha);
			m_Colors[4 * num3 + 2] = new Color(fringeColor.r, fringeColor.g, fringeColor.b, fringeColor.a * alpha);
			m_Colors[4 * num3 + 3] = new Color(fringeColor.r, fringeColor.g, fringeColor.b, fringeColor.a * alpha);
			// Corners are 0 bottom-left, 1 bottom-right, 2 top-left, 3 top-right; the triangles
			// are (0,3,1) and (0,2,3).
			m_Triangles[6 * num2] = num2 * 4;
			m_Triangles[6 * num2 + 1] = num2 * 4 + 3;
			m_Triangles[6 * num2 + 2] = num2 * 4 + 1;
			m_Triangles[6 * num2 + 3] = num2 * 4;
			m_Triangles[6 * num2 + 4] = num2 * 4 + 2;
			m_Triangles[6 * num2 + 5] = num2 * 4 + 3;
			m_Triangles[6 * num3] = num3 * 4;
			m_Triangles[6 * num3 + 1] = num3 * 4 + 3;
			m_Triangles[6 * num3 + 2] = num3 * 4 + 1;
			m_Triangles[6 * num3 + 3] = num3 * 4;
			m_Triangles[6 * num3 + 4] = num3 * 4 + 2;
			m_Triangles[6 * num3 + 5] = num3 * 4 + 3;
			if (num2 == sectionCount - 1)
			{
				// V span shrinks with the section (44 / 128 ≈ 0.34) so texture density matches the
				// full sections.
				float num4 = num / sectionLength;
				// Core is half the width (±width/4) at z 0 and uses u 0..0.5.
				m_Vertices[4 * num2] = new Vector3((0f - width) / 4f, (float)num2 * sectionLength, 0f);
				m_Vertices[4 * num2 + 1] = new Vector3(width / 4f, (float)num2 * sectionLength, 0f);
				m_Vertices[4 * num2 + 2] = new Vector3((0f - width) / 4f, (float)num2 * sectionLength + num, 0f);
				m_Vertices[4 * num2 + 3] = new Vector3(width / 4f, (float)num2 * sectionLength + num, 0f);
				m_UV[4 * num2] = new Vector2(0f, m_coreV);
				m_UV[4 * num2 + 1] = new Vector2(0.5f, m_coreV);
				m_UV[4 * num2 + 2] = new Vector2(0f, m_coreV + num4);
				m_UV[4 * num2 + 3] = new Vector2(0.5f, m_coreV + num4);
				// Fringe is full width at z 0.01 and uses u 0.5..1.
				m_Vertices[4 * num3] = new Vector3((0f - width) / 2f, (float)num2 * sectionLength, 0.01f);
				m_Vertices[4 * num3 + 1] = new Vector3(width / 2f, (float)num2 * sectionLength, 0.01f);
				m_Vertices[4 * num3 + 2] = new Vector3((0f - width) / 2f, (float)num2 * sectionLength + num, 0.01f);
				m_Vertices[4 * num3 + 3] = new Vector3(width / 2f, (float)num2 * sectionLength + num, 0.01f);
				m_UV[4 * num3] = new Vector2(0.5f, m_fringeV);
				m_UV[4 * num3 + 1] = new Vector2(1f, m_fringeV);
				m_UV[4 * num3 + 2] = new Vector2(0.5f, m_fringeV + num4);
				m_UV[4 * num3 + 3] = new Vector2(1f, m_fringeV + num4);
			}
			else
			{
				m_Vertices[4 * num2] = new Vector3((0f - width) / 4f, (float)num2 * sectionLength, 0f);
				m_Vertices[4 * num2 + 1] = new Vector3(width / 4f, (float)num2 * sectionLength, 0f);
				m_Vertices[4 * num2 + 2] = new Vector3((0f - width) / 4f, (float)(num2 + 1) * sectionLength, 0f);
				m_Vertices[4 * num2 + 3] = new Vector3(width / 4f, (float)(num2 + 1) * sectionLength, 0f);
				m_UV[4 * num2] = new Vector2(0f, m_coreV);
				m_UV[4 * num2 + 1] = new Vector2(0.5f, m_coreV);
				m_UV[4 * num2 + 2] = new Vector2(0f, m_coreV + 1f);
				m_UV[4 * num2 + 3] = new Vector2(0.5f, m_coreV + 1f);
				m_Vertices[4 * num3] = new Vector3((0f - width) / 2f, (float)num2 * sectionLength, 0.01f);
				m_Vertices[4 * num3 + 1] = new Vector3(width / 2f, (float)num2 * sectionLength, 0.01f);
				m_Vertices[4 * num3 + 2] = new Vector3((0f - width) / 2f, (float)(num2 + 1) * sectionLength, 0.01f);
				m_Vertices[4 * num3 + 3] = new Vector3(width / 2f, (float)(num2 + 1) * sectionLength, 0.01f);
				m_UV[4 * num3] = new Vector2(0.5f, m_fringeV);
				m_UV[4 * num3 + 1] = new Vector2(1f, m_fringeV);
				m_UV[4 * num3 + 2] = new Vector2(0.5f, m_fringeV + 1f);
				m_UV[4 * num3 + 3] = new Vector2(1f, m_fringeV + 1f);
			}
			num2++;
			num3++;
		}
		mesh.vertices = m_Vertices;
		mesh.uv = m_UV;
		mesh.colors = m_Colors;
		mesh.triangles = m_Triangles;
	}

	public override void Update()
	{
		if (Common.pause)
		{
			return;
		}
		if (target == null)
		{
			return;
		}
		if (m_AttackInStarting)
		{
			MeshRenderer component = base.gameObject.GetComponent<MeshRenderer>();
			if (!component.enabled)
			{
				component.enabled = true;
			}
			Vector3 vector = target.transform.position - base.transform.position;
			float magnitude = vector.magnitude;
			// Length and alpha ramp from 0 to full as m_GrowthTimer falls from 0.25 to 0;
			// Mathf.Lerp clamps, so a timer above 0.25 gives 0.
			float totalLen = Mathf.Lerp(0f, magnitude, (0.25f - m_GrowthTimer) / 0.25f);
			float alpha = Mathf.Lerp(0f, 1f, (0.25f - m_GrowthTimer) / 0.25f);
			int sectionCount = (int)(totalLen / sectionLength) + 1;
			_UpdateMesh(sectionCount, alpha, totalLen);
			m_GrowthTimer -= Time.deltaTime;
			if (m_GrowthTimer <= 0f)
			{
				m_GrowthTimer = 0f;
				m_AttackInStarting = false;
			}
		}
		else
		{
			MeshRenderer component2 = base.gameObject.GetComponent<MeshRenderer>();
			if (m_AttackTimer > 0f)
			{
				// While the timer runs, the beam is drawn at full alpha to the reported pick point
				// rather than to the target.
				if (_TakeAttack(out TargetPick pick))
				{
					Vector3 vector2 = pick.point - base.transform.position;
					float magnitude2 = vector2.magnitude;
					if (m_HitEffect != null)
					{
						m_HitEffect.GetComponent<HitLanceEffect>().StartEffect();
						m_HitEffect.transform.position = pick.point + new Vector3(0f, 0f, -2f);
					}
					int sectionCount2 = (int)(magnitude2 / sectionLength) + 1;
					_UpdateMesh(sectionCount2, 1f, magnitude2);
				}
				else
				{
					EndAttack();
				}
				// The timer still falls after a failed pick.
				m_AttackTimer -= Time.deltaTime;
			}
			else
			{
				EndAttack();
			}
		}
	}
}
