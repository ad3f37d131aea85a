/*
 * Finds "UI/Loading" on Awake, hides it, and shows it again when ShowLoading is called.
 */
using UnityEngine;

public class LevelMapUI : MonoBehaviour {

	GameObject m_LoadingGO;

	void Awake()
	{
		m_LoadingGO = GameObject.Find("UI/Loading");
		m_LoadingGO.SetActive(false);
	}

	public void ShowLoading()
	{
		m_LoadingGO.SetActive(true);
	}
}
