/*
 * Move-history window that shows a scroll view of the moves text above a row of timers. It keeps
 * the base animation but starts with its drawn size equal to its target, parked just past the
 * right edge of the virtual area.
 */
using UnityEngine;

public class MoveHistoryWindowScript : MenuWindowScript {
    
	// Use this for initialization
	protected override void Start () {
        base.Start();

        currentSize = size;

        // Overrides the x that SetPosition chose in base.Start and places the window at aspect.x,
        // just off screen.
        position = new Vector2(aspect.x, position.y);

        currentPosition = position;
    }
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
    }

    Vector2 scrollPosition = Vector2.zero;
    public string movesHistory;
    public string timersString = null;

    protected override void WindowFunction(int windowID) {
        GUILayout.BeginVertical(GUI.skin.GetStyle("box"));
            scrollPosition = GUILayout.BeginScrollView(scrollPosition,GUILayout.Width(170),GUILayout.Height(150));
            
            GUILayout.Label(movesHistory);

            GUILayout.EndScrollView ();
        GUILayout.EndVertical();

        GUI.Label(new Rect(15, 180, 190, 20), "White        Time        Black");
        // A null timersString is drawn as an empty label.
        GUI.Label(new Rect(6, 200, 190, 20), timersString != null ? timersString : string.Empty);
        
    }
}
