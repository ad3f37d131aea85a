/*
 * Runs one launch loop per asteroid group, each starting after a random 0 to 3 s delay. Each loop
 * launches one idle asteroid, waits 5 to 12 s, then waits until that asteroid passes x 400 before
 * launching again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VSEndlessAsteroidManager : MonoBehaviour
{
    public VSEndlessAsteroid[] group1;
    public VSEndlessAsteroid[] group2;

	void Awake () 
	{
        StartCoroutine(_Create1(Random.Range(0f, 3f)));
        StartCoroutine(_Create2(Random.Range(0f, 3f)));
	}

    IEnumerator _Create2(float delay)
    {
        yield return new WaitForSeconds(delay);
        while (true)
        {
            VSEndlessAsteroid _last = null;
            int idx = UnityEngine.Random.Range(0, group2.Length);
            // The search starts at a random index and wraps with modulo, so every member is
            // checked once; if all are in flight, nothing launches and only the timed wait
            // applies.
            for (int i = 0; i < group2.Length; i++)
            {
                int n = (idx + i) % group2.Length;
                if (!group2[n].inFly)
                {
                    _last = group2[n];
                    group2[n].Fly();
                    break;
                }
            }

            yield return new WaitForSeconds(Random.Range(5f, 12f));
            if (_last != null)
            {
                yield return new WaitUntil(() =>
                {
                    return _last.transform.position.x > 400;
                });
            }
        }
    }
    /// <summary>
    /// Same loop as _Create2, over group1.
    /// </summary>
    IEnumerator _Create1(float delay)
    {
        yield return new WaitForSeconds(delay);
        while (true)
        {
            VSEndlessAsteroid _last = null;
            int idx = UnityEngine.Random.Range(0, group1.Length);
            for (int i = 0; i < group1.Length; i++)
            {
                int n = (idx + i) % group1.Length;
                if (!group1[n].inFly)
                {
                    _last = group1[n];
                    group1[n].Fly();
                    break;
                }
            }

            yield return new WaitForSeconds(Random.Range(5f, 12f));
            if (_last != null)
            {
                yield return new WaitUntil(() =>
                {
                    return _last.transform.position.x > 400;
                });
            }
        }
    }
}
