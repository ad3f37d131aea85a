/*
 * Draws a healing link as a strip of quads along the object's local up axis, each quad one
 * sectionLength long, and scrolls two shader texture layers by writing offsets to the material
 * every frame. Init sizes the vertex, color and UV buffers from maxDistance and sets the two
 * shader colors. Update points the object at the target and, while the link is starting, grows
 * length and alpha over 0.25 seconds before holding full length; both paths rebuild the mesh
 * through _UpdateMesh. Init must run before Update reaches _UpdateMesh, because the buffers are
 * created there.
 */
using UnityEngine;

public class MedicLink2TexMS : MedicLink
{
	public float sectionLength = 256f;
	public float coreTextureSpeed = 4f;
	public float fringeTextureSpeed = 0.4f;

	private Color vertexColor = Color.white;
	private Color fringeColor = Color.white;
	private Color coreColor = Color.white;
	private float m_coreV;
	private float m_fringeV;
	/// <summary>
	/// Section count the triangle array was last built for; Init resets it to 0 so the first
	/// _UpdateMesh always rebuilds and assigns triangles.
	/// </summary>
	private int m_LastSectionCount;
	private Material material;
	
	
	/// <summary>
	/// Vertices, colors and UVs are read back from the mesh at the size Init allocated and written
	/// up to index 4*sectionCount-1, so sectionCount must not exceed that allocation.
	/// </summary>
	protected void _UpdateMesh(int sectionCount, float alpha, float totalLen) {
		bool change = false;
		Mesh mesh = this.GetComponent<MeshFilter>().mesh;
		if (m_LastSectionCount != sectionCount) {
			m_LastSectionCount = sectionCount;
			m_Triangles = new int[m_LastSectionCount * 6];
			change = true;
		}
		
		m_Vertices = mesh.vertices;
		m_Colors = mesh.colors;
		m_UV = mesh.uv;
		
		m_coreV -= Time.deltaTime * coreTextureSpeed;
		m_fringeV -= Time.deltaTime * fringeTextureSpeed;
		// Repeat wraps the scrolled offsets into [0,1), so -0.1 becomes 0.9 and the values never
		// grow without bound.
		m_coreV = Mathf.Repeat(m_coreV, 1f);
		m_fringeV = Mathf.Repeat(m_fringeV, 1f);
		
		material.SetFloat("_Tex1VDelta", m_fringeV);
		material.SetFloat("_Tex2VDelta", m_coreV);
		
		// With sectionLength 256 and totalLen 600, sectionCount is 3 and the last section is 600 -
		// 512 = 88 long.
		float lastSectionLen = totalLen - (sectionCount - 1) * sectionLength;
		
		Color color = vertexColor;
		color.a = alpha;
		for (int i = 0; i < sectionCount; ++i) {
			m_Colors[4 * i] = color;
			m_Colors[4 * i + 1] = color;
			m_Colors[4 * i + 2] = color;
			m_Colors[4 * i + 3] = color;
			
			// Corners are ordered bottom-left, bottom-right, top-left, top-right, so each quad is
			// the triangles (0,3,1) and (0,2,3).
			m_Triangles[6 * i] = i * 4;
			m_Triangles[6 * i + 1] = i * 4 + 3;
			m_Triangles[6 * i + 2] = i * 4 + 1;
			m_Triangles[6 * i + 3] = i * 4;
			m_Triangles[6 * i + 4] = i * 4 + 2;
			m_Triangles[6 * i + 5] = i * 4 + 3;
			
			if (i == sectionCount -  1) {
				// Shortening the top V to lastSectionLen / sectionLength keeps the texture
				// unstretched on the partial quad, for example 88 / 256 ≈ 0.34.
				float factor = lastSectionLen / sectionLength;
				m_Vertices[4 * i] = new Vector3(-width/2, i * sectionLength, 0);
				m_Vertices[4 * i + 1] = new Vector3(width/2, i * sectionLength, 0);
				m_Vertices[4 * i + 2] = new Vector3(-width/2, i * sectionLength + lastSectionLen, 0);
				m_Vertices[4 * i + 3] = new Vector3(width/2, i * sectionLength + lastSectionLen, 0);
				m_UV[4 * i] = new Vector2(0, 0);
				m_UV[4 * i + 1] = new Vector2(1, 0);
				m_UV[4 * i + 2] = new Vector2(0, factor);
				m_UV[4 * i + 3] = new Vector2(1, factor);
				continue;
			} 
			m_Vertices[4 * i] = new Vector3(-width/2, i * sectionLength, 0);
			m_Vertices[4 * i + 1] = new Vector3(width/2, i * sectionLength, 0);
			m_Vertices[4 * i + 2] = new Vector3(-width/2, (i + 1) * sectionLength, 0);
			m_Vertices[4 * i + 3] = new Vector3(width/2, (i + 1) * sectionLength, 0);
			m_UV[4 * i] = new Vector2(0, 0);
			m_UV[4 * i + 1] = new Vector2(1, 0);
			m_UV[4 * i + 2] = new Vector2(0,1);
			m_UV[4 * i + 3] = new Vector2(1, 1);
		}
		
		mesh.vertices = m_Vertices;
		mesh.uv = m_UV;
		mesh.colors = m_Colors;
		// The triangle array is assigned only when the section count changed; otherwise the mesh
		// keeps its earlier triangles.
		if (change) {
			mesh.triangles = m_Triangles;
		}
		mesh.RecalculateBounds();
	}
	
	public override void Awake ()
	{
		MeshRenderer mr = this.gameObject.GetComponent<MeshRenderer>();
		// The beam stays hidden until Update's starting phase switches the renderer on.
		mr.enabled = false;
		m_InLink = false;
		m_LinkInStarting = false;
		this.target = null;
		material = new Material(this.GetComponent<MeshRenderer>().material);
		this.GetComponent<MeshRenderer>().material = material;
	}
	
	void OnDestroy() {
		DestroyImmediate(material);
		if (m_HitEffect) {
			m_HitEffect.GetComponent<HitLinkEffect>().Free();
			m_HitEffect = null;
		}
	}
	
	public override void Init (Unit fromUnit, int hpRecoverPerSec, float maxDistance)
	{
		this.hpRecoverPerSec = hpRecoverPerSec;
		this.maxDistance = maxDistance;
		
		this.style = fromUnit.style;
		m_myUnit = fromUnit;
		m_HitEffect = EffectManager.CreateEffect<HitLinkEffect>("Hit", hitEffectType, color, m_myUnit.style, Const.FAR_AWAY, null);
		int sectionCount = (int)(maxDistance / this.sectionLength) + 1;

		Mesh mesh = this.GetComponent<MeshFilter>().mesh;
		m_Vertices = new Vector3[sectionCount * 4];
		m_Colors = new Color[sectionCount * 4];
		m_UV = new Vector2[sectionCount * 4];
		
		mesh.vertices = m_Vertices;
		mesh.uv = m_UV;
		mesh.colors = m_Colors;
		m_LastSectionCount = 0;
		
		coreColor = Color.white;
		coreColor.a = 0.5f;
		fringeColor = this.color;
		fringeColor.a = 1f;
		vertexColor = Color.white;
		material.SetColor("_Color1", fringeColor);
		material.SetColor("_Color2", coreColor);
		
		buff = new BuffMedicLink(this, m_myUnit);
	}
	
	public override void Update ()
	{
		if (Common.pause) return;
		
		if (!m_InLink) return;
		
		if (target == null) {
			if (m_InLink) {
				EndLink();
			}
			return;
		}
		Vector3 delta = target.transform.position - transform.position;
		// Zeroing z keeps the beam rotating within the XY plane.
		delta.z = 0;
		this.transform.up = delta;
		if (m_LinkInStarting) {
			MeshRenderer mr = this.gameObject.GetComponent<MeshRenderer>();
			if (!mr.enabled) {
				mr.enabled = true;
			}
			TargetPick pick;
		
			if (_TestLink(out pick)) {
				Vector3 d = pick.point - transform.position;
				float length = d.magnitude;
				// Lerp clamps its factor to [0,1], so a timer of 0.125 gives half length and 0.5
				// alpha, and once the timer reaches 0 the beam holds full length.
				float totalLength = Mathf.Lerp(0f, length, (0.25f - m_GrowthTimer) / 0.25f);
				float alpha = Mathf.Lerp(0f, 1f, (0.25f - m_GrowthTimer) / 0.25f);
				int sectionCount = (int)(totalLength / sectionLength) + 1;
				_UpdateMesh(sectionCount, alpha, totalLength);
				// The hit effect starts only after growth completes, when the timer is at or below
				// 0.
				if (m_HitEffect != null && m_GrowthTimer <= 0f) {
					m_HitEffect.GetComponent<HitLinkEffect>().StartEffect();
					m_HitEffect.transform.position = pick.point + new Vector3(0, 0, -1f);
				}
				
				m_GrowthTimer -= Time.deltaTime;
				// The starting phase lasts another 0.25 seconds after full growth before handing
				// over to the steady _TakeLink path.
				if (m_GrowthTimer <= -0.25f) {
					m_GrowthTimer = 0f;
					m_LinkInStarting = false;
				}
			} else {
				EndLink();
			}
		} else {
			MeshRenderer mr = this.gameObject.GetComponent<MeshRenderer>();
			TargetPick pick;
			
			if (_TakeLink(out pick)) {
				Vector3 d = pick.point - transform.position;
				float length = d.magnitude;
				if (m_HitEffect != null) {
					m_HitEffect.GetComponent<HitLinkEffect>().StartEffect();
					m_HitEffect.transform.position = pick.point + new Vector3(0, 0, -2f);
				}
				int sectionCount = (int)(length / sectionLength) + 1;
				_UpdateMesh(sectionCount, 1f, length);
			} else {
				EndLink();
			}
		}
	}
}
