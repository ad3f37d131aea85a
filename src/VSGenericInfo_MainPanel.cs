/*
 * Passes a source to every MC_Show receiver on this object and its children, with none required.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSGenericInfo_MainPanel : MonoBehaviour {
	public void Show(VSGenericSource source) {
		BroadcastMessage("MC_Show", source, SendMessageOptions.DontRequireReceiver);
	}
}
