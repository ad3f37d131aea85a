/*
 * Shows the parts stored in the Warehouse save file as buttons and keeps that XML document and the
 * file in step. Start loads the document and adds one button for each child element of its root.
 * RemovePart and AddPart change the document, save it and update the buttons, and OnDestroy saves
 * once more.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using DG.Tweening;

public class LabWarehouseView : MonoBehaviour {

	private GameObject m_ViewContent;

	public XmlDocument warehouseDoc ;
	private string m_FilePath;

	// Use this for initialization
	void Awake() {
		m_ViewContent = GameObject.Find("WarehouseView/Viewport/Content");
		m_FilePath = "Warehouse";
	}

	void OnDestroy()
	{
		VSUtils.SaveToSave(warehouseDoc, m_FilePath);
	}

	// Use this for initialization
	void Start () {


		warehouseDoc = VSUtils.LoadFromSave(m_FilePath);
		XmlElement root = warehouseDoc.DocumentElement;
		int i = 0;
		foreach (XmlElement partDoc in root.ChildNodes)
		{
			_AddPartButton(partDoc);
			i++;
		}

	}

	public void RemovePart(LabWarehousePartHandler button)
	{
		XmlNode partNode = button.partDocNode;
		// The node is detached from the document before saving, so the removed part is gone from
		// the file.
		partNode.ParentNode.RemoveChild(partNode);
		button.partDocNode = null;
		partNode = null;
		Destroy(button.gameObject);
		
		// Destroy only takes effect at the end of the frame, so button.gameObject can still be
		// passed to the grid resize here.
		UIUtils.ResizeGridContent(m_ViewContent, button.gameObject);
		
		VSUtils.SaveToSave(warehouseDoc, m_FilePath);
	}

	public void Save()
	{
		VSUtils.SaveToSave(warehouseDoc, m_FilePath);
	}

	public void AddPart(Part part)
	{
		// The part is written into the document with the root element passed as parent and saved,
		// then given a button bound to the returned node.
		XmlElement partNode = part.SaveXml(warehouseDoc, warehouseDoc.DocumentElement);
		VSUtils.SaveToSave(warehouseDoc, m_FilePath);
		_AddPartButton(partNode);
		
	}

	private void _AddPartButton(XmlElement n)
	{
		GameObject bt = UIUtils.CreatePartButton(m_ViewContent, n);

		LabWarehousePartHandler button = bt.AddComponent<LabWarehousePartHandler>();
		bt.GetComponent<Button>().onClick.AddListener(button.OnClick);
		button.partDocNode = n;
	}

}
