/*
 * Lists the parts assembled on PlayerUnit as one button per part. Reload clears the list and walks
 * depth first from the unit's root part through every occupied slot, so each part comes before the
 * parts plugged into it. When there is no root yet, LoadLater waits for one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LabPartsView : MonoBehaviour {

	private GameObject m_MyRobot;

	public GameObject viewContent {get; private set;}
	// Use this for initialization
	void Awake() {
		viewContent = GameObject.Find("PartsView/Viewport/Content");
		m_MyRobot = GameObject.Find("PlayerUnit");
	}

	// Use this for initialization
	void Start () {
		Reload();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Reload()
	{
		
		for (int i = 0; i < viewContent.transform.childCount; i++)
		{
			GameObject.Destroy(viewContent.transform.GetChild(i).gameObject);
		}
		viewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(viewContent.GetComponent<RectTransform>().sizeDelta.x, 0.0f);

		Part rootPart = m_MyRobot.GetComponent<AssembleUnit>().rootPart;
		if(rootPart ==null){
			StartCoroutine(LoadLater());
		}else{
			_ReloadInner(rootPart,0);
		}

	}

	System.Collections.IEnumerator LoadLater()
	{
		// rootPart is checked every frame and the list is built as soon as it is set; if no root
		// is ever assigned the coroutine keeps waiting.
		yield return new WaitUntil(()=>(m_MyRobot.GetComponent<AssembleUnit>().rootPart==null? false:true));
		_ReloadInner(m_MyRobot.GetComponent<AssembleUnit>().rootPart,0);
	}

	private void _ReloadInner(Part part, int indent)
	{
		_AddPartButton(part, indent);
		Transform t = part.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject child = t.GetChild(i).gameObject;
			// Only direct children tagged Slot are followed, in transform order.
			if (!child.tag.Equals("Slot"))
			{
				continue;
			}
			GameObject plugin = child.GetComponent<Slot>().partPlugin;
			if (plugin != null)
			{
				_ReloadInner(plugin.GetComponent<Part>(), indent + 1);
			}
		}
	}
	
	private void _AddPartButton(Part part, int indent)
	{
		GameObject bt = UIUtils.CreatePartButton(viewContent, part );
		// The handler holds the button's part, which is how LabPartSelectUICtrl finds the entry
		// for a clicked part.
		LabAssembledPartHanler part_handler = bt.AddComponent<LabAssembledPartHanler>();
		bt.GetComponent<Button>().onClick.AddListener(part_handler.OnClick);
		part_handler.part = part;
	}
}
