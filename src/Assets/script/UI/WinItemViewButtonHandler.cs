/*
 * A click builds a part from its XML node, tells it and its children to compute their attributes,
 * then marks it selected in the main window.
 */
using UnityEngine;
using System.Xml;

public class WinItemViewButtonHandler : MonoBehaviour
{
    public XmlElement partDocNode;
    void Awake()
    {
    }

    public void OnClick()
    {
        GameObject go = Part.CreatePart(partDocNode);
        if (go != null)
        {
            Part p = go.GetComponent<Part>();
            p.BroadcastMessage("MC_CalAttributeAtPart", SendMessageOptions.DontRequireReceiver);
            WinMain.instance.SetPartSelected(go, this);
        }
    }

}
