/*
 * Shows or hides a shop hint badge according to VSWorldData.shop.IsViedoOK, but only once per
 * enable: OnEnable sets renew, and the next Update applies the state and clears it. When shown,
 * the first child spins endlessly and the light and text turn yellow. When hidden, the colors
 * captured in Awake are restored.
 */
using UnityEngine;

using UnityEngine.UI;
using Pathfinding;

using UnityEngine.SceneManagement;
using System;
using DG.Tweening;

public class VSShopTodoTips : MonoBehaviour
{
	bool renew;
	public Button button;
	public Image light;
	public Text text;
	Color _colorOldLight;
	Color _colorOldText;
	void Awake()
	{
		// Captured once in Awake so the hidden state can restore the colors set in the editor
		// after they have been turned yellow.
		_colorOldText = text.color;
		_colorOldLight = light.color;
	}

	void OnEnable()
	{
		
		renew = true;
	}

	void Update()
	{
		if (renew)
		{

			if (VSWorldData.shop.IsViedoOK())
			{
				GetComponent<Image>().enabled = true;
				transform.GetChild(0).gameObject.SetActive(true);


				// A spin tween is added only when none is running on the child, so repeated
				// enables do not stack rotations.
				if (iTween.Count(transform.GetChild(0).gameObject) == 0)
				{
					iTween.RotateAdd(transform.GetChild(0).gameObject, iTween.Hash("z", 360, "time", 4f, "looptype", iTween.LoopType.loop, "space", UnityEngine.Space.Self, "easetype", iTween.EaseType.linear));
				}

				

				light.color = Color.yellow;
				text.color = Color.yellow * 0.9f;
			}
			else
			{
				GetComponent<Image>().enabled = false;
				transform.GetChild(0).gameObject.SetActive(false);
				light.color = _colorOldLight;
				text.color = _colorOldText;

			}

			renew = false;
		}
	}


}
