/*
 * Backs one warehouse button with the XML node of a stored part. OnClick builds a live part from
 * that node and puts it on the bench for placing. The exception is a main frame clicked while the
 * unit has no root, which becomes the root at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

public class LabWarehousePartHandler : MonoBehaviour {
	
	public XmlElement partDocNode;
	private GameObject m_MyRobot;
	// Use this for initialization
	void Awake() {
		m_MyRobot = GameObject.Find("PlayerUnit");
	}
	
	/// <summary>
	/// Expects part.star from 0 to 5: the first star images are shown and the rest hidden, so star
	/// 3 shows Star1 to Star3 and hides Star4 and Star5.
	/// </summary>
	public void UpdateState(Part part)
	{

		GameObject obj = this.gameObject;
		Image[] starImgs = new Image[5];
		starImgs[0] = obj.transform.Find("LevelPanel/Star1").GetComponent<Image>();
		starImgs[1] = obj.transform.Find("LevelPanel/Star2").GetComponent<Image>();
		starImgs[2] = obj.transform.Find("LevelPanel/Star3").GetComponent<Image>();
		starImgs[3] = obj.transform.Find("LevelPanel/Star4").GetComponent<Image>();
		starImgs[4] = obj.transform.Find("LevelPanel/Star5").GetComponent<Image>();
		
		int i = 0;
		for (i = 0; i < part.star; i++)
		{
			starImgs[i].gameObject.SetActive(true);
		}
		for (; i < 5; i++)
		{
			starImgs[i].gameObject.SetActive(false);
		}
		
	}

	public void OnClick()
	{
		if (partDocNode.HasAttribute("new"))
		{
			// The new attribute is removed from the node in the warehouse document itself, not
			// from a copy held by the button.
			partDocNode.RemoveAttribute("new");
		}
		
		//生成零件
		GameObject partObj = Part.CreatePart(partDocNode);
		if (partObj!= null)
		{
			Part part = partObj.GetComponent<Part>();
			// Attribute calculation runs on the part and each child that has
			// MC_CalAttributeAtPart; children without it are skipped silently.
			part.BroadcastMessage("MC_CalAttributeAtPart", SendMessageOptions.DontRequireReceiver);
			AssembleUnit unit= m_MyRobot.GetComponent<AssembleUnit>();
			if(part.partType ==PartType.MainFrame){
				if(unit.rootPart ==null){
					unit.SetRoot(part);
					LabMain.instance.SetPartSelected(partObj,this);
					LabMain.instance.DoAfterPlugin();	
					return;
				}else{
					// With a root already present, the extra main frame still falls through to the
					// bench like any other part.
					LabMain.instance.ShowMsg ("MainFrameExsit", 1f, 1f, 1f );
				}
			}
			LabMain.instance.partBenchCtrl.SetPart(partObj.GetComponent<Part>());
			LabMain.instance.SetPartSelected(partObj, this);				
		}	
		
	}
}
