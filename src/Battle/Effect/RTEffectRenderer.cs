using UnityEngine;

public class RTEffectRenderer : MonoBehaviour {
	private Material m_Material;
	public RenderTexture m_RT;
	public bool alphaBreath;
	
	public static RTEffectRenderer FindOrCreate(Unit target, RTEffectType type) {
		Transform t = target.transform.Find(type.ToString() + "Renderer");
		if (t == null) {
			return _Create(target, type);
		} else {
			return t.GetComponent<RTEffectRenderer>();
		}
	}
	
	public static RTEffectRenderer FindOrCreate(tk2dSprite target, RTEffectType type) {
		Transform t = target.transform.Find(type.ToString() + "Renderer");
		if (t == null) {
			return _Create(target, type);
		} else {
			return t.GetComponent<RTEffectRenderer>();
		}
	}
	
	private static RTEffectRenderer _Create(tk2dSprite target, RTEffectType type) {
		float x = target.GetBounds().size.x, y = target.GetBounds().size.y;
		var rt = RTEffectGenerator.Inst().Create(type, target.gameObject, ref x, ref y);
		GameObject newGo = new GameObject(type.ToString() + "Renderer");
		var comp = newGo.AddComponent<RTEffectRenderer>();
		comp.Init(rt, x, y, Color.white);
		newGo.transform.parent = target.transform;
		newGo.transform.localPosition = new Vector3(0, 0, 1f);
		newGo.transform.localScale = Vector3.one;
		newGo.transform.localEulerAngles = Vector3.zero;
		return newGo.GetComponent<RTEffectRenderer>();
	}
	
	private static RTEffectRenderer _Create(Unit target, RTEffectType type) {
		float x = target.bound.size.x, y = target.bound.size.y;
		var rt = RTEffectGenerator.Inst().Create(type, target.gameObject, ref x, ref y);
		GameObject newGo = new GameObject(type.ToString() + "Renderer");
		var comp = newGo.AddComponent<RTEffectRenderer>();
		comp.Init(rt, x, y, Color.white);
		newGo.transform.parent = target.transform;
		newGo.transform.localPosition = new Vector3(0, 0, 1f);
		newGo.transform.localScale = Vector3.one;
		newGo.transform.localEulerAngles = Vector3.zero;
		return newGo.GetComponent<RTEffectRenderer>();
	}
	
	public Color color {
		get {
			return this.gameObject.GetComponent<MeshRenderer>().material.color;
		}
		set {
			this.gameObject.GetComponent<MeshRenderer>().material.color = value;
		}
	}
	
	private void Init(RenderTexture rt, float x, float y, Color color) {
		MeshFilter meshFilter = this.gameObject.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer = this.gameObject.AddComponent<MeshRenderer>();
		Mesh mesh = meshFilter.mesh;
		// Mesh.vertices is the array of points that make up the vertices of the mesh.
		// Mesh.triangles is an array of the indicies of the points that make up the mesh triangles. That array's length is 6 times the total number of quads
		// Mesh.colors gives a color to each vertex
		int length = 1;
		// Integer array containing indices to the vertices array used to determine how the
		// triangles that make up the Mesh are constructed.
		int[] triangles = new int[length * 6];
		// A list of vertices, one for each corner position.
		Vector3[] vertices = new Vector3[length * 4];
		// A list of colors corresponding to the vertices array.
		Color[] colors = new Color[length * 4];
		Vector2[] uv = new Vector2[length * 4];
		for (int i = 0; i < length; ++i) {
			vertices[4 * i] = new Vector2(-x/2, -y/2);
			vertices[4 * i + 1] = new Vector2(x/2, -y/2);
			vertices[4 * i + 2] = new Vector2(-x/2, y/2);
			vertices[4 * i + 3] = new Vector2(x/2, y/2);
			colors[4 * i] = Color.white;
			colors[4 * i + 1] = Color.white;
			colors[4 * i + 2] = Color.white;
			colors[4 * i + 3] = Color.white;
			uv[4 * i] = new Vector2(0, 0);
			uv[4 * i + 1] = new Vector2(1f, 0);
			uv[4 * i + 2] = new Vector2(0, 1f);
			uv[4 * i + 3] = new Vector2(1f, 1f);
		}
		// Build triangles using vertices and colors
		for(int j = 0; j < length; ++j) {
			triangles[6 * j] = j * 4;
			triangles[6 * j + 1] = j * 4 + 3;
			triangles[6 * j + 2] = j * 4 + 1;
			triangles[6 * j + 3] = j * 4;
			triangles[6 * j + 4] = j * 4 + 2;
			triangles[6 * j + 5] = j * 4 + 3;
		}
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.colors = colors;
		mesh.uv = uv;
		m_RT = rt;
		m_Material = new Material(Shader.Find("RTEffect/Render"));
		m_Material.hideFlags = HideFlags.NotEditable | HideFlags.HideInHierarchy | HideFlags.DontSave;
		meshRenderer.material = m_Material;
		meshRenderer.material.color = color;
		meshRenderer.material.mainTexture = rt;
		
	}
	
	private void OnDestroy() {
		DestroyImmediate(m_Material);
		m_RT.Release();
		
	}
	
	public void Hide() {
		this.gameObject.SetActive(false);
	}
	
	public void Show() {
		this.gameObject.SetActive(true);
	}
	
	void Update() {
		if (alphaBreath) {
			
			Color c = gameObject.GetComponent<MeshRenderer>().material.color;
			float a = 0.7f + 0.3f * Mathf.PingPong(Time.time, 1f);
			c.a = a;
			gameObject.GetComponent<MeshRenderer>().material.color = c;
		}
	}
}
