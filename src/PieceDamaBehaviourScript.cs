/*
 * Animates a piece flipping over in a jump: setting cparti starts it after a delay read from the
 * GameReversi component on the Chess object, and Update drives the arc frame by frame.
 * GameReversi.compteurp counts pieces in flight, and the game stays paused until the last one
 * lands.
 */
using UnityEngine;
using System.Collections;

public class PieceDamaBehaviourScript : MonoBehaviour {

	public float jumpFactor;
	public float timeFactor;
	bool onMove = false;
	public bool cparti;
	Vector3 startposition;

	private float t = 0;
	private float t0 = 0;
	private float rd = 0;
	private float r = 0;
	public int nbfoisret;

	private GameReversi gameReversi;

	void Start(){
		this.gameReversi = GameObject.Find ("Chess").GetComponent<GameReversi> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (cparti) {
			gameReversi.unpaused = false;
			print ("c parti man");
			print (" nbfoisret = " + this.nbfoisret);
			this.nbfoisret++;
			// Each started jump adds one to compteurp; while timetostart is set, each later piece
			// waits 0.15 s longer, staggering the flips.
			gameReversi.compteurp ++;
			StartCoroutine(WaitForJump(gameReversi.timetobegin));
			if (gameReversi.timetostart){
				gameReversi.timetobegin = gameReversi.timetobegin + 0.15f;
			}
			
			cparti = false;
		}
		if (onMove){
			gameReversi.unpaused = false;
			DoMove();
			// While t equals t0 the computed height is zero, so landing is not checked until time
			// has moved on.
			if (t != t0){
				if(this.transform.position.y <= startposition.y){
					this.transform.position = startposition;
					onMove = false;
					gameReversi.compteurp -- ;
					if (gameReversi.compteurp == 0) {
						gameReversi.unpaused = true;
					}
				}
			}
		}
		
	}
	
	public void DoMove(){
		Vector3 pos = this.transform.position;
		t = Time.time;
		// Height is (2·T·dt − dt²)·jumpFactor, with dt the time since the jump and T timeFactor:
		// zero at dt 0 and 2T, peaking at T²·jumpFactor when dt is T; it is an absolute y, not an
		// offset from startposition.
		pos.y = (-(t-t0-timeFactor)*(t-t0-timeFactor)+timeFactor*timeFactor)*jumpFactor;
		this.transform.position = pos;		
		
		rd = r;
		// Rotates about z by the change since the last frame, so the total turn is 180 degrees,
		// reached at dt 2T.
		r = (t-t0)*180/(timeFactor*2);
		if (r > 180){
			r = 180;
		}
		rd = r-rd;
		transform.Rotate(0,0,rd);
	}
	
	public void Jump() {
		startposition = this.transform.position;
		t0 = Time.time;
		r = 0;
		onMove = true;
	}

	IEnumerator WaitForJump(float waitTime) {
		// suspend execution for waitTime seconds
		yield return new WaitForSeconds(waitTime);
		// code to execute after the delay
		Jump();
	}

	IEnumerator WaitForTime(float waitTime) {
		// suspend execution for waitTime seconds
		yield return new WaitForSeconds(waitTime);
		// code to execute after the delay
		this.gameReversi.unpaused = true;
		this.gameReversi.firstjump = true;
	}
}
