/*
 * Shows the player's remaining build points in a Text component. While points remain, the number
 * turns red and pulses. At zero it returns to cyan at normal scale.
 */
using UnityEngine;
using UnityEngine.UI;

class VSBattleLeftPointText : MonoBehaviour {
    bool start;
    void Update() {
        if (VSBattleMain.instance.player0Building != null)
        {
            GetComponent<Text>().text = VSBattleMain.instance.player0Building.leftPoint.ToString();
            if (VSBattleMain.instance.player0Building.leftPoint > 0) {
                // The start flag ensures the looping tween is started once, not added again every
                // frame.
                if (!start) {
                    iTween.ScaleBy(gameObject, iTween.Hash("x", 1.25f,
                        "y", 1.25f,
                        "time", 0.5f,
                        "easetype", iTween.EaseType.easeOutElastic,
                        "looptype", iTween.LoopType.pingPong,
                        "onupdate", "_OnUpdate",
                "oncomplete", "_OnComplete"));
                    start = true;
                    GetComponent<Text>().color = Color.red;
                }
            }
            else {
                start = false;
                // Stopping the tween leaves the scale mid-pulse, so it is reset to one explicitly.
                iTween.Stop(gameObject);
                GetComponent<Text>().color = Color.cyan;
                transform.localScale = Vector3.one;
            }
        }
    }
}
