/*
 * In Sector or WorldMap, scatters star sprites over a square grid as children of this object and
 * moves the object each frame for a parallax effect. The layer field picks both the scale range of
 * round stars and the parallax factor, and BL0 never moves. In Lab and UnitEditor no stars are
 * made; the object instead follows the camera and stretches to the view width.
 */
using UnityEngine;

public class Background : MonoBehaviour {
	public BackgroundLayer layer = BackgroundLayer.BL1;

	public int RandomStarCount = 1;

	void Start () {

		if (Common.gameState != GameState.Sector && Common.gameState != GameState.WorldMap)
			return;

		Sprite[] sprites = new Sprite[3];
		Color[] colors = new Color[6];

		GameObject starA = Resources.Load<GameObject>("Other/Star/StarA");
		GameObject starB = Resources.Load<GameObject>("Other/Star/StarB");

		sprites[0] = Resources.Load<Sprite>("Other/Star/StarSpriteB1");
		sprites[1] = Resources.Load<Sprite>("Other/Star/StarSpriteB2");
		sprites[2] = Resources.Load<Sprite>("Other/Star/StarSpriteB3");

		colors[0] = Color.red;
		colors[1] =  new Color(102f / 255f, 185f / 255f, 253f / 255f);
		colors[2] = new Color(60f / 255f, 0, 192f / 255f);
		colors[3] = Color.green;
		colors[4] = Color.yellow;
		colors[5] = Color.white;

		float size = 4000;

		// Cell corners run from -4000 to 3800 in steps of 300, 27 per axis. Each of the 729 cells
		// gets RandomStarCount stars, placed from 600 before to 900 after the corner.
		for (float xx = -size; xx < size + 1; xx += 300) {
			for (float yy = -size; yy < size + 1; yy += 300) {
				int count = RandomStarCount;
				while (count > 0) {
					
					count--;
					
					float posx = Random.Range(xx - 600, xx + 900);
					float posy = Random.Range(yy - 600, yy + 900);
					
					// Integer Random.Range excludes its maximum, so values 8 or 9 out of 0-9 pick
					// StarA about 20% of the time, and the > 8 tests below add motion to about 10%
					// of stars.
					if (Random.Range(0, 10) > 7) {
						
						GameObject star = Instantiate(starA) as GameObject;
						
						star.transform.SetParent(transform);

						star.GetComponent<SpriteRenderer>().color = colors[Random.Range(0,6)];

						if (layer == BackgroundLayer.BL0)
							star.transform.localScale *= Random.Range(0.3f, 0.8f);
						else if (layer == BackgroundLayer.BL1)
							star.transform.localScale *= Random.Range(1.0f, 1.5f);
						else if (layer == BackgroundLayer.BL2)
							star.transform.localScale *= Random.Range(1.5f, 2f);
						else if (layer == BackgroundLayer.BL3)
							star.transform.localScale *= Random.Range(2f, 3f);
						
						star.transform.localPosition = new Vector3 (posx, posy, 1f);
						
						if (Random.Range(0, 10) > 8) {
							star.AddComponent<StarMotion>();
							star.GetComponent<StarMotion>().type = StarMotion.MotionType.AlphaBreath;
							star.GetComponent<StarMotion>().duration = Random.Range(0.75f, 1.75f);
						}
					} else {
						
						GameObject star = Instantiate(starB) as GameObject;
						
						star.transform.SetParent(transform);
						
						star.GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, 3)];
						
						star.transform.localScale *= Random.Range(0.8f, 1.2f);
						
						star.transform.localPosition = new Vector3 (posx, posy, 1f);
						
						star.transform.eulerAngles = new Vector3 (0f, 0f, Random.Range(0f, 360f));
						
						if (Random.Range(0, 10) > 8) {
							
							star.AddComponent<StarMotion>();
							star.GetComponent<StarMotion>().duration = Random.Range(2f, 4f);
							star.GetComponent<StarMotion>().type = Random.Range(0, 2) == 1 ? StarMotion.MotionType.Rotaton : StarMotion.MotionType.RotatonRev;
						}
					}
				}
			}
		}
	}

	void Update () {

		if (layer == BackgroundLayer.BL0)
			return;

		if (Common.gameState == GameState.Sector || Common.gameState == GameState.WorldMap) {
			float[] parallax = new float[]{0f, 0.55f, 0.75f, 0.95f};

			float[] offsetZ = new float[]{0f, 30f, 40f, 50f};

			// 这个背景图时4000/4000的
			float base_size = 4000f;

			float scaleX = Camera.main.transform.position.x / base_size;
			float scaleY = Camera.main.transform.position.y / base_size;

			Vector3 pos = this.transform.position;
			
			// (int)layer indexes the four-entry arrays, and only the parallax factor moves the
			// object; with the camera at (1000, 500), a layer with value 2 sits at (750, 375) with
			// z 40.
			pos = Camera.main.transform.position * parallax[(int)layer];
			pos.z = offsetZ[(int)layer];
			
			this.transform.position = pos;

		} else if (Common.gameState == GameState.Lab || Common.gameState == GameState.UnitEditor) {
			
			Vector3 pos = transform.position;
			pos = Camera.main.transform.position;
			pos.z = 50;
			transform.position = pos;

			Vector3 oldScale = transform.localScale;
			Vector3 scale = oldScale;
			// Width equals the orthographic view width and height keeps the old aspect: size 5 and
			// aspect 1.6 give a width of 16, and an old scale of (2, 1) gives a height of 8.
			scale.x = Camera.main.orthographicSize * 2 * Camera.main.aspect;
			scale.y = scale.x * oldScale.y / oldScale.x;
			this.transform.localScale = scale;
		}
	}
}
