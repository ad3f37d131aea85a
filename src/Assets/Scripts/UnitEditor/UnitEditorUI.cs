/*
 * Runs the editor's HUD: it localizes tagged labels, keeps the orthographic camera zoom within
 * bounds, animates the money and bill counters, and routes warehouse and unit-part panels through
 * a static instance. Awake publishes that instance so other editor scripts can reach the panels.
 * Each frame, the zoom limits are recomputed from the current unit's bounding radius and screen
 * height, a two-finger pinch adjusts the zoom, and the size is then clamped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UnitEditorUI : MonoBehaviour
{
	public UnitEditorWarehousePartView partView;
	public UnitEditorUnitPartView unitPartView;
	public UnitEditorUnitPartOperPlan unitPartOperPlan;
	public PartInfoShow unitPartInfoShow;
	public PartInfoShow warehousePartInfoShow;
	public UnitEditorUnitInfoShow unitInfoShow;
	public Text msgText;
	public Text playerMoney;
	public Text playerBill;
	public bool showWeaponRange = false;
	/// <summary>
	/// Both zoom limits are orthographic sizes. The minimum tracks the unit's size and the maximum
	/// tracks the screen height.
	/// </summary>
	private int cameraMinSize;
	private int cameraMaxSize;
	private int dstCameraSize;
	private Vector2 m_LastMousePos;

	private static UnitEditorUI m_Instance = null;
	public static UnitEditorUI inst { 
		get {
			return m_Instance;
		}
	}

	public void ShowMsg(string msgKey, Color color)
	{
		// msgKey is a localization key in the "UnitEditor" scene table, not the text shown.
		string msg = Lang.GetScene("UnitEditor", msgKey);
		msgText.GetComponent<AlralioTextList>().Add(msg, color);
	}

	public void ShowMsg(string msgKey)
	{
		string msg = Lang.GetScene("UnitEditor", msgKey);
		msgText.GetComponent<AlralioTextList>().Add(msg);
	}

	void Awake ()
	{
		m_Instance  = this;
	}

	void Start ()
	{		
		GameObject[] objs = GameObject.FindGameObjectsWithTag("UILabelLang");
		foreach(GameObject obj in objs) 
		{
			// The last three dot-separated parts go to Lang.Get, or the last two go to Lang.GetUI.
			// For example, "x.Tab.Title" looks up (x, Tab, Title). Names with no dot are left
			// unchanged.
			var ss = obj.name.Split (new char[] { '.' });
			if(ss.Length>=3) {
				obj.GetComponent<Text>().text = Lang.Get(ss[ss.Length-3], ss[ss.Length-2], ss[ss.Length-1]);
			} else if(ss.Length>=2) {
				obj.GetComponent<Text>().text = Lang.GetUI(ss[ss.Length-2], ss[ss.Length-1]);
			}
		}

		playerMoney.text = PlayerData.playerInfo.money.ToString ();
		playerBill.text = PlayerData.playerInfo.bill.ToString ();
		// The minimum is at least 100, or the bound radius plus 30. If the two limits cross, they
		// are swapped. For example, a screen height of 600 gives a maximum of 150, and a radius of
		// 200 gives a minimum of 230, so the clamp range becomes 150 to 230.
		cameraMinSize = Mathf.Max(100, (int)(((int)UnitEditorMain.inst.myUnit.boundRadius) + 30));
		cameraMaxSize = Screen.height / 4;
		if (cameraMinSize > cameraMaxSize)
		{
			int tmp = cameraMinSize;
			cameraMinSize = cameraMaxSize;
			cameraMaxSize = tmp;
		}
	}

	void Update ()
	{
		// The limits are recomputed every frame because the unit's bound radius changes as parts
		// are added or removed.
		cameraMinSize = Mathf.Max(100, (int)(((int)UnitEditorMain.inst.myUnit.boundRadius) + 30));
		cameraMaxSize = Screen.height / 4;
		if (cameraMinSize > cameraMaxSize)
		{
			int tmp = cameraMinSize;
			cameraMinSize = cameraMaxSize;
			cameraMaxSize = tmp;
		}


		_TouchCtrl ();
		Camera.main.orthographicSize = Mathf.Clamp (Camera.main.orthographicSize, cameraMinSize, cameraMaxSize);
		msgText.text = msgText.GetComponent<AlralioTextList> ().ToRichText ();
		// The displayed number moves toward the real value at 1000 per second, and the text itself
		// stores the current value. The +0.01 keeps truncation from dropping a unit. For example,
		// 500 heading to 2000 with deltaTime 0.02 shows 520.
		playerMoney.text = ((int)(Mathf.MoveTowards (int.Parse (playerMoney.text), PlayerData.playerInfo.money, Time.deltaTime * 1000) + 0.01f)).ToString ();
		playerBill.text = ((int)(Mathf.MoveTowards (int.Parse (playerBill.text), PlayerData.playerInfo.bill, Time.deltaTime * 1000) + 0.01f)).ToString ();

	}

	void _MouseCtrl ()
	{
		if (Input.GetMouseButtonDown (0) && !EventSystem.current.IsPointerOverGameObject ()) {
			unitPartView.CancelPartSelect ();
			warehousePartInfoShow.Hide ();
		}

		if (Input.mouseScrollDelta.y != 0) {
			Camera.main.orthographicSize -= 10 * Input.mouseScrollDelta.y;
		}

		m_LastMousePos = Input.mousePosition;
	}

	void _TouchCtrl ()
	{
		if (Input.touchCount > 1) {
			if (Input.GetTouch (0).phase == TouchPhase.Moved || Input.GetTouch (1).phase == TouchPhase.Moved) {
				var pos = Input.GetTouch(1).position - Input.GetTouch(0).position;
				var lastPos = Input.GetTouch(1).deltaPosition;
				var lastPos2 = Input.GetTouch(0).deltaPosition;
				// This equals dot(pos, delta0) minus dot(pos, delta1). When the fingers spread
				// apart, touch 1 moves along pos and touch 0 moves against it, so dis is negative
				// and the size shrinks (zoom in). Pinching does the opposite.
				var dis = Vector2.Dot(pos, lastPos2) + Vector2.Dot(-pos, lastPos);
				Camera.main.orthographicSize += 0.1f * dis;
			}
		}
	}
}
