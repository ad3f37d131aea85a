/*
 * Tiles the RawImage texture by setting UV rects from the panel's size, and can also tile four
 * edge images. This runs once at Start, in edit mode as well as in play.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class PanelImageTile : MonoBehaviour {
	public bool hasEdgeImage = false;
	public float tilePixels = 32.0f;

	private RawImage m_Left;
	private RawImage m_Right;
	private RawImage m_Top;
	private RawImage m_Bottom;

	void Awake() {
		if (hasEdgeImage) {
			m_Left = transform.Find("Left").GetComponent<RawImage>();
			m_Right = transform.Find("Right").GetComponent<RawImage>();
			m_Top = transform.Find("Top").GetComponent<RawImage>();
			m_Bottom = transform.Find("Bottom").GetComponent<RawImage>();
		}
	}

	// Use this for initialization
	void Start () {
		float width = GetComponent<RectTransform>().rect.width;
		float height = GetComponent<RectTransform>().rect.height;
		// Example: a 320x96 panel with 32 tilePixels gets a 10 by 3 UV rect, and its edge images
		// span one tile fewer along their length (9 or 2).
		GetComponent<RawImage>().uvRect = new Rect(0, 0, width / tilePixels, height / tilePixels);

		if (hasEdgeImage) {
			m_Left.uvRect = new Rect(0, 0, 1.0f, height / tilePixels - 1.0f);
			m_Right.uvRect = new Rect(0, 0, 1.0f, height / tilePixels - 1.0f);
			m_Top.uvRect = new Rect(0, 0, width / tilePixels - 1.0f, 1.0f);
			m_Bottom.uvRect = new Rect(0, 0, width / tilePixels - 1.0f, 1.0f);
		}
	}
}
