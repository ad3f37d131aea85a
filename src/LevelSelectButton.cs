/*
 * A level button shows its number, or a lock with no text and no interaction if "Level"+levelId is
 * not unlocked. On click it starts an async load of that level, hides the main menu and shows the
 * loading images.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelectButton : MonoBehaviour
{

	public int levelId;

	private AsyncOperation @async = null;

	void Start()
	{
		Text txt = transform.Find("Text").GetComponent<Text>();
		GameObject lockObject = transform.Find("Lock").gameObject;
		if(Level.IsLevelUnlocked("Level"+levelId.ToString()))
		{
			txt.text = levelId.ToString();
			lockObject.SetActive(false);
		}
		else
		{
			lockObject.SetActive(true);
			txt.text = string.Empty;
			GetComponent<Button>().interactable = false;
		}
	}
	
	void Update()
	{
	
	}

	public void OnClick()
	{
		string levelName = "Level"+levelId.ToString();
		StartCoroutine(loadScene(levelName));
		// GameObject.Find only finds active objects, so "MainMenuPanel" and "Loading" must be
		// active. Only the Loading Image components are toggled.
		GameObject.Find("MainMenuPanel").SetActive (false);
		GameObject.Find("Loading").GetComponent<UnityEngine.UI.Image>().enabled = true;
		GameObject.Find("Loading/LoadingImage").GetComponent<UnityEngine.UI.Image>().enabled = true;
	}

	IEnumerator loadScene(string levelName)
	{
		@async = SceneManager.LoadSceneAsync(levelName);
		yield return async;
	}
}
