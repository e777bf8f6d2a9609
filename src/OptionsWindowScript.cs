/*
 * Options window that mirrors the game settings as flags, draws a toggle-and-button pair for each
 * one and forwards changes to the Manager. It also saves and loads those settings as attributes of
 * a single XML element. The window starts hidden above the virtual area and animates at twice the
 * base speed. WindowFunction runs on every GUI event, so each toggle is compared with its prior
 * value and the Manager is called only when that value changed. For most options the buttons call
 * the Manager without touching the flag. LoadOptions applies stored values through the Manager,
 * with a default for each missing attribute.
 */
using UnityEngine;
using System.Xml;

public class OptionsWindowScript : MenuWindowScript {

    public bool isWhiteHumanSelected;        
    public bool isWhiteComputerSelected = true;
	public bool isBlackHumanSelected = true;
	public bool isBlackComputerSelected;
    public bool isMouseSelected = true;
    public bool isDolphinSelected;           
    public bool isSquirrelSelected;          
    public bool isJumpSelected = true;
    public bool isShowCapturedSelected = true;
    public bool isFaceToFace = true;
    public bool isSideBySide = false;
    public bool isCamAutoRotation = true;
    public bool isCamRotate = true;
    public bool isCamFlip = false;
	public bool isBlink = true;
	public bool isWave = true;    
    public int activeCameraId = 1;
    public int envId;
    public int boardId;
    public int squaresId;
    public int piecesId;
	public int lastPiecesId;
    public bool isCapturedWindowShown = false;
	public bool isMoveHistoryWindowShown = true;
	/// <summary>
	/// Extra height added when both players are human; it shifts every section below the player
	/// boxes downward.
	/// </summary>
	float yoffset;

    /// <summary>
    /// Holds the reference to skin.customStyles[1]. Its fontStyle is rewritten before each option
    /// button to bold the selected choice, which also changes the skin's own style.
    /// </summary>
    GUIStyle myButtonStyle;
    GUIStyle myOtherButtonStyle;

    string txt = string.Empty;

    // Use this for initialization
    protected override void Start () {
        base.Start();
        // Twice the base speed of 20, so this window slides faster.
        speed=40;
        currentSize = size;
        // Centered horizontally and fully above the top edge. currentPosition matches it, so
        // nothing moves until the target changes.
        position = new Vector2((aspect.x-size.x)/2, -size.y);
        currentPosition = position;

        myButtonStyle = skin.customStyles[1];

        // A copy, so the 18-point font used by the bottom buttons leaves skin.button unchanged.
        myOtherButtonStyle = new GUIStyle(skin.button);
        myOtherButtonStyle.fontSize = 18;        
    }
	
	// Update is called once per frame
	protected override void Update() {
		base.Update();
	}

    /// <summary>
    /// When both players are human, each call adds 70 to size.y and to the Manager's offset.
    /// Otherwise it removes whatever the last call added and zeroes yoffset, so a second such call
    /// subtracts nothing.
    /// </summary>
    void HandleExtendedOptions () {
        if (isWhiteHumanSelected && isBlackHumanSelected)
        {
            yoffset = 70;
            Manager.AddYOffsetToOffsetOptions (yoffset);
            size.y += yoffset;
        }
        else
        {
            Manager.AddYOffsetToOffsetOptions (-yoffset);
            size.y -= yoffset;
            yoffset = 0;
        }
    }

    protected override void WindowFunction(int windowID) {
        // Down layer: options background
        GUI.Box(new Rect(10, 22, size.x - 20, size.y - 87), string.Empty );
		// White player box
		GUI.Box (new Rect (20, 30, size.x - 40, 120 + yoffset), "Player White", skin.customStyles [2]);
		// White player mode button
		// Select human
		myButtonStyle.fontStyle = isWhiteHumanSelected ? FontStyle.Bold : FontStyle.Normal;

		// Keeping the old value lets a change of the toggle be detected, so the Manager call and
		// the sound fire once per click rather than on every GUI event.
		bool old = isWhiteHumanSelected;
		isWhiteHumanSelected = GUI.Toggle (new Rect (25, 65, 20, 12), isWhiteHumanSelected, string.Empty, skin.customStyles [0]);
		if (isWhiteHumanSelected != old) {
			Manager.SetPlayerWhiteAsHuman (isWhiteHumanSelected);
            Audio.Play();
		}

		// The button calls the Manager only when this choice is not yet selected, and it does not
		// set the flag itself.
		if (GUI.Button (new Rect (45, 55, 80, 30), "Human", myButtonStyle)) {
			if(!isWhiteHumanSelected) {
				Manager.SetPlayerWhiteAsHuman (true);
                Audio.Play();
			}
		}
        // Select Computer
        myButtonStyle.fontStyle = isWhiteComputerSelected ? FontStyle.Bold : FontStyle.Normal;

		old = isWhiteComputerSelected;
		isWhiteComputerSelected = GUI.Toggle (new Rect (145, 65, 20, 12), isWhiteComputerSelected, string.Empty, skin.customStyles [0]);
		if (isWhiteComputerSelected != old) {
			Manager.SetPlayerWhiteAsComputer (isWhiteComputerSelected);
            Audio.Play();
        }

		if (GUI.Button (new Rect (165, 55, 80, 30), "Computer", myButtonStyle)) {
			if(!isWhiteComputerSelected) {
				Manager.SetPlayerWhiteAsComputer (true);
                Audio.Play();

            }
		}
		// Black player box
		GUI.Label(new Rect(20, 90, size.x - 40, 30), "Player Black", skin.customStyles[3]);
		myButtonStyle.fontStyle = isBlackHumanSelected ? FontStyle.Bold : FontStyle.Normal;

		old = isBlackHumanSelected;
		isBlackHumanSelected = GUI.Toggle (new Rect (25, 125, 20, 12), isBlackHumanSelected, string.Empty, skin.customStyles [0]);
		if (isBlackHumanSelected != old) {
			Manager.SetPlayerBlackAsHuman (isBlackHumanSelected);
            Audio.Play();

        }

		if (GUI.Button (new Rect (45, 115, 80, 30), "Human", myButtonStyle)) {
			if(!isBlackHumanSelected) {
				Manager.SetPlayerBlackAsHuman (true);
                Audio.Play();
            }
		}

		myButtonStyle.fontStyle = isBlackComputerSelected ? FontStyle.Bold : FontStyle.Normal;

		old = isBlackComputerSelected;
		isBlackComputerSelected = GUI.Toggle(new Rect(145, 125, 20, 12), isBlackComputerSelected, string.Empty, skin.customStyles [0]);
		if(isBlackComputerSelected != old) {
			Manager.SetPlayerBlackAsComputer (isBlackComputerSelected);
            Audio.Play();

        }

		if(GUI.Button(new Rect(165, 115, 80, 30), "Computer", myButtonStyle)) {
			if(!isBlackComputerSelected) {
				Manager.SetPlayerBlackAsComputer (true);
                Audio.Play();
            }
		}
		// Engine box
		GUI.Box(new Rect(20, 155 + yoffset, size.x - 40, 70), "Engine <size=15>(affect all levels)</size>", skin.customStyles [2]);

        if (GUI.Button (new Rect (165, 180 + yoffset, 80, 30), "Medium", myButtonStyle)) {
        }

		// Camera
		GUI.Box (new Rect (20, 230 + yoffset, size.x - 40, 65), "Camera's rotation", skin.customStyles[2]);
        // Auto rotation
        if (isCamAutoRotation)
            myButtonStyle.fontStyle = FontStyle.Bold;
        else
            myButtonStyle.fontStyle = FontStyle.Normal;

        old = isCamAutoRotation;
        isCamAutoRotation = GUI.Toggle(new Rect(25, 265 + yoffset, 20, 12), isCamAutoRotation, string.Empty, skin.customStyles[0]);
        if (isCamAutoRotation != old)
        {
            Manager.SetCamAutoRotation(isCamAutoRotation);
            Audio.Play();

        }

       //  press button
        if (GUI.Button(new Rect(45, 255 + yoffset, 80, 30), "Auto", myButtonStyle))
        {
                // Unlike Rotate and Flip, this button toggles: it passes the inverse of the
                // current flag.
                Manager.SetCamAutoRotation(!isCamAutoRotation);
                Audio.Play();
        }

        // Rotate or continuos flip
        if (isCamRotate)
            myButtonStyle.fontStyle = FontStyle.Bold;
        else
            myButtonStyle.fontStyle = FontStyle.Normal;

        // Rotate and Flip share one Manager mode, where true means rotate.
        old = isCamRotate;
        isCamRotate = GUI.Toggle(new Rect(145, 265 + yoffset, 20, 12), isCamRotate, string.Empty, skin.customStyles[0]);
        if (isCamRotate != old)
        {
            Manager.SetCamRotationMode(isCamRotate);
            Audio.Play();

        }

        //  press button
        if (GUI.Button(new Rect(165, 255 + yoffset, 80, 30), "Rotate", myButtonStyle))
        {
            if (!isCamRotate)
            {
                Manager.SetCamRotationMode(true);
                Audio.Play();
            }
        }
        // Rotate or flip back
        if (isCamFlip)
            myButtonStyle.fontStyle = FontStyle.Bold;
        else
            myButtonStyle.fontStyle = FontStyle.Normal;

        old = isCamFlip;
        isCamFlip = GUI.Toggle(new Rect(265, 265 + yoffset, 20, 12), isCamFlip, string.Empty, skin.customStyles[0]);
        if (isCamFlip != old)
        {
            // Checking Flip requests rotate mode false, and unchecking it requests true.
            Manager.SetCamRotationMode(!isCamFlip);
            Audio.Play();

        }

        //  press button
        if (GUI.Button(new Rect(285, 255 + yoffset, 80, 30), "Flip", myButtonStyle))
        {
            if (!isCamFlip)
            {
                Manager.SetCamRotationMode(false);
                Audio.Play();

            }

        }

        // piece behavior
        GUI.Box (new Rect (20, 300 + yoffset, size.x - 40, 70), "Pieces", skin.customStyles[2]);
        // jump
        if (isJumpSelected)
            myButtonStyle.fontStyle = FontStyle.Bold;
        else
            myButtonStyle.fontStyle = FontStyle.Normal;

        old = isJumpSelected;
        isJumpSelected = GUI.Toggle(new Rect(25, 335 + yoffset, 20, 12), isJumpSelected, string.Empty, skin.customStyles[0]);
        if (isJumpSelected != old)
        {
            Manager.SetJump(isJumpSelected);
            Audio.Play();

        }

       //  press button
        if (GUI.Button(new Rect(45, 325 + yoffset, 80, 30), "Jump", myButtonStyle))
        {
                // Jump toggles only through the Manager and leaves the flag unchanged here.
                Manager.SetJump(!isJumpSelected);
                Audio.Play();
        }

        // blink
        if (isBlink)
            myButtonStyle.fontStyle = FontStyle.Bold;
        else
            myButtonStyle.fontStyle = FontStyle.Normal;

        old = isBlink;
        isBlink = GUI.Toggle(new Rect(145, 335 + yoffset, 20, 12), isBlink, string.Empty, skin.customStyles[0]);
        if (isBlink != old)
        {
            Manager.SetBlink(isBlink);
            Audio.Play();

        }

       //  press button
        if (GUI.Button(new Rect(165, 325 + yoffset, 80, 30), "Blink", myButtonStyle))
        {
            // Blink and Wave flip their own flag here before notifying the Manager, unlike Jump.
            isBlink = !isBlink;
            Manager.SetBlink(isBlink);
            Audio.Play();
        }

        // wave
        if (isWave)
            myButtonStyle.fontStyle = FontStyle.Bold;
        else
            myButtonStyle.fontStyle = FontStyle.Normal;

        old = isWave;
        isWave = GUI.Toggle(new Rect(265, 335 + yoffset, 20, 12), isWave, string.Empty, skin.customStyles[0]);
        if (isWave != old)
        {
            Manager.SetWave(isWave);
            Audio.Play();

        }

        //  press button
        if (GUI.Button(new Rect(285, 325 + yoffset, 80, 30), "Wave", myButtonStyle))
        {
            print("oh man Wave");
            isWave = !isWave;
            Manager.SetWave(isWave);
            Audio.Play();
        }

        // Down buttons
        //  Back <
        GUI.Box ( new Rect( size.x - 370, size.y - 60, 100, 50), string.Empty);
        // The bottom buttons are placed relative to size, so they stay at the bottom right when
        // the window height changes with yoffset.
        if (GUI.Button (new Rect (size.x - 370, size.y - 60, 100, 50), "< Back", myOtherButtonStyle)) {
            Manager.ShowOptions();
            Audio.Play();

        }
        // Start a Level
        if (isWhiteHumanSelected && isBlackHumanSelected)
            txt = "New Game\n<size=11>Human vs Human</size>";
        else
            txt = "Start a Level\n<size=11>" + (isWhiteHumanSelected ? "Human" : "Computer") + " vs " + (isBlackHumanSelected ? "Human" : "Computer") + "</size>";
               
        // The label reads Human vs Human when both sides are human; otherwise it names each side,
        // for example Computer vs Human.
        GUI.Box ( new Rect( size.x - 265, size.y - 60, 150, 50), string.Empty);
        if (GUI.Button (new Rect (size.x - 265, size.y - 60, 150, 50), txt, myOtherButtonStyle)) {

            Manager.ShowOptions ();
            // With two humans, level selection is skipped: the main menu is shown and level 1
            // starts. If either side is the computer, level selection is shown instead.
            if (isWhiteHumanSelected && isBlackHumanSelected)
            {
                Manager.ShowMainMenu();
                Manager.StartNewLevel (1);
            }
            else
            {
                Manager.ShowSelectLevel();
            }
            Audio.Play();

        }

        //   Close option
        GUI.Box ( new Rect( size.x - 110, size.y - 60, 100, 50), string.Empty);
        if (GUI.Button(new Rect(size.x - 110, size.y - 60, 100, 50), "Close", myOtherButtonStyle)) {
            Manager.ShowOptions();
            Manager.ShowMainMenu();
            Audio.Play();

        }
        // close dot button
        GUI.Box ( new Rect( size.x - 33, 3, 30, 20), string.Empty);
        // The small title-bar button only calls ShowOptions and, unlike Close, does not also show
        // the main menu.
        if (GUI.Button(new Rect(size.x - 33, 3, 30, 20), ". X .."))
        {
            Manager.ShowOptions();
            Audio.Play();

        }
    }
	//  Load/Save Data
    public void SaveOptions (string fileName) {
        // Builds a single Setup element whose booleans are stored as the text true or false. The
        // player modes and the face-to-face and side-by-side flags are not written.
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement parentNode = xmlDoc.CreateElement("Setup");
		parentNode.SetAttribute ("Jump", isJumpSelected ? "true" : "false");
		parentNode.SetAttribute ("Blink", isBlink ? "true" : "false");        
		parentNode.SetAttribute ("Wave", isWave ? "true" : "false");
		parentNode.SetAttribute ("ShowCapturedPieces", isShowCapturedSelected ? "true" : "false");
		parentNode.SetAttribute ("Camera", activeCameraId.ToString());		
		parentNode.SetAttribute ("CamAutoRotation", isCamAutoRotation ? "true" : "false");
		// Stored as the text Rotate or Flip, which LoadOptions maps back to the mode flag.
		parentNode.SetAttribute ("CamRotationMode", isCamRotate ? "Rotate" : "Flip");
		parentNode.SetAttribute ("Environment", envId.ToString());		
		parentNode.SetAttribute ("Board", boardId.ToString());		
		parentNode.SetAttribute ("Squares", squaresId.ToString());		
		parentNode.SetAttribute ("Pieces", piecesId.ToString());
		parentNode.SetAttribute ("LastPieces", lastPiecesId.ToString());
		// The engine name prefers Squirrel over Dolphin and otherwise uses Mouse, so
		// isMouseSelected itself is not read.
		Debug.Log ("Engine : " + (isSquirrelSelected ? "Squirrel" : (isDolphinSelected ? "Dolphin" : "Mouse")));

		parentNode.SetAttribute ("Engine", (isSquirrelSelected ? "Squirrel" : (isDolphinSelected ? "Dolphin" : "Mouse")));

		parentNode.SetAttribute ("CapturedWindowShown", isCapturedWindowShown ? "true" : "false");
		parentNode.SetAttribute ("MoveHistoryWindowShown", isMoveHistoryWindowShown ? "true" : "false");

		xmlDoc.AppendChild(parentNode);

        // Save failures are only logged, and the caller gets no signal.
        try
        {
            xmlDoc.Save(fileName);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

	public bool LoadOptions (string fileName) {
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver keeps the loader from fetching external resources such as a DTD.
        xmlDoc.XmlResolver = null;
        try {
            xmlDoc.Load(fileName);
        }
        catch {
			// Any load failure, whether a missing file or malformed XML, returns false before any
			// setting changes.
			return false;//  file not found
		}
        // The root must be Setup; any other root makes the method return false.
        XmlElement parentNode = (XmlElement)xmlDoc.SelectSingleNode("/Setup");

		if (parentNode == null) {
			return false;
		}

		// GetAttribute returns an empty string for a missing attribute, so each setting falls back
		// to a default. Jump, Blink, Wave, captured-piece display, auto rotation, rotate mode and
		// move history default to true, and the captured window defaults to false. The camera
		// defaults to 1, the board to 2, the engine to Mouse and the other ids to 0.
		if (parentNode.GetAttribute ("Jump") != string.Empty) {
			// Only the exact text true counts as true; any other value, such as True, gives false.
			Manager.SetJump(parentNode.GetAttribute("Jump") == "true" );
		} else {
			Manager.SetJump (true);
		}
		if (parentNode.GetAttribute ("Blink") != string.Empty) {
			Manager.SetBlink(parentNode.GetAttribute ("Blink") == "true" );
		} else {
			Manager.SetBlink (true);
		}
		if (parentNode.GetAttribute("Wave") != string.Empty) {
			Manager.SetWave (parentNode.GetAttribute ("Wave") == "true");
		} else {
			Manager.SetWave (true);
		}
        if (parentNode.GetAttribute("ShowCapturedPieces") != string.Empty) {
			Manager.SetShowCaptured (parentNode.GetAttribute ("ShowCapturedPieces") == "true");
		} else {
			Manager.SetShowCaptured (true);
		}

        if (parentNode.GetAttribute("Camera") != string.Empty) {
			// int.Parse sits outside the try, so non-numeric text throws from here after the
			// earlier settings have already been applied.
			Manager.SetActiveCameraId(int.Parse( parentNode.GetAttribute("Camera")));
		} else {
			Manager.SetActiveCameraId (1);
		}

		if (parentNode.GetAttribute ("CamAutoRotation") != string.Empty) {
			Manager.SetCamAutoRotation(parentNode.GetAttribute("CamAutoRotation")=="true");
		} else {
			Manager.SetCamAutoRotation (true);
		}
		if (parentNode.GetAttribute("CamRotationMode") != string.Empty) {
			Manager.SetCamRotationMode(parentNode.GetAttribute("CamRotationMode")=="Rotate");
		} else {
			Manager.SetCamRotationMode (true);
		}

        if (parentNode.GetAttribute("Environment") != string.Empty) {
			Manager.SetEnvId(int.Parse(parentNode.GetAttribute("Environment")));
		} else {
			Manager.SetEnvId (0);
		}

        if (parentNode.GetAttribute("Board") != string.Empty)
        {
            Manager.SetBoardId(int.Parse(parentNode.GetAttribute("Board")));
        }
        else
        {
            Manager.SetBoardId(2);
        }

        if (parentNode.GetAttribute("Squares") != string.Empty)
        {
            Manager.SetSquaresId(int.Parse(parentNode.GetAttribute("Squares")));
        }
        else
        {
            Manager.SetSquaresId(0);
        }

        if (parentNode.GetAttribute("Pieces") != string.Empty)
        {
            Manager.SetPiecesId(int.Parse(parentNode.GetAttribute("Pieces")));
        }
        else
        {
            Manager.SetPiecesId(0);
        }
        if (parentNode.GetAttribute("LastPieces") != string.Empty)
        {
            // Only lastPiecesId is assigned directly rather than through the Manager.
            lastPiecesId = int.Parse(parentNode.GetAttribute("LastPieces"));
        }
        else
        {
            lastPiecesId = 0;
        }
        if (parentNode.GetAttribute("Engine") != string.Empty)
        {
            Manager.SetEngine(parentNode.GetAttribute("Engine"));
        }
        else
        {
            Manager.SetEngine("Mouse");
        }
        if (parentNode.GetAttribute("CapturedWindowShown") != string.Empty) {
			Manager.SetShowCapturedPieces (parentNode.GetAttribute ("CapturedWindowShown") == "true");
		} else {
			Manager.SetShowCapturedPieces (false);		
		}
		if (parentNode.GetAttribute ("MoveHistoryWindowShown") != string.Empty) {
			Manager.SetShowMoveHistory(parentNode.GetAttribute ("MoveHistoryWindowShown") == "true");
		} else {
			Manager.SetShowMoveHistory (true);		
		}
		// True once every attribute has been applied.
		return true;
	}
}
