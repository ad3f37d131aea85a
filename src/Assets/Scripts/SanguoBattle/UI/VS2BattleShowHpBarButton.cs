/*
 * Toggles the VSConfig.battleShowHpBar option and shows its state by setting this button's
 * children named exactly "Image" or "Text" to full alpha when on and 0.3 when off; Start applies
 * the stored value once, and each click flips it and reapplies the same alpha pass.
 */
using UnityEngine;
using UnityEngine.UI;

class VS2BattleShowHpBarButton : MonoBehaviour
{
	public Text textDesc;

	void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);

		float optionAlpha = VSConfig.battleShowHpBar ? 1f : 0.3f;
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).name == "Image")
			{
				transform.GetChild(i).GetComponent<Image>().color = VSUtils.Alpha(transform.GetChild(i).GetComponent<Image>().color, optionAlpha);
			}
			else if (transform.GetChild(i).name == "Text")
			{
				transform.GetChild(i).GetComponent<Text>().color = VSUtils.Alpha(transform.GetChild(i).GetComponent<Text>().color, optionAlpha);
			}
		}
	}

	void OnClick()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);

		// The flag lives on VSConfig rather than on this button, so any other code that reads it
		// sees the change at once.
		VSConfig.battleShowHpBar = !VSConfig.battleShowHpBar;

		float optionAlpha = VSConfig.battleShowHpBar ? 1f : 0.3f;
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).name == "Image")
			{
				transform.GetChild(i).GetComponent<Image>().color = VSUtils.Alpha(transform.GetChild(i).GetComponent<Image>().color, optionAlpha);
			}
			else if (transform.GetChild(i).name == "Text")
			{
				transform.GetChild(i).GetComponent<Text>().color = VSUtils.Alpha(transform.GetChild(i).GetComponent<Text>().color, optionAlpha);
			}
		}
	}
}
