/*
 * Plays a click sound, then closes the top modal dialog and passes this button's MB result to its
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class MBButton : MonoBehaviour {
	public MB mb;

	void Awake() {
		GetComponent<Button>().onClick.AddListener(OnClicked);
	}

	private void OnClicked() {
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1.0f);

		if (ModalDialogCtrl.instance != null) {
			ModalDialogCtrl.instance.Exit(mb);
		}
	}
}
