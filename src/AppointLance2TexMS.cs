/*
 * Draws a beam as a strip of quads along local Y, one quad per sectionLength units, textured by
 * two scrolling layers (fringe and core) on a private copy of the material. Init sizes the vertex,
 * color and UV buffers from the attack distance and sets the two colors. On each unpaused frame,
 * Update first grows the beam during a growth phase using the test pick. It then follows the live
 * attack while m_AttackTimer stays positive, and each pass calls _UpdateMesh to rebuild the
 * geometry for the current length. Losing the target, a failed pick or the timer running out ends
 * the attack.
 */
using System;
using UnityEngine;

public class AppointLance2TexMS : AppointLance
{
	/// <summary>
	/// Texture V offsets that build up each frame and are wrapped into [0,1); core goes to
	/// _Tex2VDelta and fringe to _Tex1VDelta.
	/// </summary>
	private float m_coreV;

	private float m_fringeV;

	/// <summary>
	/// Section count of the current triangle buffer; a change makes _UpdateMesh allocate and upload
	/// new triangles, and Init resets it to 0 so the first update always uploads them.
	/// </summary>
	private int m_LastSectionCount;

	/// <summary>
	/// World length of one quad along the beam; it also sets the buffer size in Init.
	/// </summary>
	public float sectionLength = 256f;

	public float coreTextureSpeed = 4f;

	public float fringeTextureSpeed = 0.4f;

	public Color lanceFringeColor = Color.white;

	public bool lanceFringeUseTeamColor = true;

	public Color lanceCoreColor = Color.white;

	public bool lanceCoreUseTeamColor = true;

	public float lanceFringeAlpha = 0.5f;

	public float lanceCoreAlpha = 0.5f;

	/// <summary>
	/// Only its RGB reaches the vertices; _UpdateMesh replaces the alpha every frame.
	/// </summary>
	private Color vertexColor = Color.white;

	private Color fringeColor = Color.white;

	private Color coreColor = Color.white;

	public override void Awake()
	{
		MeshRenderer component = base.gameObject.GetComponent<MeshRenderer>();
		component.enabled = false;
		m_AttackTimer = 0f;
		m_AttackInStarting = false;
		target = null;
		// Per-instance material copy, so the SetColor and SetFloat calls here don't touch the
		// shared material; OnDestroy destroys it.
		material = new Material(base.GetComponent<MeshRenderer>().material);
		base.GetComponent<MeshRenderer>().material = material;
	}

	private void OnDestroy()
	{
		UnityEngine.Object.DestroyImmediate(material);
		// The bool cast uses Unity's object test, so a destroyed effect counts as absent.
		if ((bool)m_HitEffect)
		{
			m_HitEffect.GetComponent<HitLanceEffect>().Free();
			m_HitEffect = null;
		}
	}

	public override void Init(Unit fromUnit, AttackInfo info)
	{
		m_myUnit = fromUnit;
		m_Info = info;
		m_HitEffect = EffectManager.CreateEffect<HitLanceEffect>("Hit", m_Info.hitEffect, Common.factions[m_myUnit.faction].mainColor, m_myUnit.style, Const.FAR_AWAY, null);
		// Example: attackDistance 600, sectionLength 256 gives 2 + 1 = 3 sections and 12 vertices;
		// _UpdateMesh indexes these arrays up to 4 * sectionCount, so it needs the drawn length to
		// fit this count.
		int num = (int)(m_Info.attackDistance / sectionLength) + 1;
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		m_Vertices = new Vector3[num * 4];
		m_Colors = new Color[num * 4];
		m_UV = new Vector2[num * 4];
		mesh.vertices = m_Vertices;
		mesh.uv = m_UV;
		mesh.colors = m_Colors;
		m_LastSectionCount = 0;
		// With team color the core stays white and only the fringe takes the faction color; in
		// every branch alpha comes from the alpha fields.
		if (lanceCoreUseTeamColor)
		{
			coreColor = Color.white;
			coreColor.a = lanceCoreAlpha;
		}
		else
		{
			coreColor = lanceCoreColor;
			coreColor.a = lanceCoreAlpha;
		}
		if (lanceFringeUseTeamColor)
		{
			fringeColor = Common.factions[fromUnit.faction].mainColor;
			fringeColor.a = lanceFringeAlpha;
		}
		else
		{
			fringeColor = lanceFringeColor;
			fringeColor.a = lanceFringeAlpha;
		}
		vertexColor = Color.white;
		material.SetColor("_Color1", fringeColor);
		material.SetColor("_Color2", coreColor);
	}

	/// <summary>
	/// Rebuilds quads 0..sectionCount-1 in the mesh's own arrays; later quads keep stale data but
	/// are unused because the triangle array holds exactly sectionCount quads.
	/// </summary>
	protected void _UpdateMesh(int sectionCount, float alpha, float totalLen)
	{
		bool flag = false;
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		if (m_LastSectionCount != sectionCount)
		{
			m_LastSectionCount = sectionCount;
			m_Triangles = new int[m_LastSectionCount * 6];
			flag = true;
		}
		m_Vertices = mesh.vertices;
		m_Colors = mesh.colors;
		m_UV = mesh.uv;
		// Subtracting scrolls the textures; for example 0.05 - 0.02 * 4 = -0.03, which Repeat
		// wraps to 0.97.
		m_coreV -= Time.deltaTime * coreTextureSpeed;
		m_fringeV -= Time.deltaTime * fringeTextureSpeed;
		m_coreV = Mathf.Repeat(m_coreV, 1f);
		m_fringeV = Mathf.Repeat(m_fringeV, 1f);
		material.SetFloat("_Tex1VDelta", m_fringeV);
		material.SetFloat("_Tex2VDelta", m_coreV);
		// Length of the partial last quad: totalLen 600 with 3 sections gives 600 - 512 = 88; an
		// exact multiple such as 512 gives a zero-height last quad.
		float num = totalLen - (float)(sectionCount - 1) * sectionLength;
		Color color = vertexColor;
		color.a = alpha;
		// Each quad has vertices 0 and 1 on its lower edge and 2 and 3 on its upper edge, drawn as
		// triangles (0,3,1) and (0,2,3).
		for (int i = 0; i < sectionCount; i++)
		{
			m_Colors[4 * i] = color;
			m_Colors[4 * i + 1] = color;
			m_Colors[4 * i + 2] = color;
			m_Colors[4 * i + 3] = color;
			m_Triangles[6 * i] = i * 4;
			m_Triangles[6 * i + 1] = i * 4 + 3;
			m_Triangles[6 * i + 2] = i * 4 + 1;
			m_Triangles[6 * i + 3] = i * 4;
			m_Triangles[6 * i + 4] = i * 4 + 2;
			m_Triangles[6 * i + 5] = i * 4 + 3;
			if (i == sectionCount - 1)
			{
				// The last quad's top V is its share of a full section, 88 / 256 ≈ 0.34, so its
				// texture is cropped, not stretched.
				float num2 = num / sectionLength;
				m_Vertices[4 * i] = new Vector3((0f - width) / 2f, i * sectionLength, 0f);
				m_Vertices[4 * i + 1] = new Vector3(width / 2f, i * sectionLength, 0f);
				m_Vertices[4 * i + 2] = new Vector3((0f - width) / 2f, (float)i * sectionLength + num, 0f);
				m_Vertices[4 * i + 3] = new Vector3(width / 2f, (float)i * sectionLength + num, 0f);
				m_UV[4 * i] = new Vector2(0f, 0f);
				m_UV[4 * i + 1] = new Vector2(1f, 0f);
				m_UV[4 * i + 2] = new Vector2(0f, num2);
				m_UV[4 * i + 3] = new Vector2(1f, num2);
			}
			else
			{
				m_Vertices[4 * i] = new Vector3((0f - width) / 2f, i * sectionLength, 0f);
				m_Vertices[4 * i + 1] = new Vector3(width / 2f, i * sectionLength, 0f);
				m_Vertices[4 * i + 2] = new Vector3((0f - width) / 2f, (float)(i + 1) * sectionLength, 0f);
				m_Vertices[4 * i + 3] = new Vector3(width / 2f, (float)(i + 1) * sectionLength, 0f);
				m_UV[4 * i] = new Vector2(0f, 0f);
				m_UV[4 * i + 1] = new Vector2(1f, 0f);
				m_UV[4 * i + 2] = new Vector2(0f, 1f);
				m_UV[4 * i + 3] = new Vector2(1f, 1f);
			}
		}
		mesh.vertices = m_Vertices;
		mesh.uv = m_UV;
		mesh.colors = m_Colors;
		// Triangles upload only when the count changes; the vertices are already set, so the new
		// indices point into the full-size vertex array.
		if (flag)
		{
			mesh.triangles = m_Triangles;
		}
	}

	public override void Update()
	{
		if (Common.pause)
		{
			return;
		}
		// With no target, EndAttack runs only while the attack timer is still positive.
		if (target == null)
		{
			if (m_AttackTimer > 0f)
			{
				EndAttack();
			}
			return;
		}
		if (m_AttackInStarting)
		{
			MeshRenderer component = base.gameObject.GetComponent<MeshRenderer>();
			if (!component.enabled)
			{
				component.enabled = true;
			}
			TargetPick pick;
			if (_TakeAttackTest(out pick))
			{
				Vector3 vector = pick.point - base.transform.position;
				float num = vector.magnitude;
				// Mathf.Lerp clamps t, so a timer of 0.125 gives half length and alpha 0.5, and
				// any timer of 0 or below gives full length and alpha 1 until it reaches -0.25.
				float totalLen = Mathf.Lerp(0f, num, (0.25f - m_GrowthTimer) / 0.25f);
				float alpha = Mathf.Lerp(0f, 1f, (0.25f - m_GrowthTimer) / 0.25f);
				int sectionCount = (int)(totalLen / sectionLength) + 1;
				_UpdateMesh(sectionCount, alpha, totalLen);
				// The hit effect starts only once the beam has fully reached, during the hold from
				// 0 to -0.25.
				if (m_HitEffect != null && m_GrowthTimer <= 0f)
				{
					m_HitEffect.GetComponent<HitLanceEffect>().StartEffect();
					m_HitEffect.transform.position = pick.point + new Vector3(0f, 0f, -1f);
				}
				m_GrowthTimer -= Time.deltaTime;
				if (m_GrowthTimer <= -0.25f)
				{
					m_GrowthTimer = 0f;
					m_AttackInStarting = false;
				}
			}
			else
			{
				EndAttack();
			}
			return;
		}
		MeshRenderer component2 = base.gameObject.GetComponent<MeshRenderer>();
		// Sustained phase: each frame re-picks with _TakeAttack and draws at full alpha until the
		// timer runs out.
		if (m_AttackTimer > 0f)
		{
			TargetPick pick2;
			if (_TakeAttack(out pick2))
			{
				Vector3 vector2 = pick2.point - base.transform.position;
				float magnitude = vector2.magnitude;
				if (m_HitEffect != null)
				{
					m_HitEffect.GetComponent<HitLanceEffect>().StartEffect();
					m_HitEffect.transform.position = pick2.point + new Vector3(0f, 0f, -2f);
				}
				int sectionCount2 = (int)(magnitude / sectionLength) + 1;
				_UpdateMesh(sectionCount2, 1f, magnitude);
			}
			else
			{
				EndAttack();
			}
			m_AttackTimer -= Time.deltaTime;
		}
		else
		{
			EndAttack();
		}
	}
}
