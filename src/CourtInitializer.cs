/*
 * Picks one of four court material pairs, moving one step further each launch through an index
 * kept in PlayerPrefs. In 2D mode both court materials get the sprite shader. In 3D mode one of
 * two ambient prefabs is created.
 */
using UnityEngine;

public class CourtInitializer : MonoBehaviour {
	public GameObject outerCourt;
	public GameObject innerCourt;
	public Material c1Inner;
	public Material c1Outer;
	public Material c2Inner;
	public Material c2Outer;
	public Material c3Inner;
	public Material c3Outer;
	public Material c4Inner;
	public Material c4Outer;
	public Transform ambient1;
	public Transform ambient2;

	public GameMode mode;

	public enum GameMode{
		GAME_2D = 0,
		GAME_3D = 1
	}

	void Start () {
		// With no saved key the default -1 gives 0. A saved 3 wraps to 0, and a saved 1 gives 2.
		int courtIndex = (PlayerPrefs.GetInt ("court_index", -1) + 1) % 4;
		switch (courtIndex) {
		case 0:
			outerCourt.renderer.material = c1Outer;
			innerCourt.renderer.material = c1Inner;
			break;
		case 1:
			outerCourt.renderer.material = c2Outer;
			innerCourt.renderer.material = c2Inner;
			break;
		case 2:
			outerCourt.renderer.material = c3Outer;
			innerCourt.renderer.material = c3Inner;
			break;
		case 3:
			outerCourt.renderer.material = c4Outer;
			innerCourt.renderer.material = c4Inner;
			break;
		}
		if(mode == GameMode.GAME_2D){
			outerCourt.renderer.material.shader = Shader.Find("Sprites/Default");
			innerCourt.renderer.material.shader = Shader.Find("Sprites/Default");
		}
		if (mode == GameMode.GAME_3D) {
			initAmbient();
		}
		// The new index is saved, so the next launch shows the next court.
		PlayerPrefs.SetInt ("court_index", courtIndex);
		PlayerPrefs.Save ();
	}

	void init2DGameCourt(){
	}

	void initAmbient(){
		// Range(0, 100) gives 0–99, half even and half odd, so each ambient has an equal chance.
		int num = Random.Range (0, 100) % 2;
		if (num == 0) {
			Instantiate (ambient1);
		} else {
			Instantiate (ambient2);
		}
	}
}
