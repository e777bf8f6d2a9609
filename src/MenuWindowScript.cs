/*
 * Base for scaled, animated IMGUI windows laid out in a virtual coordinate space whose size is
 * aspect. Start places the target rectangle from the alignment, takes a unique window id and
 * derives the scale from virtual units to screen pixels. Update then moves the drawn rectangle
 * (currentPosition, currentSize) toward the target (position, size) on each frame. OnGUI draws
 * that rectangle through the scale matrix, with content supplied by WindowFunction in subclasses.
 * Aspect must be set before Start, because both SetPosition and the scale read it, and Transform
 * retargets the window and restarts the acceleration clock.
 */
using UnityEngine;

public class MenuWindowScript : MonoBehaviour {

    /// <summary>
    /// Shared counter behind NewId; it starts at 0, so the first window id handed out is 1.
    /// </summary>
    private static int id = 0;

    public enum Aligments {
		none,
		center_center,
		center_up, center_down,
		left_center, left_up, left_down,
		right_center, right_up, right_down,
		center_x, center_y,
		left, right, up, down
	};

    public string caption;
    public Aligments globalAligment;
    public GUISkin skin;
    public AudioSource Audio { get; set; }

    /// <summary>
    /// Pre-increments the shared counter and returns it, so ids run 1, 2, 3 across all windows and
    /// each GUI.Window gets a distinct id.
    /// </summary>
    public static int NewId() { return id = ++id; }

    /// <summary>
    /// Window id from NewId, passed to GUI.Window in OnGUI.
    /// </summary>
    protected int index;
	/// <summary>
	/// Time the current move began; the step in Update grows with the time elapsed since this
	/// value.
	/// </summary>
	protected float startTime;

	public bool show;
    public Vector2 size = Vector2.zero;
    public Vector2 position = Vector2.zero;

    public MenuManagerScript Manager { get; set; }
    public Vector2 Aspect { set { aspect = value;} }
    protected Vector2 aspect = Vector2.zero;
    protected Vector3 scale = Vector3.zero;

    protected Vector2 currentSize = Vector2.zero;
	protected Vector2 currentPosition = Vector2.zero;
	/// <summary>
	/// Multiplier on elapsed seconds that gives the per-frame step; subclasses may raise it.
	/// </summary>
	protected float speed = 20 ;

    // Use this for initialization
    protected virtual void Start () {

		// The target position comes from the alignment and size in virtual units, so aspect must
		// already hold its value here.
		SetPosition ();
        index = NewId();
        // Screen pixels per virtual unit; for example, aspect 800x600 on a 1600x1200 screen gives
        // a scale of (2, 2).
        scale.x = Screen.width / aspect.x;
        scale.y = Screen.height / aspect.y;
        scale.z = 1;
        startTime = Time.time;
    }
	
	// Update is called once per frame
	protected virtual void Update() {

		if(currentPosition.x != position.x) {
			if(currentPosition.x < position.x) {
				// The step grows linearly with time since startTime, so the motion accelerates:
				// with speed 20, half a second after the start each frame moves 10 units, and any
				// overshoot is clamped to the target.
				currentPosition.x += (Time.time - startTime) * speed;
				if(currentPosition.x >= position.x) {
					currentPosition.x = position.x;
				}
			}
			else {
				currentPosition.x -= (Time.time - startTime) * speed;
				if(currentPosition.x <= position.x) {
					currentPosition.x = position.x;
				}
			}
		}

		if(currentPosition.y != position.y) {
			if(currentPosition.y < position.y) {
				currentPosition.y += (Time.time - startTime) * speed;
				if(currentPosition.y >= position.y) {
					currentPosition.y = position.y;
				}
			}
			else {
				currentPosition.y -= (Time.time - startTime) * speed;
				if(currentPosition.y <= position.y) {
					currentPosition.y = position.y;
				}
			}
		}

		// Size animates the same way as position, with each axis handled on its own.
		if(currentSize.x != size.x) {
			if(currentSize.x < size.x) {
				currentSize.x += (Time.time - startTime) * speed;
				if(currentSize.x >= size.x) {
					currentSize.x = size.x;
				}
			}
			else {
				currentSize.x -= (Time.time - startTime) * speed;
				if(currentSize.x <= size.x) {
					currentSize.x = size.x;
				}
			}
		}

		if(currentSize.y != size.y) {
			if(currentSize.y < size.y) {
				currentSize.y += (Time.time - startTime) * speed;
				if(currentSize.y >= size.y) {
					currentSize.y = size.y;
				}
			}
			else {
				currentSize.y -= (Time.time - startTime) * speed;
				if(currentSize.y <= size.y) {
					currentSize.y = size.y;
				}
			}
		}
	}

    protected void OnGUI() {
        // Scaling the GUI matrix lets every rectangle, including those in subclass content, be
        // written in virtual units.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
        // Draws the animated rectangle rather than the target; skin must be assigned for
        // skin.window.
        GUI.Window(index, new Rect(currentPosition.x, currentPosition.y, currentSize.x, currentSize.y), WindowFunction, caption, skin.window);
    }

    /// <summary>
    /// Hook for window content, called by GUI.Window with the window id; empty in the base class.
    /// </summary>
    protected virtual void WindowFunction(int windowID) {

	}

    /// <summary>
    /// Sets the drawn position with no animation; Update still moves it toward position afterwards.
    /// </summary>
    public void SetCurrentPosition(Vector2 pos) {
        currentPosition = pos;
    }

	public void SetPosition() {
		// Example: center_center with aspect 800x600 and size 200x100 gives position (300, 250).
		// The single-axis cases change only one coordinate, and none leaves position as it is.
		switch(globalAligment) {
			case Aligments.left_up:
				position.x = 0;
				position.y = 0;
				break;
			case Aligments.left_center:
				position.x = 0;
				position.y = (aspect.y - size.y) / 2;
				break;
			case Aligments.left_down:
				position.x = 0;
				position.y = aspect.y - size.y;
				break;

			case Aligments.center_up:
				position.x = (aspect.x - size.x) / 2;
				position.y = 0;
				break;
			case Aligments.center_center:
				position.x = (aspect.x - size.x) / 2;
				position.y = (aspect.y - size.y) / 2;
				break;
			case Aligments.center_down:
				position.x = (aspect.x - size.x) / 2;
				position.y = aspect.y - size.y;
				break;

			case Aligments.right_up:
				position.x = aspect.x - size.x;
				position.y = 0;
				break;
			case Aligments.right_center:
				position.x = aspect.x - size.x;
				position.y = (aspect.y - size.y) / 2;
				break;
			case Aligments.right_down:
				position.x = aspect.x - size.x;
				position.y = aspect.y - size.y;
				break;

            // Semi aligment (one axis)
			case Aligments.left:
				position.x = 0;
				break;
			case Aligments.right:
				position.x = aspect.x - size.x;
				break;
			case Aligments.up:
				position.y = 0;
				break;
			case Aligments.down:
				position.y = aspect.y - size.y;
				break;
			case Aligments.center_y:
				position.y = (aspect.y - size.y) / 2;
				break;
			case Aligments.center_x:
				position.x = (aspect.x - size.x) / 2;
				break;
		}
	}

	public void Transform(Vector2 newPosition) {
		Transform (newPosition, Vector2.zero);
	}

	/// <summary>
	/// A zero newSize keeps the current size. Resetting startTime brings the step back to zero, so
	/// the new move accelerates from rest.
	/// </summary>
	public void Transform(Vector2 newPosition, Vector2 newSize) {
		position = newPosition;
		if(newSize != Vector2.zero) {
			size = newSize;
		}
		startTime = Time.time;
	}

	public string Caption {
		get {
			return caption;
		}
		set {
			caption = value;
		}
	}
}
