/*
 * Menu windows drawn with Unity's immediate-mode GUI, each derived from MenuWindowScript and using
 * its size, aspect, position, skin, Manager and Audio members. Each window's Start sets
 * currentSize to size and centres the window horizontally just off screen, below at aspect.y or
 * above at -size.y, with currentPosition equal so it begins there. WindowFunction redraws the
 * contents on every GUI pass. Each button calls one or more Manager methods or game actions, then
 * plays Audio. AudioBehaviourScript is separate: it cycles a UI Image through a list of sprites.
 */
using UnityEngine;

public class AudioBehaviourScript : MonoBehaviour {
	public Sprite[] audioSprites;
	public int spriteId;

	/// <summary>
	/// Cached in Start from an Image on the same GameObject, so SwitchSprite needs Start to have
	/// run first.
	/// </summary>
	private UnityEngine.UI.Image img;

	private void Start() {
		img = GetComponent<UnityEngine.UI.Image>();
	}

	private void Update () {

	}

	public void SwitchSprite() {
		// Advances and wraps: with three sprites, 0 goes to 1, 1 to 2, and 2 back to 0. The array
		// needs at least one sprite, since an empty one yields index 0 and the next line throws.
		spriteId = spriteId < audioSprites.Length - 1 ? spriteId + 1 : 0;
		img.sprite = audioSprites[spriteId];
	}
}

public class CustomChessWindowScript : MenuWindowScript {
	/// <summary>
	/// One icon button. Locked entries are skipped entirely, and pressing a button sends function
	/// by name to the script GameObject through SendMessage.
	/// </summary>
	[System.Serializable]
	public class MenuElement {
		public Texture2D icon;
		public bool locked;

		public GameObject script;
		public string function;
		public string[] parameters;
	}

	public MenuElement[] menuElements;

	protected override void Start() {
		base.Start();
		currentSize = size;
		// Starts just below the visible area, at aspect.y, horizontally centred; OpenCustomChess
		// moves its position up and the base class's Update slides it there.
		position = new Vector2((aspect.x - size.x) * 0.5f, aspect.y);
		currentPosition = position;
	}

	protected override void Update () {
		base.Update();
	}

	protected override void WindowFunction(int windowID) {
		GUI.Box(new Rect(size.x - 33.0f, 3.0f, 30.0f, 20.0f), string.Empty); 
		// ShowCustomChess toggles the panel, so pressing X calls the same method that opened it.
		if (GUI.Button(new Rect(size.x - 33.0f, 3.0f, 30.0f, 20.0f), ". X ..")) {
			Manager.ShowCustomChess();
			Audio.Play();
		}

		// j counts only the buttons drawn, so locked entries leave no gap: with element 1 locked,
		// element 2 is drawn at x = 1 + 1 * 64 = 65.
		int j = 0;
		for (int i = 0; i < menuElements.Length; i++) {
			if (menuElements[i].locked) continue;

			GUI.Box(new Rect(1.0f + j * 64.0f, 22.0f, 64.0f, 64.0f), string.Empty); 
			if (GUI.Button(new Rect(1.0f + j * 64.0f, 22.0f, 64.0f, 64.0f), menuElements[i].icon)) {
				// An entry without a target object draws a button that does nothing when pressed
				// and plays no sound.
				if (menuElements[i].script != null) {
					menuElements[i].script.SendMessage(menuElements[i].function);
					Audio.Play();
				}
			}
			j++;
		}
	}
}

public class CustomViewWindowScript : MenuWindowScript {
	/// <summary>
	/// Like the chess panel's entry, but with several icons. iconID picks which texture the button
	/// shows and must stay within the bounds of icon.
	/// </summary>
	[System.Serializable]
	public class MenuElement {
		public Texture2D[] icon;
		public int iconID;
		public bool locked;

		public GameObject script;
		public string function;
		public string[] parameters;
	}

	public MenuElement[] menuElements;

	protected override void Start() {
		base.Start();
		currentSize = size;
		// Starts centred just below the visible area, as the custom chess panel does.
		position = new Vector2((aspect.x - size.x) * 0.5f, aspect.y);
		currentPosition = position;
	}

	protected override void Update () {
		base.Update();
	}

	protected override void WindowFunction(int windowID) {
		GUI.Box(new Rect(size.x - 33.0f, 3.0f, 30.0f, 20.0f), string.Empty); 
		if (GUI.Button(new Rect(size.x - 33.0f, 3.0f, 30.0f, 20.0f), ". X ..")) {
			Manager.ShowCustomView();
			Audio.Play();
		}

		int j = 0;
		for (int i = 0; i < menuElements.Length; i++) {
			if (menuElements[i].locked) continue;

			GUI.Box(new Rect(1.0f + j * 64.0f, 22.0f, 64.0f, 64.0f), string.Empty); 
			if (GUI.Button(new Rect(1.0f + j * 64.0f, 22.0f, 64.0f, 64.0f), menuElements[i].icon[menuElements[i].iconID])) {
				if (menuElements[i].script != null) {
					menuElements[i].script.SendMessage(menuElements[i].function);
					Audio.Play();
				}
			}
			j++;
		}
	}
}

public class ExitWindowScript : MenuWindowScript {
	private GUIStyle myButtonStyle;
	private GUIStyle myBoxStyle;
	private GameReversi gameReversi;
 
	private void awake() {
		gameReversi = GameObject.Find ("Chess").GetComponent<GameReversi> ();

	}


	protected override void Start() {
		base.Start();
		// Set after base.Start, so this speed is the one in effect for this window.
		speed = 40f;
		currentSize = size;
		// Starts above the screen, horizontally centred.
		position = new Vector2((aspect.x - size.x) * 0.5f, -size.y);
		currentPosition = position;
		// The styles copy the skin's button and box, so raising the font size to 18 changes only
		// this window's controls.
		myButtonStyle = new GUIStyle(skin.button);
		myButtonStyle.fontSize = 18;
		myBoxStyle = new GUIStyle(skin.box);
		myBoxStyle.fontSize = 18;
	}

	protected override void Update () {
		base.Update();
	}

	protected override void WindowFunction(int windowID) {
		GUI.Box(new Rect(10.0f, 22.0f, size.x - 20.0f, size.y - 32.0f), string.Empty);
		GUI.Box(new Rect(20.0f, 32.0f, size.x - 40.0f, size.y - 107.0f), "Do you want to leave the game?", myBoxStyle);

		if (GUI.Button(new Rect(25.0f, 95.0f, 140.0f, 50.0f), "Yes", myButtonStyle)) { 
			Manager.ExitGame();
			Audio.Play();
		}
		// No and the X button both call ShowExitDialog and differ only in where they are placed.
		if (GUI.Button(new Rect(175.0f, 95.0f, 110.0f, 50.0f), "No", myButtonStyle)) {
			Manager.ShowExitDialog();
			Audio.Play();
		}

		GUI.Box(new Rect(size.x - 33.0f, 3.0f, 30.0f, 20.0f), string.Empty); 
		if (GUI.Button(new Rect(size.x - 33.0f, 3.0f, 30.0f, 20.0f), ". X ..")) {
			Manager.ShowExitDialog();
			Audio.Play();
		}
	}
}

public class GameResultWindowScript : MenuWindowScript {
	private GUIStyle myButtonStyle;
	private GUIStyle myBoxStyle;
	private GameReversi gameReversi;
	/// <summary>
	/// txt1 and txt2 are the labels of the two action buttons, and WindowFunction rebuilds both on
	/// every GUI pass.
	/// </summary>
	private string txt1;
	private string txt2 = string.Empty;
	private OptionsWindowScript options;
	/// <summary>
	/// When set, the right-hand button offers an online game. The local branch of that button and
	/// the X button both clear it.
	/// </summary>
	public bool isMultiplayer;
	public string ResultTxt {
		get;
		set;
	}

	public ChessEngine.Model.Player.PlayerIntellegenceNames PlayerWhiteIntellegence {
		get;
		set;
	}

	public ChessEngine.Model.Player.PlayerIntellegenceNames PlayerBlackIntellegence {
		get;
		set;
	}

	/// <summary>
	/// Above zero, the right-hand button reads Continue and Mode is passed to ShowGameResult.
	/// </summary>
	public int Mode {
		get;
		set;
	}

	/// <summary>
	/// Both objects must exist under these names when Awake runs; otherwise the GetComponent call
	/// on a missing object throws.
	/// </summary>
	private void Awake() {
		gameReversi = GameObject.Find ("Chess").GetComponent<GameReversi> ();
		options = GameObject.Find ("Options").GetComponent<OptionsWindowScript> ();
	} 

	protected override void Start() {
		base.Start();
		speed = 40f;
		currentSize = size;
		position = new Vector2((aspect.x - size.x) * 0.5f, aspect.y);
		currentPosition = position;
		myButtonStyle = new GUIStyle(skin.button);
		myButtonStyle.fontSize = 18;
		myBoxStyle = new GUIStyle(skin.box);
		myBoxStyle.fontSize = 18;
	}

	protected override void Update () {
		base.Update();
	}

	protected override void WindowFunction(int windowID) {
		// Copied from the options on every pass, so the labels and branches below always follow
		// the current selection. human is black and humanW is white.
		gameReversi.human = options.isBlackHumanSelected;
		gameReversi.humanW = options.isWhiteHumanSelected;
		GUI.Box(new Rect(10.0f, 22.0f, size.x - 20.0f, size.y - 87.0f), string.Empty);
		GUI.Box(new Rect(20.0f, 32.0f, size.x - 40.0f, size.y - 107.0f), ResultTxt, myBoxStyle);

		GUI.Box(new Rect(size.x - 410.0f, size.y - 60.0f, 100.0f, 50.0f), string.Empty); 
		// Options calls ShowGameResult, ShowMainMenu and ShowOptions in that order.
		if (GUI.Button(new Rect(size.x - 410.0f, size.y - 60.0f, 100.0f, 50.0f), "Options", myButtonStyle)) {
			Manager.ShowGameResult();
			Manager.ShowMainMenu();
			Manager.ShowOptions();
			Audio.Play();
		}
		if (gameReversi.human && gameReversi.humanW)
		{
			txt1 = "New Game\n<size=11>Human vs Human</size>";
		}
		else 
		{
			// Black is named first: a black human against a white computer gives Human vs
			// Computer.
			txt1 = "Start a Level\n<size=11>" + (gameReversi.human ? "Human" : "Computer") + " vs " + (gameReversi.humanW ? "Human" : "Computer") + "</size>";
		}
		// Checked in order: the online flag, then two humans, then Mode above zero, then a restart
		// of the current level.
		if (isMultiplayer) {
			txt2 = "Start an\nOnline Game";
		} else if (gameReversi.human && gameReversi.humanW) {
			txt2 = "New Game\n<size=11>Human vs Human</size>";
		} else if (Mode > 0) {
			txt2 = "Continue";
		} else {
			txt2 = "Restart Level " + gameReversi.level + "\n<size=11>" + (gameReversi.human ? "Human" : "Computer") + " vs " + (gameReversi.humanW ? "Human" : "Computer") + "</size>";
		}

		// The labels match only when both players are human and isMultiplayer is false. In that
		// case a single New Game button is drawn in the right-hand slot instead of two.
		if (!txt1.Equals(txt2)) { 
			GUI.Box(new Rect(size.x - 305.0f, size.y - 60.0f, 140.0f, 50.0f), string.Empty); 
			if (GUI.Button (new Rect (size.x - 305.0f, size.y - 60.0f, 140.0f, 50.0f), txt1, myButtonStyle)) {
				// Two humans start a new game directly; otherwise the main menu and level
				// selection are called so a level can be chosen. In both cases any network room is
				// left before networkgame is cleared.
				Manager.ShowGameResult();	if (gameReversi.human && gameReversi.humanW) {
					if(gameReversi.networkgame){
						gameReversi.LeaveRoom();
					}
					gameReversi.networkgame = false;
					Manager.StartNewLevel (1.0f);
				} else {
					
					if(gameReversi.networkgame){
						gameReversi.LeaveRoom();
					}
					gameReversi.networkgame = false;
					Manager.ShowMainMenu ();
					Manager.ShowSelectLevel ();

				}
				Audio.Play();
			}
	
			GUI.Box (new Rect (size.x - 160.0f, size.y - 60.0f, 150.0f, 50.0f), string.Empty);
			if (GUI.Button (new Rect (size.x - 160.0f, size.y - 60.0f, 150.0f, 50.0f), txt2, myButtonStyle)) {
				Manager.ShowGameResult(Mode);
				// networkgame is set before StartMultiplayer is called.
				if (isMultiplayer) {
					Manager.ShowMainMenu();
					gameReversi.networkgame = true;
					Manager.StartMultiplayer();
				} else {
					if (gameReversi.human && gameReversi.humanW) {
						if(gameReversi.networkgame){
							gameReversi.LeaveRoom();
						}
						gameReversi.networkgame = false;
						Manager.StartNewLevel (1.0f);
					} else {
					
						if(gameReversi.networkgame){
							gameReversi.LeaveRoom();
						}
						gameReversi.networkgame = false;
						Manager.RestartLevel ();
					}
					// Cleared after a local restart so the next result shows the local labels.
					isMultiplayer = false;
				}
				Audio.Play();
			}



		} else {
			GUI.Box(new Rect(size.x - 160.0f, size.y - 60.0f, 150.0f, 50.0f), string.Empty); 
			if (GUI.Button(new Rect(size.x - 160.0f, size.y - 60.0f, 150.0f, 50.0f), txt1, myButtonStyle)) {
				Manager.ShowGameResult();
				if(gameReversi.networkgame){
					gameReversi.LeaveRoom();
				}
				gameReversi.networkgame = false;
				Manager.StartNewLevel (1.0f);
				isMultiplayer = false;
				Audio.Play();
			}
		}

		GUI.Box(new Rect(size.x - 33.0f, 3.0f, 30.0f, 20.0f), string.Empty); 
		if (GUI.Button(new Rect(size.x - 33.0f, 3.0f, 30.0f, 20.0f), ". X ..")) {
			Manager.ShowGameResult();
			// Closing also drops the online option.
			if (isMultiplayer) isMultiplayer = false;
			Audio.Play();
		}
	}
}

public class SelectLevelWindowScript : MenuWindowScript {
	private GUIStyle myButtonStyle;

	protected override void Start() {
		base.Start();
		speed = 40f;
		currentSize = size;
		// Starts above the screen like the main menu; ShowSelectLevel drops it to the centre.
		position = new Vector2((aspect.x - size.x) * 0.5f, -size.y);
		currentPosition = position;
		myButtonStyle = new GUIStyle(skin.button);
		myButtonStyle.fontSize = 18;
	}

	protected override void WindowFunction(int windowID) {
		GUI.Box(new Rect(10.0f, 22.0f, size.x - 20.0f, size.y - 87.0f), string.Empty);

		// One button for each level of the engine; choosing one closes the menus and starts it.
		for (int level = 1; level <= GeneralReversi.Engine.levels; level++) {
			// Each level sits 55 units below the one before it: level 3 is at y = 30 + 2 * 55 =
			// 140.
			if (GUI.Button(new Rect((size.x - 200.0f) * 0.5f, 30.0f + (level - 1) * 55.0f, 200.0f, 50.0f), "Level " + level, myButtonStyle)) {
				Manager.ShowSelectLevel();
				Manager.ShowMainMenu();
				Manager.StartNewLevel(level);
				Audio.Play();
			}
		}

		GUI.Box(new Rect(size.x - 110.0f, size.y - 60.0f, 100.0f, 50.0f), string.Empty);
		// Back calls only ShowSelectLevel, while X and the level buttons also call ShowMainMenu.
		if (GUI.Button(new Rect(size.x - 110.0f, size.y - 60.0f, 100.0f, 50.0f), "< Back", myButtonStyle)) {
			Manager.ShowSelectLevel();
			Audio.Play();
		}

		GUI.Box(new Rect(size.x - 33.0f, 3.0f, 30.0f, 20.0f), string.Empty);
		if (GUI.Button(new Rect(size.x - 33.0f, 3.0f, 30.0f, 20.0f), ". X ..")) {
			Manager.ShowSelectLevel();
			Manager.ShowMainMenu();
			Audio.Play();
		}
	}
}

public class OpponentsWindow : MenuWindowScript {
	/// <summary>
	/// Write-only; it passes the value to the base class's caption.
	/// </summary>
	public string Title {
		set {
			caption = value;
		}
	}

	protected override void Start() {
		base.Start();
		currentSize = size;
		// Starts above the screen; ShowOpponents slides it down by its own height.
		position = new Vector2((aspect.x - size.x) * 0.5f, -size.y);
		currentPosition = position;
	}
}
