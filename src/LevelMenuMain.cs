/*
 * Marks the game state as LevelMenu on Awake and loads the Lab or Shop scene directly from its
 * button handlers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class LevelMenuMain : MonoBehaviour
{
	void Awake()
	{
		Common.Init();

		Common.gameState = GameState.LevelMenu;
	}

	public void OnLab()
	{
		SceneManager.LoadScene("Lab");
	}
	public void OnShop()
	{
		SceneManager.LoadScene("Shop");
	}
	// Update is called once per frame
	void Update ()
	{
		
	}
}
