/*
 * Main menu button handlers. Start and Replay load LevelMenu and Battle synchronously. Lab and
 * Shop load asynchronously while enabling the loading images, which needs an active "Loading"
 * object with an Image on it and on its "LoadingImage" child.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
	
	private AsyncOperation @async = null;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	public void OnStart()
	{
		SceneManager.LoadScene("LevelMenu");
	}
	public void OnLab()
	{
		StartCoroutine(loadScene("Lab"));
		GameObject.Find("Loading").GetComponent<UnityEngine.UI.Image>().enabled = true;
		GameObject.Find("Loading/LoadingImage").GetComponent<UnityEngine.UI.Image>().enabled = true;
	}
	
	IEnumerator loadScene(string levelName)
	{
		@async = SceneManager.LoadSceneAsync(levelName);
		yield return async;
	}
	public void OnShop()
	{
		StartCoroutine(loadScene("Shop"));
		GameObject.Find("Loading").GetComponent<UnityEngine.UI.Image>().enabled = true;
		GameObject.Find("Loading/LoadingImage").GetComponent<UnityEngine.UI.Image>().enabled = true;
	}
	public void OnReplay()
	{
		SceneManager.LoadScene("Battle");
	}
}
