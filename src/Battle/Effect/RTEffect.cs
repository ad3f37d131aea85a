/*
 * Renders a target object through a hidden orthographic camera into an R8 render texture and blurs
 * it into an outline or glow mask. Each chain enlarges the requested size and calls _Begin to make
 * the texture and move the target in front of the camera. It then renders with the solid shader,
 * calls _End to restore the target, and ping-pongs blur passes between two temporary buffers. The
 * target's saved transform lives in shared fields, so each _Begin must be matched by its _End
 * before another starts.
 */
using UnityEngine;
using System.IO;

public enum RTEffectType {
	Outterline, 
	Glow,
}

[RequireComponent(typeof(Camera))]
public class RTEffectGenerator : MonoBehaviour {
	private static RTEffectGenerator m_Instance;
	private Material m_SolidMat;
	private Material m_ShapeBlurMaterial;
	private Material m_CutoffMaterial;
	private Material m_CompositeMaterial;
	private Material m_BlurMaterial;

	private Vector3 m_TargetOldPosition;
	private Vector3 m_TargetOldEulerAngles;
	private Vector3 m_TargetOldScale;
	private int m_TargetOldLayer;


	/// <summary>
	/// Lazily builds the singleton; the camera is disabled, so it draws only on explicit
	/// RenderWithShader calls. Awake runs inside AddComponent, sets m_Instance and moves the object
	/// to (99999, 99999, -10), replacing the position set here.
	/// </summary>
	public static RTEffectGenerator Inst() {
		if (m_Instance == null) {
			GameObject go = new GameObject("RTCamera");
			go.transform.position = new Vector3(9999999f, 9999999f, -10);
			Camera cam = go.AddComponent<Camera>();
			cam.clearFlags = CameraClearFlags.SolidColor;
			cam.backgroundColor = Color.black;
			cam.orthographic = true;
			cam.orthographicSize = 5f;
			cam.nearClipPlane = 0.3f;
			cam.farClipPlane = 1000f;
			cam.enabled = false;
			m_Instance = go.AddComponent<RTEffectGenerator>();
		}
		return m_Instance;
	}

	/// <summary>
	/// Returns null and disables the component if the shader is missing, null if unsupported,
	/// otherwise m2Create unchanged.
	/// </summary>
	protected Material CheckShaderAndCreateMaterial (Shader s, Material m2Create) {
		if (!s)  {
			Debug.Log ("Missing shader in " + ToString ());
			enabled = false;
			return null;
		}
		
		if (s.isSupported && m2Create && m2Create.shader == s)
			return m2Create;
		
		if (!s.isSupported) {
			return null;
		} else {
			return m2Create;
		}
	}

	public void Awake() {
		m_Instance = this;
		m_SolidMat = new Material(Shader.Find("RTEffect/Solid"));
		m_SolidMat.hideFlags = HideFlags.NotEditable | HideFlags.HideInHierarchy | HideFlags.DontSave;
		m_ShapeBlurMaterial = new Material(Shader.Find("RTEffect/ShapeBlur"));
		m_ShapeBlurMaterial.hideFlags = HideFlags.NotEditable | HideFlags.HideInHierarchy | HideFlags.DontSave;
		m_BlurMaterial = new Material (Shader.Find ("RTEffect/Blur"));
		m_BlurMaterial.hideFlags = HideFlags.NotEditable | HideFlags.HideInHierarchy | HideFlags.DontSave;
		m_CutoffMaterial = new Material(Shader.Find("RTEffect/CutoffBody"));
		m_CutoffMaterial.hideFlags = HideFlags.NotEditable | HideFlags.HideInHierarchy | HideFlags.DontSave;
		m_CompositeMaterial = new Material(Shader.Find("RTEffect/Composer"));
		m_CompositeMaterial.hideFlags = HideFlags.NotEditable | HideFlags.HideInHierarchy | HideFlags.DontSave;
		transform.position = new Vector3(99999, 99999, -10);
	}

	/// <summary>
	/// Frees only the pass materials; textures returned by Create are released by whoever holds
	/// them.
	/// </summary>
	void OnDestroy() {
		DestroyImmediate(m_SolidMat);
		DestroyImmediate(m_ShapeBlurMaterial);
		DestroyImmediate(m_CutoffMaterial);
		DestroyImmediate(m_CompositeMaterial);
		DestroyImmediate(m_BlurMaterial);
	}
	
	/// <summary>
	/// Setting orthographicSize to y/2 makes the view y world units tall and x wide, one unit per
	/// texel: x=6, y=4 gives a 6x4 texture covering 6 by 4 units. The target gets unit scale and no
	/// rotation, and is placed at the camera's x and y with z 0, inside its 0.3 to 1000 clip range.
	/// </summary>
	public RenderTexture _Begin(GameObject target, float x, float y) {
		var rt = new RenderTexture((int)x, (int)y, 0, RenderTextureFormat.R8);
		rt.useMipMap = true;
		rt.filterMode = FilterMode.Bilinear;
		rt.depth = 0;
		rt.autoGenerateMips = true;
		rt.Create();
		
		GetComponent<Camera>().targetTexture = rt;
		float bottom = y / 2f;
		GetComponent<Camera>().orthographicSize = bottom;
		m_TargetOldPosition = target.transform.position;
		m_TargetOldEulerAngles = target.transform.eulerAngles;
		m_TargetOldScale = target.transform.localScale;
		
		var temp = transform.position;
		temp.z = 0;
		target.transform.localScale = Vector3.one;
		target.transform.position = temp;
		target.transform.eulerAngles = Vector3.zero;
		return rt;
	}
	
	private void _End(GameObject target) {
		target.transform.position = m_TargetOldPosition;
		target.transform.eulerAngles = m_TargetOldEulerAngles;
		target.transform.localScale = m_TargetOldScale;

	}
	
	public RenderTexture Create(RTEffectType type, GameObject target, ref float x, ref float y) {
		switch (type) {
		case RTEffectType.Outterline:
			return CreateOutterline(target, ref x, ref y);
		case RTEffectType.Glow:
			return CreateGlow(target, ref x, ref y);
		}
		return null;
	}
	
	public RenderTexture CreateOutterline(GameObject target, ref float x, ref float y) {
		int blurIterations = 5;
		float blurSpread = 0.5f;
		// Doubling leaves a margin around the object for the outline; the enlarged size is handed
		// back through the ref parameters.
		x = x * 2; y = y * 2;
		var outputRT = _Begin(target, x, y);
		// An empty replacement tag draws every visible object with the solid shader.
		GetComponent<Camera>().RenderWithShader(m_SolidMat.shader, string.Empty);
		_End(target);
		
		blurIterations = Mathf.Clamp (blurIterations, 0, 15);
		blurSpread = Mathf.Clamp(blurSpread, 0.5f, 6.0f);
		
		RenderTexture buffer = RenderTexture.GetTemporary(outputRT.width, outputRT.height, 0);
		RenderTexture buffer2 = RenderTexture.GetTemporary(outputRT.width, outputRT.height, 0);
		Graphics.Blit(outputRT, buffer);
		// even is true while the latest result is in buffer; after five passes it is false, so the
		// result is in buffer2.
		bool even = true;
		for (int i = 0; i < blurIterations; i++) {
			if (even) {
				_FourTapCone (buffer, buffer2, m_ShapeBlurMaterial, i, blurSpread);
			} else {
				_FourTapCone (buffer2, buffer, m_ShapeBlurMaterial, i, blurSpread);
			}
			even = !even;
			
		}
		// The cutoff pass draws the unblurred mask into whichever buffer holds the last blur
		// result, and the composite pass writes that buffer back over outputRT.
		if (even) {
			Graphics.Blit(outputRT, buffer, m_CutoffMaterial);
			Graphics.Blit(buffer, outputRT, m_CompositeMaterial);
			
		} else {
			Graphics.Blit(outputRT, buffer2, m_CutoffMaterial);
			Graphics.Blit(buffer2, outputRT, m_CompositeMaterial);
		}
		RenderTexture.ReleaseTemporary(buffer);
		RenderTexture.ReleaseTemporary(buffer2);
		// Clearing the target and active texture keeps later rendering from going into outputRT.
		GetComponent<Camera>().targetTexture = null;
		RenderTexture.active = null;
		
		return outputRT;
	}

	public RenderTexture CreateGlow(GameObject target, ref float x, ref float y) {
		int blurIterations = 8;
		float blurSpread = 4f;
		// Glow enlarges by four, so a 2 by 1 bound becomes an 8 by 4 texture.
		x = x * 4; y = y * 4;
		float newX = x, newY = y;
		var outputRT = _Begin(target, newX, newY);
		
		GetComponent<Camera>().RenderWithShader(m_SolidMat.shader, string.Empty);

		_End(target);
		
		blurIterations = Mathf.Clamp (blurIterations, 0, 15);
		blurSpread = Mathf.Clamp(blurSpread, 0.5f, 6.0f);
		
		var buffer = RenderTexture.GetTemporary(outputRT.width, outputRT.height, 0);
		var buffer2 = RenderTexture.GetTemporary(outputRT.width, outputRT.height, 0);
		Graphics.Blit(outputRT, buffer);
		bool even = true; int i = 0;
		for (i = 0; i < blurIterations; i++) {
			if (even) {
				_FourTapCone (buffer, buffer2, m_BlurMaterial, i, blurSpread);
			} else {
				_FourTapCone (buffer2, buffer, m_BlurMaterial, i, blurSpread);
			}
			even = !even;
		}
		// Eight passes leave even true, so buffer holds the result; i is 8 here, so the last pass
		// uses offset 0.5 + 9 * 4 = 36.5 and writes straight into outputRT, replacing the mask.
		if (even) {
			_FourTapCone (buffer, outputRT, m_BlurMaterial, i+1, blurSpread);
		} else {
			_FourTapCone (buffer2, outputRT, m_BlurMaterial, i+1, blurSpread);
		}
		RenderTexture.ReleaseTemporary(buffer);
		RenderTexture.ReleaseTemporary(buffer2);
		
		GetComponent<Camera>().targetTexture = null;
		RenderTexture.active = null;
		
		return outputRT;
	}
	
	private void _FourTapCone (RenderTexture source, RenderTexture dest, Material material, float off) {
		Graphics.BlitMultiTap(source, dest, material,
		                      new Vector2(off, off)
		                      );
		source.DiscardContents ();
	}
	
	/// <summary>
	/// The offset grows with each pass: the outline's spread of 0.5 gives 0.5, 1.0 up to 2.5 over
	/// five passes. In the ping-pong loops the discarded source is the next pass's destination.
	/// </summary>
	private void _FourTapCone (RenderTexture source, RenderTexture dest, Material material, int iteration, float spread) {
		float off =  0.5f + iteration * spread;
		Graphics.BlitMultiTap (source, dest, material,
		                       new Vector2(off, off)
		                      );
		source.DiscardContents ();
	}
	
	/// <summary>
	/// Samples four diagonal taps one unit out from each pixel, without discarding the source.
	/// </summary>
	private void _DownSample (RenderTexture source, RenderTexture dest, Material material) {
		float off = 1f;
		Graphics.BlitMultiTap (source, dest, material,
		                       new Vector2(-off,-off),
		                       new Vector2(-off, off),
		                       new Vector2( off, off),
		                       new Vector2( off,-off)
		                      );
	}
}
