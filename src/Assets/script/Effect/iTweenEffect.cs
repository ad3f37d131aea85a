/*
 * Restarts child effects by broadcasting MC_Play with a shared counter, then calls Free once the
 * counter is zero or below.
 */
using UnityEngine;

class iTweenEffect : Effect
{
    /// <summary>
    /// Being a class, one instance is shared by every MC_Play receiver.
    /// </summary>
    public class Counter
    {
        public int count;
    };
    protected Counter counter = new Counter();
    bool isStart = false;

    public override void OnEffectStart(Color color)
    {
        iTween.Stop(this.gameObject);
        counter.count = 0;
        BroadcastMessage("MC_Play", counter, SendMessageOptions.DontRequireReceiver);
        isStart = true;
    }

    void Update()
    {
        if (isStart == true && counter.count <= 0)
        {
            Free();
            isStart = false;
        }
    }
}
