/*
 * Each physics step sends at most two touches to the player controllers by position: a touch whose
 * world y is above 0 goes to p2, and every other touch goes to p1.
 */
using UnityEngine;

public class MultitouchDispatcher : MonoBehaviour {

	public Player1Controller2D p1;
	public Player1Controller2D p2;

	
	void FixedUpdate () {
		dispatchTouches();
	}

	private void dispatchTouches()
	{
		int touchCount = Mathf.Clamp(Input.touchCount,0,2);
		for(var i=0;i<touchCount ;i++) {
			Touch _t = Input.GetTouch(i);
			Vector3 _tPos = Camera.main.ScreenToWorldPoint(new Vector3(_t.position.x, _t.position.y));
			if(_tPos.y > 0) {
				p2.touch = _t;
			} else {
				p1.touch = _t;
			}

		}
	}


}
