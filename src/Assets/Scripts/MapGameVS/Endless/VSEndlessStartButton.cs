/*
 * Drives the endless-mode start button. When battleCounter is used up, a click resets the endless
 * data and loads "VSEndless"; otherwise it sets endless mode and loads "VSFleet". The button is
 * disabled whenever fuel is below the battle cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSEndlessStartButton : MonoBehaviour 
{
	public GameObject goNoFuel;
	public Text textStart;
	public Button button;

	Color _color;

	bool inReset;

	void Awake()
	{
		_color = textStart.color;
		button.onClick.AddListener(OnClickStart);
	}

	// Use this for initialization
	void Start () 
	{
		if (VSWorldData.endless.battleCounter<=0)
		{
			inReset = true;
			textStart.text = AlralioLocalization.GetUI("ButtonAgain");
		}
		else
		{
			inReset = false;
			textStart.text = AlralioLocalization.GetUI("ButtonStart");
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// This is checked every frame, so the button follows fuel changes while the screen is
		// open.
		if (VSWorldData.playerInfo.fuel < VSConst.battleFuelCost)
		{
			button.interactable = false;
			goNoFuel.SetActive(true);
			textStart.color = Color.gray;
		}
		else
		{
			button.interactable = true;
			goNoFuel.SetActive(false);
			textStart.color = _color;
		}
	}

	void OnDestroy()
	{
	}

	public void OnClickStart()
	{
		if (inReset)
		{
			// Reset comes before Save, so the reset state is what gets stored.
			VSWorldData.endless.Reset();
			VSWorldData.endless.Save();
			VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick,1);
			VSLoadingPanel.Load("VSEndless");
		}
		else
		{
			VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick,1);
			VSConfig.isEndlessMode = true;
			VSConfig.missionSelect = 0;
			VSLoadingPanel.Load("VSFleet");
		}
	}
}
