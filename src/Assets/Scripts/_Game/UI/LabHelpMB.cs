/*
 * On Awake, fills the lab help screen's Text labels with Lang.Get strings, keyed by fixed names or
 * by each slot label's current text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabHelpMB : MonoBehaviour {
	
    // Use this for initialization
    void Awake () {
        var namesParent = GameObject.Find("SlotExplain");
        for (int i = 0; i < namesParent.transform.childCount; i++)
        {
            var textComponent = namesParent.transform.GetChild(i).Find("Text").GetComponent<Text>();
            // The label's own design-time text is the lookup key, so running this twice would look
            // up the already replaced string.
            textComponent.text = Lang.Get("SlotEnable", textComponent.text);
        }
        GameObject.Find("TextSlot").GetComponent<Text>().text = Lang.Get("LabText", "HelpSlot");
        GameObject.Find("TextHelp").GetComponent<Text>().text = Lang.Get("LabText" , "HelpText");
	}
}
