/*
 * Pans and zooms the main camera from touch input, checked each frame. One moving finger drags the
 * view, and two fingers change the orthographic size by how their motions relate to the line
 * between them. The size limits are set once in Start from the screen height.
 */
using UnityEngine;

public class UnitEditorCameraCtrl : MonoBehaviour
{
	private int cameraMinSize;
	private int cameraMaxSize;

	public UnitEditorCameraCtrl ()
	{
	}

	void Start ()
	{
		// Integer division, so a screen height of 1080 gives a maximum of 540 and a minimum of
		// 270.
		cameraMaxSize = Screen.height / 2;
		cameraMinSize = cameraMaxSize / 2;
	}

	void Update ()
	{
		_TouchCtrl ();
	}

	void _TouchCtrl ()
	{
		if (Input.touchCount == 1) {
			if (Input.GetTouch (0).phase == TouchPhase.Moved) {
				var touch = Input.GetTouch (0);
				// Previous minus current world position, so the scene follows the finger and only
				// the x and y pan is kept.
				var p = Camera.main.ScreenToWorldPoint (touch.position - touch.deltaPosition) - Camera.main.ScreenToWorldPoint (touch.position);
				p.z = 0;
				Camera.main.transform.position += p;
			}
		} else if (Input.touchCount > 1) {
			if (Input.GetTouch (0).phase == TouchPhase.Moved || Input.GetTouch (1).phase == TouchPhase.Moved) {
				var pos = Input.GetTouch(1).position - Input.GetTouch(0).position;
				var lastPos = Input.GetTouch(1).deltaPosition;
				var lastPos2 = Input.GetTouch(0).deltaPosition;
				// With pos = (100,0), finger 0 moving (-5,0) and finger 1 moving (5,0), spreading
				// gives -500 - 500 = -1000, so the size shrinks (zoom in) before clamping.
				var dis = Vector2.Dot(pos, lastPos2) + Vector2.Dot(-pos, lastPos);
				var size = Camera.main.orthographicSize +  dis;
				Camera.main.orthographicSize = Mathf.Clamp(size, cameraMinSize, cameraMaxSize);
			}
		}
	}
}
