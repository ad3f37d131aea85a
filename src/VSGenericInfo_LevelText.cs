/*
 * Writes "Lv." followed by the source level into the Text, or clears it when the source has
 * noLevel set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VSGenericInfo_LevelText : MonoBehaviour {
	Text textName;
	
	void Awake() {
		textName = GetComponent<Text>();
	}
	
	public void MC_Show(VSGenericSource source) {
		if (source.noLevel) {
			textName.text = string.Empty;
			return;
		}

		textName.text = "Lv." + source.level;
	}
}
