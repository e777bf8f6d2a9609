/*
 * Drives a chess camera across a set of configured views, each with a stored pose, projection,
 * zoom range and pan limits. Awake and Start cache the aspect reference, the board object, the
 * child camera and the board's scale, so they must run before SetCamera or SetActiveCameraId is
 * called. Views are addressed by a 1-based id matching CameraNames, and the enabled flag that
 * SetCamera leaves set marks the active one; InitCamera applies a view's settings while SetCamera
 * only flips flags and board scale. SwitchPlayerView can animate to the paired view over
 * LateUpdate frames; otherwise LateUpdate handles pinch zoom, drag panning, double-tap reset and
 * click raycasts.
 */
using UnityEngine;

public class CameraBehaviourScript : MonoBehaviour {
		
	public enum CameraNames {
		No_Name = 0,
		White_Camera = 1,
		Black_Camera = 2,
		White_Camera_Ortho = 3,
		Black_Camera_Ortho = 4,
		White_Top_Camera_Perspec = 5,
		Black_Top_Camera_Perspec = 6,
		White_Top_Camera_Ortho = 7,
		Black_Top_Camera_Ortho = 8,
	}
	
	/// <summary>
	/// Per-view settings: zoomMinMax holds the lower and upper bound of orthographic size or field
	/// of view, and pan holds clamp bounds for x (element 0) and z (element 1) whose min/max order
	/// depends on the view's side, as read in LateUpdate.
	/// </summary>
	[System.Serializable]
	public class ViewProperty {
		public bool enabled;
		
		public Vector3 position;
		public Vector3 rotation;
		
		public bool orthographic;
		public Vector2 zoomMinMax;
		public float near;
		public float far;
		public Vector2[] pan = new Vector2[2];
	}
	
	/// <summary>
	/// Reference width and height chosen by DetermineAspect; LateUpdate reads only x, to turn
	/// reference pixel margins into screen pixels.
	/// </summary>
	private Vector2 aspect = Vector2.zero;
	
	private float zoomSpeed;
	/// <summary>
	/// The view's zoom range is divided by this to get the change per pixel of pinch.
	/// </summary>
	public float zoomSpeedDivider = 70.0f;
	
	/// <summary>
	/// Indexed by id minus one; SetCamera touches entries 0 to 7, so at least eight entries are
	/// needed.
	/// </summary>
	public ViewProperty[] views;
	
	private new Camera camera;
	
	Vector3 scale;
	Vector3 scaleOrtho;
	private GameObject chess;
	
	/// <summary>
	/// Picks the reference size whose width/height ratio is closest to the screen's; all widths are
	/// equal, so the choice rests on height. For a 1024x768 screen (1.333), 1063/797.25 ≈ 1.333
	/// wins over 1.25 and 1.5. A tie keeps the earlier entry because the comparison is strict.
	/// </summary>
	Vector2 DetermineAspect() {
		float[] iWidth = new float[]  {1063.0f, 1063.0f, 1063.0f, 1063.0f, 1063.0f };
		float[] iHeight = new float[] {850.4f,  797.25f,708.6667f,  664.375f,597.9375f };
		float[] aspect = new float[5];
		float actualAspect = (float)Screen.width/Screen.height;
		int aImin = 0;
		aspect[0] = iWidth[0] / iHeight[0];
		for(int i=1;i<5;i++) {
			aspect[i] = iWidth[i] / iHeight[i];
			float diff = aspect[aImin] - actualAspect;
			float diff1 = aspect[i] - actualAspect;
			if(diff < 0)
				diff = -diff;
			if(diff1 < 0)
				diff1 = -diff1;
			if(diff1 < diff)
				aImin = i;
		}
		return new Vector2(iWidth[aImin], iHeight[aImin]);
	}
	
	void Awake() {
		aspect = DetermineAspect();
		// The board is found by name and the camera is taken from this object or its children.
		chess = GameObject.Find("Chess");
		camera = GetComponentInChildren<Camera>();
	}
	
	void Start() {
		scale = chess.transform.localScale;
		// Board scale used while one of the orthographic player views (ids 3 and 4) is active.
		scaleOrtho = new Vector3(0.88f, 1f, 1f);
	}
	
	/// <summary>
	/// Enables only the view at index name minus one and clears all others. The board is rescaled
	/// only when crossing between ids 3/4 and the rest: entering 3 or 4 from another view applies
	/// scaleOrtho, and leaving them restores the scale saved in Start. No_Name matches no case and
	/// changes nothing. The camera pose is not set here; callers run InitCamera.
	/// </summary>
	public void SetCamera(CameraNames name) {		
		switch(name) {
			case CameraNames.White_Camera:
			if(views[2].enabled||views[3].enabled)	
				chess.transform.localScale = scale;	
				views[0].enabled = true;
				views[1].enabled = false;
				views[2].enabled = false;
				views[3].enabled = false;
				views[4].enabled = false;
				views[5].enabled = false;
				views[6].enabled = false;
				views[7].enabled = false;
				break;
			case CameraNames.Black_Camera:
				if(views[2].enabled||views[3].enabled)	
				chess.transform.localScale = scale;	
				views[0].enabled = false;
				views[1].enabled = true;
				views[2].enabled = false;
				views[3].enabled = false;
				views[4].enabled = false;
				views[5].enabled = false;
				views[6].enabled = false;
				views[7].enabled = false;
				break;
			case CameraNames.White_Camera_Ortho:
				if(views[0].enabled||views[1].enabled||views[4].enabled||views[5].enabled||
				views[6].enabled||views[7].enabled)	
				chess.transform.localScale = scaleOrtho;	
				views[0].enabled = false;
				views[1].enabled = false;
				views[2].enabled = true;
				views[3].enabled = false;
				views[4].enabled = false;
				views[5].enabled = false;
				views[6].enabled = false;
				views[7].enabled = false;
				break;
			case CameraNames.Black_Camera_Ortho:
				if(views[0].enabled||views[1].enabled||views[4].enabled||views[5].enabled||
				views[6].enabled||views[7].enabled)	
				chess.transform.localScale = scaleOrtho;	
				views[0].enabled = false;
				views[1].enabled = false;
				views[2].enabled = false;
				views[3].enabled = true;
				views[4].enabled = false;
				views[5].enabled = false;
				views[6].enabled = false;
				views[7].enabled = false;
				break;
			case CameraNames.White_Top_Camera_Perspec:
				if(views[2].enabled||views[3].enabled)	
				chess.transform.localScale = scale;	
				views[0].enabled = false;
				views[1].enabled = false;
				views[2].enabled = false;
				views[3].enabled = false;
				views[4].enabled = true;
				views[5].enabled = false;
				views[6].enabled = false;
				views[7].enabled = false;
				break;
			case CameraNames.Black_Top_Camera_Perspec:
				if(views[2].enabled||views[3].enabled)	
				chess.transform.localScale = scale;		
				views[0].enabled = false;
				views[1].enabled = false;
				views[2].enabled = false;
				views[3].enabled = false;
				views[4].enabled = false;
				views[5].enabled = true;
				views[6].enabled = false;
				views[7].enabled = false;
				break;
			case CameraNames.White_Top_Camera_Ortho:
				if(views[2].enabled||views[3].enabled)	
				chess.transform.localScale = scale;	
				views[0].enabled = false;
				views[1].enabled = false;
				views[2].enabled = false;
				views[3].enabled = false;
				views[4].enabled = false;
				views[5].enabled = false;
				views[6].enabled = true;
				views[7].enabled = false;
				break;
			case CameraNames.Black_Top_Camera_Ortho:
				if(views[2].enabled||views[3].enabled)	
					chess.transform.localScale = scale;	
				views[0].enabled = false;
				views[1].enabled = false;
				views[2].enabled = false;
				views[3].enabled = false;
				views[4].enabled = false;
				views[5].enabled = false;
				views[6].enabled = false;
				views[7].enabled = true;
				break;
		}
	}
	
	public void SwitchPlayerView() {
		SwitchPlayerView(false);
	}
	
	/// <summary>
	/// State of an animated switch between views, filled by SwitchPlayerView(true) and read by
	/// LateUpdate and DoMove; fromCam and toCam are 0-based indexes.
	/// </summary>
	private int fromCam;
	private int toCam;
	private Quaternion fromRotation;
	private Quaternion toRotation;
	private Vector3 fromPosition;
	private Vector3 toPosition;
	private Vector3 savPosition;
	private Quaternion savRotation;
	private float distance;
	private Vector3 center;
	private float startTime;
	
	/// <summary>
	/// True while a switch animation runs; LateUpdate then ignores all touch and click input.
	/// </summary>
	public bool onMove = false;
	
	private float rotationDegreesAmount; 
	private float totalRotation;
	private float rotationDegreesPerSecond = 156.0f; 
	/// <summary>
	/// Pairs ids 1-2, 3-4, 5-6 and 7-8: an odd id goes up by one and an even id down, so 3 goes to
	/// 4 and 4 to 3. With move false the paired view is applied at once. With move true the camera
	/// is first reset to the current view's stored pose, dropping any pan or zoom, then both
	/// endpoints are stored relative to their midpoint and the y-angle difference is recorded for
	/// LateUpdate to animate.
	/// </summary>
	public void SwitchPlayerView(bool move) {
		int view = GetActiveCameraId();
		int nextView = view%2==0?view-1:view+1;
		
		if(move) {
			fromCam = view-1;
			toCam = nextView-1;
			
			InitCamera(view);

			fromRotation = this.camera.transform.rotation;
			toRotation = Quaternion.Euler(views[toCam].rotation);
			
			fromPosition = views[fromCam].position;
			toPosition = views[toCam].position;
			distance = (toPosition - fromPosition).magnitude;
			center = (fromPosition + toPosition)*0.5f;
			
			fromPosition -= center;
			toPosition -= center;
			
			rotationDegreesAmount = views[toCam].rotation.y - views[fromCam].rotation.y;
			totalRotation = 0.0f;

			startTime = Time.time;
			onMove = true;	
		}
		else {
			onMove = false;
			SetActiveCameraId(nextView);
		}
	}
	
	public void NextCamera() {
		// Steps two ids so the side stays the same; with eight views, 7 becomes 9 and
		// SetActiveCameraId wraps it to 1.
		int view = GetActiveCameraId()+2;
		SetActiveCameraId(view);
	}

	/// <summary>
	/// Wraps an out-of-range id by one array length, and an id still outside 1..Length falls back
	/// to 1: with eight views, 10 gives 2, while 0 gives -8 and then 1. InitCamera runs before
	/// SetCamera so pose and flags change together.
	/// </summary>
	public void SetActiveCameraId(int camID) {
		if(camID > this.views.Length || camID < 1) {
			camID -= this.views.Length;
			if(camID > this.views.Length || camID < 1) {
				camID = 1;
			}
		}
		InitCamera(camID);
		SetCamera((CameraNames)camID);
	}
	
	/// <summary>
	/// Returns the 1-based id of the first enabled view, or 1 when none is enabled.
	/// </summary>
	public int GetActiveCameraId() {
		for(int i=0; i<views.Length; i++) {
			if(views[i].enabled) {
				return i+1;
			}
		}
		return 1;
	}
	
	/// <summary>
	/// Takes a 1-based id. The upper end of zoomMinMax is used as the starting size or field of
	/// view, so each view opens at that bound.
	/// </summary>
	private void InitCamera(int camID) {
		camID--;
		this.camera.transform.position 	= views[camID].position;
		this.camera.transform.rotation 	= Quaternion.Euler(views[camID].rotation);
		this.camera.orthographic		= views[camID].orthographic;
		if (this.camera.orthographic) {
			this.camera.orthographicSize= views[camID].zoomMinMax.y;
		}
		else {
			this.camera.fieldOfView		= views[camID].zoomMinMax.y;
		}
		this.camera.nearClipPlane 		= views[camID].near;
		this.camera.farClipPlane 		= views[camID].far;
	}
	
	
	
	/// <summary>
	/// Progress is elapsed seconds times 15 divided by the path length, so a 30-unit path takes 2
	/// seconds; a zero length uses the scaled time alone. Vector3.Slerp on the midpoint-relative
	/// endpoints moves the camera on an arc around the midpoint instead of a straight line, and
	/// both Slerp calls clamp progress at 1. The interpolated x offset is negated before the
	/// midpoint is added back.
	/// </summary>
	private void DoMove() {
		float timeSinceStarted = (Time.time - startTime)*15;
		float percentComplete = timeSinceStarted;
		
		if(distance != 0) {
			percentComplete = timeSinceStarted/distance;
		}
		
		Vector3 tempT = Vector3.Slerp(fromPosition, toPosition, percentComplete);
		tempT.x = -tempT.x;
		this.camera.transform.position = tempT + center;

		this.camera.transform.rotation = Quaternion.Slerp(fromRotation, toRotation, percentComplete);
	}
	
	void LateUpdate() {
		if(onMove) {
			// Views at indexes 0 to 3 travel along the arc, while the top views turn in place. The
			// move ends when the position equals the target view's stored one, and
			// SetActiveCameraId then applies that view in full.
			if(fromCam < 4) {
				DoMove();
				if(this.camera.transform.position == views[toCam].position) {
					onMove = false;
					SetActiveCameraId(toCam+1);
				}
			}
			else if(Mathf.Abs(totalRotation) < Mathf.Abs(rotationDegreesAmount)){
				totalRotation = (Time.time - startTime)*rotationDegreesPerSecond;
				
				float percentComplete = totalRotation;
				
				if(Mathf.Abs(rotationDegreesAmount) != 0) {
					percentComplete = totalRotation/Mathf.Abs(rotationDegreesAmount);
				}

				this.camera.transform.rotation = Quaternion.Slerp(fromRotation, toRotation, percentComplete);
			}
			else {
				onMove = false;
				SetActiveCameraId(toCam+1);
			}
		}
		else {
			// Pinch zoom: deltaMagnitudeDiff is positive when the fingers move closer, which
			// raises size or field of view and so zooms out. Each pixel changes it by the zoom
			// range over zoomSpeedDivider, e.g. a range of 20 to 60 with the default 70 gives
			// about 0.57 per pixel, and the result is clamped to the range.
			if(Input.touchCount == 2)
			{
				Touch touchZero= Input.GetTouch (0);
				Touch touchOne 	= Input.GetTouch (1);
				
				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
	
				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
	
				float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
				
				int view = GetActiveCameraId()-1;
				
				zoomSpeed = (views[view].zoomMinMax.y - views[view].zoomMinMax.x)/zoomSpeedDivider;
				if(this.camera.orthographic)
				{
					
					this.camera.orthographicSize += deltaMagnitudeDiff * zoomSpeed;
					this.camera.orthographicSize = Mathf.Max(this.camera.orthographicSize, this.views[view].zoomMinMax.x);
					this.camera.orthographicSize = Mathf.Min(this.camera.orthographicSize, this.views[view].zoomMinMax.y);
				}
				else
				{
					this.camera.fieldOfView += deltaMagnitudeDiff * zoomSpeed;
					this.camera.fieldOfView = Mathf.Clamp(this.camera.fieldOfView, this.views[view].zoomMinMax.x, this.views[view].zoomMinMax.y);
				}
			}
			
			// A double tap restores the active view's stored pose and zoom.
			if(Input.touchCount == 1 )
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began ){
					if (Input.GetTouch(0).tapCount == 2) {
						
						InitCamera(GetActiveCameraId());
					}
				}
			}
			// One-finger drag pans, but only outside a left margin of 100 and a right margin of 50
			// reference pixels scaled to screen width, and only while no IMGUI control holds the
			// pointer.
			if(Input.touchCount == 1 ) {
				if (Input.GetTouch(0).phase == TouchPhase.Moved )
				{
					if(Input.GetTouch(0).position.x > 100.0f*(Screen.width/aspect.x))
					{
						if(Input.GetTouch(0).position.x < (Screen.width - 50.0f*(Screen.width/aspect.x)))
						{
							if(GUIUtility.hotControl == 0)
							{
								int view = GetActiveCameraId()-1;
								
								Touch touchZero= Input.GetTouch (0);
								Vector2 deltaPosition = touchZero.deltaPosition * 0.1f;
								
								Vector3 temp = this.camera.transform.position;
		
								// Even indexes (ids 1, 3, 5, 7) move against the drag and odd ones
								// with it. The clamps read pan in a different order per side: for
								// even indexes pan[0] is (lowest x, highest x) and pan[1] is
								// (highest z, lowest z); for odd indexes each pair is reversed.
								if(view%2==0) {
									temp.x -= deltaPosition.x;
									temp.z -= deltaPosition.y;
									temp.x = Mathf.Max(temp.x, views[view].pan[0].x);
									temp.x = Mathf.Min(temp.x, views[view].pan[0].y);
									temp.z = Mathf.Min(temp.z, views[view].pan[1].x);
									temp.z = Mathf.Max(temp.z, views[view].pan[1].y);
								}
								else {
									temp.x += deltaPosition.x;
									temp.z += deltaPosition.y;
									temp.x = Mathf.Min(temp.x, views[view].pan[0].x);
									temp.x = Mathf.Max(temp.x, views[view].pan[0].y);
									temp.z = Mathf.Max(temp.z, views[view].pan[1].x);
									temp.z = Mathf.Min(temp.z, views[view].pan[1].y);
								}
								
								this.camera.transform.position = temp;
							}
						}
					}
				}
			}
		
			// The ray is cast from Camera.main, not from the cached camera field, and OnTouch is
			// sent to the object of the first collider hit.
			if ( Input.GetMouseButtonDown(0) && GUIUtility.hotControl == 0) {
				
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit)) {
					if (hit.collider.gameObject != null) {
						hit.collider.gameObject.SendMessage("OnTouch");
					}
				}
			}
		}
	}
}
