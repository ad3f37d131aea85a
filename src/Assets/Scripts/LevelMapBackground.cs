/*
 * Scatters decorative star sprites at random over the level map once at start, all parented to
 * this object at z 5. The area is walked as a grid of 500 unit cells and each cell gets
 * randomStarCount stars. Each star is either a tinted StarA or a rotated StarB, and some also get
 * a StarMotion animation.
 */
using UnityEngine;
public class LevelMapBackground : MonoBehaviour { 


	public int randomStarCount = 1;
	const float backgroundZ = 10.0f;
	const float starZ = 5.0f;
	// Use this for initialization
	void Start () {
		
		Sprite[] starSpriteB = new Sprite[3];
		Color[] randomColor = new Color[6];
		
		GameObject starPrefab = Resources.Load<GameObject>("Other/Star/StarA");
		GameObject star2Prefab = Resources.Load<GameObject>("Other/Star/StarB");
		starSpriteB[0] = Resources.Load<Sprite>("Other/Star/StarSpriteB1");
		starSpriteB[1] = Resources.Load<Sprite>("Other/Star/StarSpriteB2");
		starSpriteB[2] = Resources.Load<Sprite>("Other/Star/StarSpriteB3");

		
		randomColor[0] = Color.red;
		randomColor[1] = new Color(0.4f, 0.7254902f, (254.0f/255.0f));
		randomColor[2] = new Color(0.2352941f, 0f, (192.0f/255.0f));
		randomColor[3] = Color.green;
		randomColor[4] = Color.yellow;
		randomColor[5] =Color.white;
		
		
		//random bg star
		float backgroundWidth = 26500;
		float backgroundHeigth = 21500;
		
		// x runs -1500 to 26500 (57 values) and y -1500 to 21500 (47 values), so the default count
		// of 1 makes 2679 stars; the 0.001 margin keeps the last value inside the loop.
		for (float x = -1500.0f; x < backgroundWidth + 0.001f; x += 500.0f)
		{
			for (float y = -1500.0f; y < backgroundHeigth + 0.001f; y += 500.0f)
			{
				int count = randomStarCount;
				while (count > 0)
				{
					count--;
					// Each star lands from 1000 below to 1500 above its cell corner on each axis,
					// so neighbouring cells overlap.
					float x1 = Random.Range(x - 1000.0f, x + 1500.0f);
					float y1 = Random.Range(y - 1000.0f, y + 1500.0f);
					// Integer Random.Range excludes its upper bound, so only 8 or 9 out of 0 to 9
					// pass, giving StarA 20 percent of the time and StarB otherwise.
					if (Random.Range(0, 10) > 7)
					{
						GameObject go = GameObject.Instantiate(starPrefab);
						go.transform.SetParent(this.transform);
						// One of the six colors is picked, with Random.Range(0, 6) giving an index
						// from 0 to 5.
						go.GetComponent<SpriteRenderer>().color = randomColor[Random.Range(0, 6)];
						go.transform.localScale *= Random.Range(1.0f, 2.0f);
						go.transform.position = new Vector3(x1, y1, starZ);
						
						// Only a 9 passes, so about one star in ten of either kind is animated.
						if (Random.Range(0, 10) > 8)
						{
							go.AddComponent<StarMotion>();
							go.GetComponent<StarMotion>().type = StarMotion.MotionType.AlphaBreath;
							go.GetComponent<StarMotion>().duration = Random.Range(0.75f, 1.75f);
						}
					}
					else
					{
						GameObject go = GameObject.Instantiate(star2Prefab);
						go.transform.SetParent(this.transform);
						go.GetComponent<SpriteRenderer>().sprite = starSpriteB[Random.Range(0, 3)];
						go.transform.localScale *= Random.Range(0.8f, 1.2f);
						go.transform.position = new Vector3(x1, y1, starZ);
						go.transform.eulerAngles = new Vector3(0, 0, Random.Range(0.0f, 360.0f));
						
						if (Random.Range(0, 10) > 8)
						{
							go.AddComponent<StarMotion>();
							go.GetComponent<StarMotion>().duration = Random.Range(2.0f, 4.0f);
							// Random.Range(0, 2) yields 0 or 1, so the motion type is cast from 3
							// or 4 with equal chance.
							go.GetComponent<StarMotion>().type = (StarMotion.MotionType)(Random.Range(0, 2) == 1 ? 3 : 4);
						}
					}
				}
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
