/*
 * Shows a blueprint count on a Text when MC_Show arrives. Base sources get empty text and a hidden
 * first child. Any other type shows GetBlueprintCount with that child visible.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VSGenericInfo_Blueprint : MonoBehaviour {
	Text textName;
	
	void Awake() {
		textName = GetComponent<Text>();
	}
	
	public void MC_Show(VSGenericSource source) {
		if (source.type == GenericType.Base) {
			textName.transform.GetChild(0).gameObject.SetActive(false);
			textName.text = string.Empty;
		} else {
			textName.transform.GetChild(0).gameObject.SetActive(true);
			int count = source.GetBlueprintCount();
			textName.text = count.ToString();
		}
	}
}
