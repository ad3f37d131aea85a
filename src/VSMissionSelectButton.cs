/*
 * Sets up one mission button from saved progress. Init reads the mission's star string and locks
 * the button when the string is empty; otherwise it counts non-'0' characters among the first
 * three as earned stars and fills the star images to match. OnClick records the mission and loads
 * the fleet scene.
 */
using UnityEngine;

using UnityEngine.UI;
using Pathfinding;

using UnityEngine.SceneManagement;
using DG.Tweening;



public class VSMissionSelectButton : MonoBehaviour {
	
	public Sprite spriteStarOn;
	public Sprite spriteStarOff;

	public UnityEngine.UI.Image[] imageStars;

	public Text text;


	private int _missionId;
	private bool _locked;
	private AsyncOperation async;
	public void Init(int missionId)
	{

		_missionId = missionId;

		string s = VSWorldData.missionPass.GetStar(_missionId);
		int star = 0;
		
		if (s == string.Empty)
		{
			_locked = true;
			GetComponent<Button>().interactable = false;
		}
		else
		{
			_locked = false;
			// Reads exactly three characters, so a non-empty star string must be at least that
			// long; for example, "101" gives two stars.
			for (int i = 0; i < 3; i++)
			{
				if (s[i] != '0')
				{
					star++;
				}
			}
		}

		int k;
		for (k = 0; k < star; k++)
		{
			imageStars[k].sprite = spriteStarOn;
		}
		for (; k < 3; k++)
		{
			imageStars[k].sprite = spriteStarOff;
		}

		
		text.text = _missionId.ToString();

	}
	
	
	void Start () {
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	void Update ()
	{

	}

	public void OnClick()
	{
		if (_locked)
		{
			return;
		}
		VSConfig.missionSelect = _missionId;
		UnityEngine.SceneManagement.SceneManager.LoadScene("VSFleet");
	
		// LoadScene takes effect on the next frame, so the main menu instance is still alive to
		// show its loading overlay.
		VSMainMenu.instance.loadingShow.SetActive(true);
	}

}
