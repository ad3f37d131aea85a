/*
 * Debug button that toggles Time.timeScale between 1 and 2 and shows the multiplier on its label.
 */
using UnityEngine;
using UnityEngine.UI;

class VS2BattleTestSpeed : MonoBehaviour
{
	public Text text;
	private int speedUp;

	void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	void OnClick()
	{
		speedUp = (speedUp + 1) % 2;
		Time.timeScale = 1 + speedUp;
		text.text = "测试\nx " + Time.timeScale.ToString("f0");
	}
}
