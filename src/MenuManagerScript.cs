using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ChessEngine.Model;

[RequireComponent (typeof (AudioSource))]
public class MenuManagerScript : MonoBehaviour {

  /// <summary>
  /// Static queue of deferred actions. LateUpdate runs at most one per frame, and none while
  /// gameManager.onMove is set, so menu actions never change the scene during a move. Because it is
  /// static, every instance of this script shares it.
  /// </summary>
  private static readonly Queue<Action> executeOnLateUpdate = new Queue<Action> ();
  
  //The material for the environment
    public Material envMaterial;
        
    //An array to store the four texture in a array
    public Texture2D[] envTextures;

    //For knowing the index of the environment texture
    private int envId;

    //For loading the asset level
    private GameManager gameManager;

    //For starting a new game
    private GameReversi gameReversi;

    //The MenuManager's audio source
    private AudioSource audio;

    //For loading the menubar
    private MenuBarScript menuBar;

    //For loading the main menu
    private MainMenuWindowScript mainMenuWindow;

    //For loading the pieces captured by the white
    private PiecesCapturedWindowScript blackPiecesCapturedWindow;

    //For loading the pieces captured by the black
    private PiecesCapturedWindowScript whitePiecesCapturedWindow;

    //For loading the moves a game history
    private MoveHistoryWindowScript moveHistoryWindow;

    //For loading the select level
    private SelectLevelWindowScript selectLevelWindow;

    //For loading the options window
    private OptionsWindowScript optionsWindow;

    //For loading the game result window
    private GameResultWindowScript gameResultWindow;

    //For loading the exit dialog window
    private ExitWindowScript exitDialogWindow;

    //For loading the lobby dialog window
    private LobbyWindowScript lobbyDialogWindow;

    //For loading the custom chess window
    private CustomChessWindowScript customChessWindow;

    //For loading the custom view window
    private CustomViewWindowScript customViewWindow;

    //For loading the opponents window
    private OpponentsWindow opponentsWindow;

    //The dama piece behaviour
    private PieceDamaBehaviourScript pieceDama;

    //[CONDICION] Menu En Uso
    private bool isMenuInUse;

    //[CONDICION] Menu En Scroll
    private bool isMenuInScroll;

    //[CONDICION] Menu Chess En Uso
    private bool isCustomChessInUse;

    //[CONDICION] Menu View En Uso
    private bool isCustomViewInUse;

    //The aspect of the menu depends on the screen size
    private Vector2 aspect = Vector2.zero;

    //The menubar's offset
    private Vector2 offsetMenuBar = Vector2.zero;

    //The captured pieces windows's offset
    private Vector2 offsetCapturedPieces = Vector2.zero;

    //The move history window's offset
    private Vector2 offsetMoveHistory = Vector2.zero;

    //The main menu's offset
    private Vector2 offsetMainMenu = Vector2.zero;

    //The level menu's offset
    private Vector2 offsetSelectLevel = Vector2.zero;

    //The option menu's offset
    private Vector2 offsetOptions = Vector2.zero;

    //The game result in progress menu's offset
    private Vector2 offsetGameResult = Vector2.zero;

    //The exit in progress menu's offset
    private Vector2 offsetExitDialog = Vector2.zero;

    //The lobby in progress menu's offset
    private Vector2 offsetLobbyDialog = Vector2.zero;

    //The custom chess menu's offset
    private Vector2 offsetCustomChess = Vector2.zero;

    //The custom view menu's offset
    private Vector2 offsetCustomView = Vector2.zero;

    //The opponents window's offset
    private Vector2 offsetOpponents = Vector2.zero;

    //The touch position for controlling menubar with swipe
    private Vector2 initialPosition = Vector2.zero;

    //The position afetr swipe, use to scroll the menubar
    private Vector2 deltaPosition = Vector2.zero;

    // [CONDICION] Menubar modo Normal
    private bool showMenuBar = true;

    // [CONDICION] Menu Principal modo Normal
    private bool showMainMenu;

    // [CONDICION] Piezas Capturadas modo Normal
    private bool showCapturedPieces;

    // [CONDICION] Historia Moves modo Normal
    private bool showMoveHistory;

    // [CONDICION] Nivel modo Normal
    private bool showSelectLevel;

    // [CONDICION] Opciones modo Normal
    private bool showOptions;

    // [CONDICION] Resultado Juego modo Normal
    private bool showGameResult;

    // [CONDICION] Exit modo Normal
    private bool showExitDialog;

    // [CONDICION] Menu Chess modo Normal
    private bool showCustomChess;

    // [CONDICION] Menu View modo Normal
    private bool showCustomView;

    //where the file of options are stored on the device
    private string setupOptionsPath = string.Empty;

    /**
     * check the screen size to return the best aspect
    */
    private Vector2 DetermineAspect(){
      // Reference layouts, all 1063 wide; their ratios run from 1.25 (1063/850.4) through 1.333,
      // 1.5 and 1.6 to about 1.778 (1063/597.9375).
      float [] x = {1063, 1063f, 1063f, 1063, 1063};
      float [] y = {850.4f, 797.25f, 708.6667f, 664.375f, 597.9375f};

      float[] q = new float[5];
      // Screen ratio to match; a 1920x1080 screen gives 1.778 and so selects the last layout.
      float r = Screen.width/(float)Screen.height;
      int k = 0;
      int j = 0;

      // j starts at layout 0, so a screen ratio below every reference still gets the 1.25 layout.
      q[k] = x[k] / y[k];

      for (k = 1; k < 5; k++){
        q[k] = x[k] / y[k];
        // A and B are the distances of the current best and the candidate from the screen ratio.
        var A = q[j] - r;
        var B = q[k] - r;

        if (A < 0) A = -A;
        if (B < 0) B = -B;
        // Strict comparison: on a tie the earlier, squarer layout is kept.
        if(B < A) j = k;
      }

      // The chosen reference size becomes the menu's virtual resolution; every panel offset and
      // the touch scaling are expressed in these units.
      return new Vector2(x[j], y[j]);
    }

	/**
	 * This function is called when the script is loaded.
	*/
	private void Awake(){

          // The aspect must be set before any window receives it below, and before Start computes
          // offsets from it.
          aspect = DetermineAspect();

          // Find the Main asset in the scene
          gameManager = GameObject.Find("Chess").GetComponent<GameManager>();

          // Find the game
          gameReversi = GameObject.Find("Chess").GetComponent<GameReversi>();

          //Set the AudioSource which play the UI's audio
          audio = GetComponent<AudioSource>();

	      //Find the MenuBar in the scene and assigned the AudioSource
	      menuBar = GameObject.Find("MenuBar").GetComponent<MenuBarScript>();
	      // Every window shares this component's AudioSource, so SetAudioVolume affects all UI
	      // sounds at once.
	      menuBar.Audio = audio;
          menuBar.Aspect = aspect;

	      //Find the CaptueBlack Window in the scene
	      blackPiecesCapturedWindow = GameObject.Find("BlackPiecesCaptured").GetComponent<PiecesCapturedWindowScript>();
          blackPiecesCapturedWindow.Aspect = aspect;

	      //Find the CaptueWhite Window in the scene
	      whitePiecesCapturedWindow = GameObject.Find("WhitePiecesCaptured").GetComponent<PiecesCapturedWindowScript>();
          whitePiecesCapturedWindow.Aspect = aspect;

	      //Find the History Window in the scene
	      moveHistoryWindow = GameObject.Find("MovesHistory").GetComponent<MoveHistoryWindowScript>();
          moveHistoryWindow.Aspect = aspect;

	      //Find the MenuWindow in the scene and assigned the AudioSource
	      mainMenuWindow = GameObject.Find("MainMenu").GetComponent<MainMenuWindowScript>();
	      // Windows get a back reference so their buttons can call the public methods here.
	      mainMenuWindow.Manager = this;
 	      mainMenuWindow.Audio = audio;
          mainMenuWindow.Aspect = aspect;

	      //Find the Level Window in the scene and assigned the AudioSource
	      selectLevelWindow = GameObject.Find("SelectLevel").GetComponent<SelectLevelWindowScript>();
	      selectLevelWindow.Manager = this;
	      selectLevelWindow.Audio = audio;
          selectLevelWindow.Aspect = aspect;

	      //Find the Options Window in the scene and assigned the AudioSource
	      optionsWindow = GameObject.Find("Options").GetComponent<OptionsWindowScript>();
	      optionsWindow.Manager = this;
	      optionsWindow.Audio = audio;
          optionsWindow.Aspect = aspect;

	      //Find the GameResult Window in the scene and assigned the AudioSource
	      gameResultWindow = GameObject.Find("GameResult").GetComponent<GameResultWindowScript>();
	      gameResultWindow.Manager = this;
	      gameResultWindow.Audio = audio;
          gameResultWindow.Aspect = aspect;

	      //Find the Exit Window in the scene and assigned the AudioSource
	      exitDialogWindow = GameObject.Find("ExitDialog").GetComponent<ExitWindowScript>();
	      exitDialogWindow.Manager = this;
	      exitDialogWindow.Audio = audio;
          exitDialogWindow.Aspect = aspect;

	      //Find the Lobby Window in the scene and assigned the AudioSource
	      lobbyDialogWindow = GameObject.Find("LobbyDialog").GetComponent<LobbyWindowScript>();
	      lobbyDialogWindow.Manager = this;
	      lobbyDialogWindow.Audio = audio;
          lobbyDialogWindow.Aspect = aspect;

	      //Find the Custom Chess Window in the scene and assigned the AudioSource
	      customChessWindow = GameObject.Find("CustomChess").GetComponent<CustomChessWindowScript>();
	      customChessWindow.Manager = this;
	      customChessWindow.Audio = audio;
          customChessWindow.Aspect = aspect;

	      //Find the Custom View Window in the scene and assigned the AudioSource
	      customViewWindow = GameObject.Find("CustomView").GetComponent<CustomViewWindowScript>();
	      customViewWindow.Manager = this;
	      customViewWindow.Audio = audio;
          customViewWindow.Aspect = aspect;

	      //Find the opponents window
	      opponentsWindow = GameObject.Find("Opponents").GetComponent<OpponentsWindow>();
          // Opponents gets no Manager or Audio; it is shown and hidden only through ShowOpponents.
          opponentsWindow.Aspect = aspect;

	    //find a folder to store options file on the device
	    if (Application.isMobilePlatform) {
	      //put on the application data (not visible for the user)
	      setupOptionsPath = Path.Combine(Application.persistentDataPath, "Options.reversi");
	    }
	    else {
	      //put on My Documents
	      setupOptionsPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Options.reversi");
	    }
	  }

  /**
	 * After Awake, Start, usefull for setting initial value after Awake()
	*/
	private void Start(){
	    //default offset for the menubar
	    offsetMenuBar = new Vector2(64,0);

	    //default offset for the pieces captured window
	    offsetCapturedPieces = new Vector2(0, whitePiecesCapturedWindow.size.y);

	    //default offset for the move history window
	    offsetMoveHistory = new Vector2(moveHistoryWindow.size.x, 0);

	    //default offset for the main menu
          offsetMainMenu = new Vector2(0, (aspect.y + mainMenuWindow.size.y)/2);

	    //default offset for the select level
	    offsetSelectLevel = new Vector2(0, (aspect.y + selectLevelWindow.size.y)/2);

	    //default offset for the Options
	    offsetOptions = new Vector2(0, (aspect.y + optionsWindow.size.y)/2);

	    //default offset for the game result in progress window
	    offsetGameResult = new Vector2(0, (aspect.y + gameResultWindow.size.y)/2);

	    //default offset for the exit in progress window
	    offsetExitDialog = new Vector2(0, (aspect.y + exitDialogWindow.size.y)/2);

	    //default offset for the lobby in progress window
          offsetLobbyDialog = new Vector2(0, (aspect.y + lobbyDialogWindow.size.y)/2);

	    //default offset for the custom chess window
	    offsetCustomChess = new Vector2(0, -customChessWindow.size.y + 4);

	    //default offset for the custom view window
	    offsetCustomView = new Vector2(0, -customViewWindow.size.y + 4);

	    //default offset for the opponents window
	    offsetOpponents = new Vector2(0, opponentsWindow.size.y);

	    //the file doesnt exist
	    if(!optionsWindow.LoadOptions(setupOptionsPath)) {
	      print("pas de fichier");

	      //save the default
	      optionsWindow.SaveOptions(setupOptionsPath);
	      print("fichier sauvegardé");

	      //load again
	      optionsWindow.LoadOptions(setupOptionsPath);
	      print("fichier lu");
	    }

	    //Start the coroutine in LateUpdate themenu bar timer
	    executeOnLateUpdate.Enqueue(() => {
	      StartCoroutine(MenuBarTimer());
	    });

	    //Start the coroutine in LateUpdate the custom chess timer
	    executeOnLateUpdate.Enqueue(() => {
	      StartCoroutine(CustomChessTimer());
	    });

	    //Start the coroutine in LateUpdate the custom view timer
	    executeOnLateUpdate.Enqueue(() => {
	      StartCoroutine(CustomViewTimer());
	    });

	  }

  /**
	 * coroutine that hides the menubar after a while
	*/
  IEnumerator MenuBarTimer(){
	    // While the bar is shown it is offered a close every 30 seconds; while hidden, the state
	    // is rechecked every 60 seconds.
	    while(true){
	      while(showMenuBar){
	        yield return new WaitForSeconds(30);
	        // If the bar was used during the wait, this call only clears isMenuInUse, so any
	        // interaction postpones hiding by another 30 seconds.
	        CloseMenuBar();
	      }
	      yield return new WaitForSeconds(60);
	    }
	  }

  /**
	 * coroutine that hides the custom chess menu after a while
	*/
  IEnumerator CustomChessTimer(){
	    while(true){
	      while(showCustomChess){
	        yield return new WaitForSeconds(10);
	        // Checked again after the wait, because the player may already have closed the panel
	        // by hand during those 10 seconds.
	        if(showCustomChess) CloseCustomChess();
	      }
	      yield return new WaitForSeconds(15);
	    }
	  }

  /**
	 * coroutine that hides the custom view menu after a while
	*/
  IEnumerator CustomViewTimer(){
	    while(true){
	      while(showCustomView){
	        yield return new WaitForSeconds(10);
	        // Same recheck as the custom chess timer; an explicit close during the wait must not
	        // be repeated.
	        if(showCustomView) CloseCustomView();
	      }
	      yield return new WaitForSeconds(15);
	    }
	  }
	
  /**
	 * Close the menubar
	*/
  public void CloseMenuBar(){
	    // isMenuInUse acts as a one-shot veto: the first close request after use is swallowed and
	    // only clears the flag.
	    if(!isMenuInUse){
	      showMenuBar = false;

	      if(showCapturedPieces)
	        menuBar.Transform(menuBar.position-(offsetMenuBar+menuBar.position)+offsetCapturedPieces);
	      else menuBar.Transform(menuBar.position-(offsetMenuBar+menuBar.position));
	    }
	    else isMenuInUse = false;
	  }

  /**
  * Open the menubar
  */
	public void OpenMenuBar(){
	    // Opening targets the origin, or the captured-pieces offset, whatever the current position
	    // is.
	    showMenuBar = true;
	    
	    if(showCapturedPieces)
	    	menuBar.Transform(menuBar.position-menuBar.position+offsetCapturedPieces);
	    else menuBar.Transform(menuBar.position-menuBar.position);
	}

  /**
	 * Close the custom chess menu
	*/
  public void CloseCustomChess(){
	    if(!isCustomChessInUse){
	      showCustomChess = false;
	      // Close moves by minus the offset and open by plus it, so the two calls must alternate
	      // or the panel drifts. The offset's y is -(height - 4), leaving a 4-unit strip on
	      // screen.
	      customChessWindow.Transform(customChessWindow.position-offsetCustomChess);
	    }
	    else isCustomChessInUse = false;
	  }

  /**
	 * Open the custom chess menu
	*/
  public void OpenCustomChess(){
	    // Marks the panel as in use so the first timer tick after opening does not close it.
	    isCustomChessInUse = true;
	    customChessWindow.Transform(customChessWindow.position+offsetCustomChess);
	  }

  /**
	 * Close the custom view menu
	*/
  public void CloseCustomView(){
	    if(!isCustomViewInUse){
	      showCustomView = false;
	      customViewWindow.Transform(customViewWindow.position-offsetCustomView);
	    }
	    else isCustomViewInUse = false;
	  }

  /**
	 * Open the custom view menu
	*/
  public void OpenCustomView(){
	    // Same veto as the custom chess panel, here for the custom view timer.
	    isCustomViewInUse = true;
	    customViewWindow.Transform(customViewWindow.position+offsetCustomView);
	  }
          
    /**
     * Change the audio volume
     */
    public void SetAudioVolume()
    {
      // Steps the volume up by 0.333. Once the next step would reach 0.999 it wraps to silence, so
      // the cycle is 0, 0.333, 0.666, then 0 again.
      if (audio.volume+0.333f < 0.999f) audio.volume += 0.333f;
      else audio.volume = 0;
    }

	  /**
	 * This function late is called every frame, if the script is enabled.
	*/
	private void LateUpdate(){
	    //execute methods in queue
	    if(!gameManager.onMove)
	      if (executeOnLateUpdate.Count > 0)
	        executeOnLateUpdate.Dequeue()();
	  }

	  /**
	 * This function is called every frame, if the script is enabled.
	*/
	private void Update(){
	    // Escape quits with no dialog; ExitGame saves the options first, the game saves itself.
	    if (Input.GetKeyDown(KeyCode.Escape)) ExitGame(); 

	    //Menubar
	    if (Input.GetKeyDown(KeyCode.Tab))
	    	if (showMenuBar){ isMenuInUse = false; CloseMenuBar(); }
	    	else OpenMenuBar();

	    //Custom Chess
	    if (Input.GetKeyDown("c")) ShowCustomChess();

	    //Custom View
	    if (Input.GetKeyDown("v")) ShowCustomView();

	    //Restart Level
	    if (Input.GetKeyDown("r")){ 
	      // The exit dialog, if open, is toggled shut before restarting, so the main menu is not
	      // left pushed aside.
	      if(showExitDialog) ShowExitDialog(); 

	      gameManager.RestartLevel();
	    }

      //Detecter les touch sur ecran
      if (Input.touchCount == 1)
      {
        // Swipes are tracked only while exactly one finger is down; a second finger stops updates
        // until the count returns to one.
        Touch touch = Input.GetTouch(0);

        if (touch.phase == TouchPhase.Began) {
          // A swipe only starts within 100 reference units of the left edge, scaled to pixels by
          // screen width over reference width.
          if (touch.position.x <= 100 * (Screen.width/aspect.x)) {
            initialPosition = touch.position;
            deltaPosition = Vector2.zero;
            isMenuInScroll = true;
          }
        }

        if (isMenuInScroll) {
          
          //deplacer le menu en swippant
          if (touch.phase == TouchPhase.Moved) {
            // Delta since touch-down, turned from pixels into reference units by the start zone's
            // factor.
            deltaPosition = (touch.position - initialPosition)/(Screen.width/aspect.x);

            //deplace vers la droite
            if(deltaPosition.x >= 0){
              // The bar's x is held between -60 (hidden) and 0 (fully shown); inside that range it
              // follows at 5% of the delta per frame to damp the motion.
              if(menuBar.position.x+deltaPosition.x >= 0) {
                menuBar.position.x = 0;
              }else{
                menuBar.position.x += deltaPosition.x*0.05f;
              }
            }else{
              if(menuBar.position.x+deltaPosition.x <= -60) {
                menuBar.position.x = -60;
              }else{
                menuBar.position.x += deltaPosition.x*0.05f;
              }
            }
          }

          //ouvrir ou fermer le menu si swipe terminé
          if (touch.phase == TouchPhase.Ended) {
            // On release the swipe direction decides: a leftward or zero swipe closes a shown bar,
            // and a rightward or zero swipe opens a hidden one.
            isMenuInScroll = false;

            if(showMenuBar){
              if(deltaPosition.x <= 0)
                CloseMenuBar();
              else
                OpenMenuBar();
            }else{
              if(deltaPosition.x >= 0)
                OpenMenuBar();
              else
                CloseMenuBar();
            }
          }

        }
      }
	  }

  /**
	 * Undo one move forward and backward
	*/
    public void UndoMove(){
	    // Deferred so the undo never runs during a move; isMenuInUse keeps the bar from
	    // auto-hiding right after the button press.
	    executeOnLateUpdate.Enqueue(() => {
	      isMenuInUse = true;
	      gameReversi.UndoMove();
	    });
	  }

  /**
	 * Continue the game after a draw
	*/
	public void ContinueTheDraw(){
	    executeOnLateUpdate.Enqueue(() => {
	      gameManager.ContinueTheDraw();
	    });
	  }

  /**
	 * Restart the current level
	*/
	public void RestartLevel(){
	    executeOnLateUpdate.Enqueue(() => {
	      // Leaves an online room before relaunching so the new game starts as a local one at the
	      // same level.
	      if(gameReversi.networkgame){
	        gameReversi.networkgame = false;
	        gameReversi.LeaveRoom();
	      }
	      gameReversi.relaunched(gameReversi.level);
	    });
	  }

  /**
	 * Start a new game
	*/
    public void NewGame(){
     	// The main menu is toggled immediately, while the relaunch waits in the queue until no
     	// move is running.
     	ShowMainMenu();
      executeOnLateUpdate.Enqueue(() => {
        if(gameReversi.networkgame){
          gameReversi.networkgame = false;
          gameReversi.LeaveRoom();
          
        }
        gameReversi.relaunched(gameReversi.level);
      });
	  }

  /**
	 * New single player from opponent level choose
	*/
	public void StartNewLevel(float level){
	    executeOnLateUpdate.Enqueue(() => {
	      // The float from the UI is truncated, so 2.7 becomes level 2.
	      gameReversi.level = (int)level;
	      if(gameReversi.networkgame){
	          gameReversi.networkgame = false;
	          gameReversi.LeaveRoom();
	      }
	      gameReversi.relaunched(gameReversi.level);
	      // Re-applies the current camera after the relaunch so the view icons and saved camera id
	      // match it.
	      SetActiveCameraId(gameManager.GetActiveCameraId());
	      optionsWindow.SaveOptions(setupOptionsPath);
	    });
	  }

  /**
	 * Change the camera for the next in list
	*/
  public void NextCamera()
  {
    executeOnLateUpdate.Enqueue(() => {
      isMenuInUse = true;
      // If the camera is still moving, the same request is queued again at the back and retried on
      // a later frame instead of being dropped.
      if(!gameManager.camOnMove){
        gameManager.NextCamera();
        optionsWindow.activeCameraId = gameManager.GetActiveCameraId();
	      // Cameras come in pairs sharing one icon: even id gives id/2 - 1 and odd id gives id/2,
	      // so 1 and 2 map to 0, and 7 and 8 map to 3.
	      customViewWindow.menuElements[0].iconID = optionsWindow.activeCameraId % 2 == 0 ?
	        optionsWindow.activeCameraId / 2 - 1 :
	        optionsWindow.activeCameraId / 2;

	      Set2D3DButton();
	      optionsWindow.SaveOptions(setupOptionsPath);
      }else{
        executeOnLateUpdate.Enqueue(() => {
          NextCamera();
        });
      }
    });
  }

  /**
	 * Change the camera for the opposite one
	*/
	public void SwitchPlayerView()
	{
		// Uses the camera id read when the button is pressed, not when the queued action runs.
		SwitchPlayerView(gameManager.GetActiveCameraId());
	}

  /**
	 * Change the camera for the opposite one
	*/
	public void SwitchPlayerView(int camID)
	{
	    executeOnLateUpdate.Enqueue(() => {
	      isMenuInUse = true;
	      gameManager.SwitchPlayerView(optionsWindow.isCamRotate);
	      // Pairs (1,2), (3,4), and so on: an odd id becomes the next even one and an even id the
	      // previous odd one, so 7 becomes 8 and 8 becomes 7.
	      optionsWindow.activeCameraId = camID % 2 == 0 ? camID - 1 : camID + 1;
	      optionsWindow.SaveOptions(setupOptionsPath);
	    });
	}

/**
 * Switch player position, set the active one to the next one
 */
public void SwitchPlayerPosition()
{
    executeOnLateUpdate.Enqueue(() => {
      isMenuInUse = true;
      // The two flags are flipped together so exactly one of face-to-face and side-by-side stays
      // set.
      optionsWindow.isFaceToFace = !optionsWindow.isFaceToFace;
      optionsWindow.isSideBySide = !optionsWindow.isSideBySide;
      gameManager.SetPlayerPosition(optionsWindow.isFaceToFace);
      SetPlayerPositionButton();
      optionsWindow.SaveOptions(setupOptionsPath);
    });
}

/**
* Set the player's position button
*/
	public void SetPlayerPositionButton()
	{
		// Whatever the position, this locks element 2 and fixes the view panel width at 194 units.
		customViewWindow.menuElements[2].locked = true;
	    customViewWindow.size.x = 152+42;
	}

  /**
	 * Set the Switch2D3D button
	*/
	public void Set2D3DButton()
	{
	    // Camera ids below 7 count as 2D and show icon 0; 7 and above show the 3D icon 1.
	    customViewWindow.menuElements[3].iconID = optionsWindow.activeCameraId < 7 ? 0 : 1;
	}

  /**
	 * Switch Classic2D3D depending on the current camera
	*/
	public void Switch2D3D()
	{
    executeOnLateUpdate.Enqueue(() => {
      isMenuInUse = true;
      if(!gameManager.camOnMove){
        //switch to 3D
        if (optionsWindow.activeCameraId < 7)
        {
          //switch to the 3D pieces
          if (optionsWindow.piecesId != 4)
          {
            // Piece set 4 is used for 3D. The previous set is remembered first so that returning
            // to 2D can restore it.
            optionsWindow.lastPiecesId = optionsWindow.piecesId;
            optionsWindow.piecesId = gameManager.SwitchPieces(4);
          }

          //swith to 3d player view
          if (optionsWindow.activeCameraId % 2 == 1) gameManager.SwitchCamera(7);
          else gameManager.SwitchCamera(8);
          // The id is read back from gameManager rather than assumed, so the saved value is the
          // camera actually active.
          optionsWindow.activeCameraId = gameManager.GetActiveCameraId();
          customViewWindow.menuElements[0].iconID =
          optionsWindow.activeCameraId % 2 == 0 ?
                optionsWindow.activeCameraId / 2 - 1 :
                optionsWindow.activeCameraId / 2;
          customViewWindow.menuElements[3].iconID = 1;
          // Menubar element 4 mirrors the 2D/3D icon of the view panel and must be updated
          // alongside it.
          menuBar.menuElements[4].icon = customViewWindow.menuElements[3].icon[1];
          optionsWindow.SaveOptions(setupOptionsPath);
        }
        //switch to 2D
        else
        {
          print("piecesId : "+optionsWindow.piecesId + " | lastPiecesId : "+optionsWindow.lastPiecesId);

          // Pieces are restored only if set 4 is active and a different set was remembered;
          // otherwise the current set stays.
          if (optionsWindow.piecesId == 4 && optionsWindow.piecesId != optionsWindow.lastPiecesId)
          {
            optionsWindow.piecesId = gameManager.SwitchPieces(optionsWindow.lastPiecesId);
          }

          print("piecesId : "+optionsWindow.piecesId + " | lastPiecesId : "+optionsWindow.lastPiecesId);

          //switch to 2d player view
          if (optionsWindow.activeCameraId % 2 == 1) gameManager.SwitchCamera(1);
          else gameManager.SwitchCamera(2);
          optionsWindow.activeCameraId = gameManager.GetActiveCameraId();
          customViewWindow.menuElements[0].iconID =
          optionsWindow.activeCameraId % 2 == 0 ?
                optionsWindow.activeCameraId / 2 - 1 :
                optionsWindow.activeCameraId / 2;	    
          customViewWindow.menuElements[3].iconID = 0; 
          menuBar.menuElements[4].icon = customViewWindow.menuElements[3].icon[0];
          optionsWindow.SaveOptions(setupOptionsPath);
        }
      }else{
        // Retried later while the camera moves, like NextCamera.
        executeOnLateUpdate.Enqueue(() => {
          Switch2D3D();
        });
      }
    });
	}

  /**
	 * Change the environment (next one in list)
	*/
	public void NextEnv()
	{
	    // Runs immediately, not through the queue. It wraps to 0 after the last texture, so 4
	    // textures cycle 0,1,2,3,0.
	    isCustomChessInUse = true;
	    envId = envId + 1 < envTextures.Length ? envId + 1 : 0;
	    envMaterial.mainTexture = envTextures[envId];
	    optionsWindow.envId = envId;
	    optionsWindow.SaveOptions(setupOptionsPath);
	}

	/**
	 * Change the pieces (next one in list)
	*/
    public void NextPieces(){
      executeOnLateUpdate.Enqueue(() => {
        isCustomChessInUse = true;
        // Unlike the squares and boards, the new piece set is not written to the options or saved
        // here.
        gameManager.NextPieces(gameReversi.pieces);
      });
    }

  /**
	 * Change the squares (next one in list)
	*/
	public void NextSquares(){
    executeOnLateUpdate.Enqueue(() => {
      isCustomChessInUse = true;
      optionsWindow.squaresId = gameManager.NextSquares();
      optionsWindow.SaveOptions(setupOptionsPath);
    });
	}

	/**
	 * Change the board (next one in list)
	*/
	public void NextBoards(){
	    executeOnLateUpdate.Enqueue(() => {
	      isCustomChessInUse = true;
	      optionsWindow.boardId = gameManager.NextBoards();
	      optionsWindow.SaveOptions(setupOptionsPath);
	    });
	}

	/**
	 * Quit the game
	*/
	public void ExitGame(){
	    // Options are saved before quitting so the last changes persist.
	    optionsWindow.SaveOptions(setupOptionsPath);
      gameReversi.exitpressed = true;
	}

	/**
	 * Set the states of the lobby dialog window
	*/
	public bool IsAuthenticated(bool state){ return lobbyDialogWindow.isAuthenticated = state; }
	/// <summary>
	/// Each setter stores the state on the lobby window and returns the stored value.
	/// </summary>
	public bool IsInRoom(bool state){ return lobbyDialogWindow.isInRoom = state; }
	public bool OnAuthentication(bool state){ return lobbyDialogWindow.onAuthentication = state; }
	public bool OnMatchmaking(bool state){ return lobbyDialogWindow.onMatchmaking = state; }

	/**
	 * Start a new multiplayer game
	*/
	public void StartMultiplayer(){
	    // Signs in only when not already in a room; the lobby dialog is toggled either way.
	    if(!lobbyDialogWindow.isInRoom)
	      gameReversi.SignInAndStartMPGame();

	    ShowLobbyDialog();
	}

	/**
	 * display who is the opponent
	*/
	public void SetMultiplayer(bool iamwhite, string[] avatarsURL, string[] displayNames){
	    gameResultWindow.isMultiplayer = true;

	    whitePiecesCapturedWindow.isMultiplayer = true;
	    // Index 0 of both arrays is white and index 1 black, so each needs at least two entries.
	    // The flag tells each window whether it shows the local player.
	    whitePiecesCapturedWindow.LoadImage(avatarsURL[0], iamwhite);
	    whitePiecesCapturedWindow.displayName = displayNames[0];

	    blackPiecesCapturedWindow.isMultiplayer = true;
	    blackPiecesCapturedWindow.LoadImage(avatarsURL[1], !iamwhite);
	    blackPiecesCapturedWindow.displayName = displayNames[1];
	}

  /**
	 * get and display the opponent's avatar
	*/
	public void SetOpponentAvatar(bool iamwhite, Texture2D avatar){
	    // The opponent is the other colour: a white local player's opponent appears in the black
	    // window.
	    if(iamwhite)
	        blackPiecesCapturedWindow.SetAvatar(avatar);
	    else
	        whitePiecesCapturedWindow.SetAvatar(avatar);
	}

  /**
	 * display the opponent's name
	*/
	public void SetOpponentName(bool iamwhite, string name){
	    if(iamwhite)
	        blackPiecesCapturedWindow.displayName = name;
	    else
	        whitePiecesCapturedWindow.displayName = name;
	}

  /**
	 * no longer in Multiplayer Game
	*/
	public void UnsetMultiplayer(){
	    whitePiecesCapturedWindow.isMultiplayer = false;
	    blackPiecesCapturedWindow.isMultiplayer = false;
	}

	/**
	 * Set the opponents window title and show or hide it
	*/
	public void SetShowOpponents(string title, bool set){
	    opponentsWindow.Title = title;
	    // Toggles only when the requested state differs, so repeated calls with the same value do
	    // nothing.
	    if(opponentsWindow.show != set) ShowOpponents();
	}

	/**
	 * Display the opponents window
	*/
	public void ShowOpponents(){
	    opponentsWindow.show = !opponentsWindow.show;
	    // Show adds the offset and hide subtracts it, so show must stay in step with the window's
	    // real position.
	    if(opponentsWindow.show) opponentsWindow.Transform(opponentsWindow.position + offsetOpponents);
	    else opponentsWindow.Transform(opponentsWindow.position - offsetOpponents);
	}

	/**
	 * AddYOffset to OffsetOptions
	*/
	public void AddYOffsetToOffsetOptions(float yoffset){
	    // Adds to the offset used for later slides; calling it while options are shown changes how
	    // far the next close moves.
	    offsetOptions.y += yoffset;
	}

  /**
	 * Display or hide the level menu to start a new game
	*/
    public void ShowSelectLevel(){
	      showSelectLevel = !showSelectLevel;

	      if(showSelectLevel){
	        // Opening a submenu pushes the main menu out by its own offset, and closing brings it
	        // back, so both always move together.
	        selectLevelWindow.Transform(selectLevelWindow.position+offsetSelectLevel);
	        mainMenuWindow.Transform(mainMenuWindow.position+offsetMainMenu);
        }
	      else{
	        selectLevelWindow.Transform(selectLevelWindow.position-offsetSelectLevel);
	        mainMenuWindow.Transform(mainMenuWindow.position-offsetMainMenu);
        }
	  }

	/**
	 * Set the lobby message
	*/
	public void SetLobbyMessage(string msg){
	    lobbyDialogWindow.lobbyMessage = msg;
	}

  /**
	 * Display or hide the lobby menu to start a new game
	*/
	public void ShowLobbyDialog(){
	    lobbyDialogWindow.show = !lobbyDialogWindow.show;

	    if(lobbyDialogWindow.show){
	      lobbyDialogWindow.Transform(lobbyDialogWindow.position+offsetLobbyDialog);
	      mainMenuWindow.Transform(mainMenuWindow.position+offsetMainMenu);
	    }
	    else{
	      lobbyDialogWindow.Transform(lobbyDialogWindow.position-offsetLobbyDialog);
	      mainMenuWindow.Transform(mainMenuWindow.position-offsetMainMenu);
	    }
	  }

	/**
	 * Display or hide the options
	*/
	public void ShowOptions(){
	    showOptions = !showOptions;

	    if(showOptions){
	      optionsWindow.Transform(optionsWindow.position+offsetOptions);
	      mainMenuWindow.Transform(mainMenuWindow.position+offsetMainMenu);
	    }
	    else{
	      optionsWindow.Transform(optionsWindow.position-offsetOptions);
	      mainMenuWindow.Transform(mainMenuWindow.position-offsetMainMenu);
	      // Options are saved when the window closes, not on each change inside it.
	      optionsWindow.SaveOptions(setupOptionsPath);
	    }
	  }

  /**
	 * Display or hide the main menu
	*/
    public void ShowMainMenu(){
      
	    // Marks the bar as used so a menu interaction postpones its auto-hide.
	    isMenuInUse = true;

	    // If a submenu is open, this only closes it; the main menu itself is not toggled in that
	    // case.
	    if(showSelectLevel) ShowSelectLevel();
	    else if(showOptions) ShowOptions();
	    else if(showExitDialog) ShowExitDialog();
	    else if(showGameResult){
	      // Closes the result window, then recurses to toggle the main menu, since that window
	      // does not move the main menu.
	      ShowGameResult(gameResultWindow.Mode);
	      ShowMainMenu();
	    }
	    else{
	      
	      showMainMenu = !showMainMenu;
	  
	      if(showMainMenu)
	        mainMenuWindow.Transform(mainMenuWindow.position+offsetMainMenu);
	      else
	        mainMenuWindow.Transform(mainMenuWindow.position-offsetMainMenu);
	    }
	  }

    /**
	 * Set the Captured Window as shown or not
	*/
	public void SetShowCapturedPieces(bool set){
	    // Only the true case moves panels; false records the state without moving anything.
	    showCapturedPieces = set;
	    optionsWindow.isCapturedWindowShown = showCapturedPieces;

	    if(showCapturedPieces){
	      // Showing the captured strip shifts the bar, history and both captured windows by the
	      // same offset and shrinks the bar by it; hiding reverses both.
	      menuBar.Transform(menuBar.position+offsetCapturedPieces, menuBar.size-offsetCapturedPieces);
	      moveHistoryWindow.Transform(moveHistoryWindow.position+offsetCapturedPieces);
	      blackPiecesCapturedWindow.Transform(blackPiecesCapturedWindow.position+offsetCapturedPieces);
	      whitePiecesCapturedWindow.Transform(whitePiecesCapturedWindow.position+offsetCapturedPieces);
	    }
	}

	/**
	 * Display or hide the captured pieces
	*/
    public void ShowCapturedPieces(){
	    isMenuInUse = true;
	    showCapturedPieces = !showCapturedPieces;

	    if(showCapturedPieces){
	      menuBar.Transform(menuBar.position+offsetCapturedPieces, menuBar.size-offsetCapturedPieces);
	      moveHistoryWindow.Transform(moveHistoryWindow.position+offsetCapturedPieces);
	      blackPiecesCapturedWindow.Transform(blackPiecesCapturedWindow.position+offsetCapturedPieces);
	      whitePiecesCapturedWindow.Transform(whitePiecesCapturedWindow.position+offsetCapturedPieces);
	    }
	    else{
	      menuBar.Transform(menuBar.position-offsetCapturedPieces, menuBar.size+offsetCapturedPieces);
	      moveHistoryWindow.Transform(moveHistoryWindow.position-offsetCapturedPieces);
	      blackPiecesCapturedWindow.Transform(blackPiecesCapturedWindow.position-offsetCapturedPieces);
	      whitePiecesCapturedWindow.Transform(whitePiecesCapturedWindow.position-offsetCapturedPieces);
	    }

            optionsWindow.isCapturedWindowShown = showCapturedPieces;
	    optionsWindow.SaveOptions(setupOptionsPath);
	  }

	/**
	 * Set the Move History Window as shown or not
	*/
	public void SetShowMoveHistory(bool set){
	    showMoveHistory = set;
	    optionsWindow.isMoveHistoryWindowShown = showMoveHistory;

	    // Like SetShowCapturedPieces, only the true case moves the window.
	    if(showMoveHistory)
	      moveHistoryWindow.Transform(moveHistoryWindow.position-offsetMoveHistory);
	  }

    /**
	 * Display or hide the moves history
	*/
	public void ShowMoveHistory(){
      print("showMoveHistory");
	    isMenuInUse = true;
	    showMoveHistory = !showMoveHistory;
	    
	    // History shows by subtracting its width offset and hides by adding it, the reverse of the
	    // captured windows.
	    if(showMoveHistory)
	      moveHistoryWindow.Transform(moveHistoryWindow.position-offsetMoveHistory);
	    else
	      moveHistoryWindow.Transform(moveHistoryWindow.position+offsetMoveHistory);

	    optionsWindow.isMoveHistoryWindowShown = showMoveHistory;
	    optionsWindow.SaveOptions(setupOptionsPath);
	  }

	/**
	 * Show the game result
	*/
    public void ShowGameResult(){
	    ShowGameResult(0);
	}

  /**
	 * Show the game result
	*/
	public void ShowGameResult(int mode){
	    // The mode is stored before toggling; ShowMainMenu passes the current mode back so closing
	    // keeps it.
	    gameResultWindow.Mode = mode;
	    showGameResult = !showGameResult;

	    if(showGameResult)
	      gameResultWindow.Transform(gameResultWindow.position-offsetGameResult);
	    else
	      gameResultWindow.Transform(gameResultWindow.position+offsetGameResult);
	}

	/**
	 * Display or hide "Chess2D Window"
	*/
    public void ShowCustomChess(){
	    showCustomChess = !showCustomChess;
	    
	    if(showCustomChess){
	      OpenCustomChess();
	      // The two custom panels never stay open together; opening one closes the other through
	      // its own toggle.
	      if(showCustomView) ShowCustomView();    
	    }
	    else
	    {
	      // The veto is cleared first so this explicit close always takes effect.
	      isCustomChessInUse = false;
	      CloseCustomChess();
	    }
	  }

	/**
	 * Display or hide "CustomViewWindow"
	*/
    public void ShowCustomView(){
	    showCustomView = !showCustomView;
	    
	    if(showCustomView){
	      OpenCustomView();
	      if(showCustomChess) ShowCustomChess();
	    }
	    else
	    {
	      isCustomViewInUse = false;
	      CloseCustomView();
	    }
	  }

	/**
	 * display or hide the exit dialog
	*/
    public void ShowExitDialog(){
	    showExitDialog = !showExitDialog;

	    if(showExitDialog){
	      exitDialogWindow.Transform(exitDialogWindow.position+offsetExitDialog);
	      mainMenuWindow.Transform(mainMenuWindow.position+offsetMainMenu);
	    }
	    else{
	      exitDialogWindow.Transform(exitDialogWindow.position-offsetExitDialog);
	      mainMenuWindow.Transform(mainMenuWindow.position-offsetMainMenu);
	    }
	}

	/**
	 * Set the game result text
	*/
	public void SetGameResult(string result){
	    gameResultWindow.ResultTxt = result;
	}

  /**
	 * Display the pieces captured
	*/
	public void SetWhitePieceCaptured(int index, bool set){
	    // The index must be within the window's pieceIcon array.
	    whitePiecesCapturedWindow.pieceIcon[index].captured = set;
	}

	/**
	 * Display the pieces captured
	*/
	public void SetBlackPieceCaptured(int index, bool set){
	    blackPiecesCapturedWindow.pieceIcon[index].captured = set;
	}

	/**
	 * Display the last move
	*/
	public void SetMovesHistory(string history){
	    moveHistoryWindow.movesHistory = history;
	}

	/**
	 * Display the level caption
	*/
	public void SetLevelCaption(string caption){
	    moveHistoryWindow.caption = caption;
	}

  /**
	 * Show the timers corresponding to menubar timer and black and white timer
	*/
	public void ShowTimers(string txt){
	    moveHistoryWindow.timersString = txt;
	}

  /**
	 * Lock the menubar undo button
	*/
	public void LockUndo(){
	    menuBar.menuElements[3].locked = true;
	}

  /**
	 * Unlock the menubar undo button
	*/
	public void UnlockUndo(){
	    menuBar.menuElements[3].locked = false;
	}

    //------------------------------------------------------------------------

  /**
	 * Set the white player as Human
	*/
	public  void SetPlayerWhiteAsHuman(){
	    // The white player's state is recorded on the black captured window, and the reverse
	    // below.
	    blackPiecesCapturedWindow.isComputer = false;
	    menuBar.menuElements[3].locked = false;
	}

  /**
	 * Set the white player as Human
	*/
	public void SetPlayerWhiteAsHuman(bool set){
	    gameManager.SetPlayerWhiteAsHuman(set);
	    optionsWindow.isWhiteHumanSelected = set;
	    optionsWindow.isWhiteComputerSelected = !set;
	    mainMenuWindow.PlayerWhiteIntellegence = set ? Player.PlayerIntellegenceNames.Human : Player.PlayerIntellegenceNames.Computer;
	    gameResultWindow.PlayerWhiteIntellegence = set ? Player.PlayerIntellegenceNames.Human : Player.PlayerIntellegenceNames.Computer;
	}

  /**
	 * Set the white player as Computer
	*/
	public  void SetPlayerWhiteAsComputer(){
	    blackPiecesCapturedWindow.isComputer = true;
	    // Undo is locked only when both sides are computers; one human is enough to unlock it.
	    if (whitePiecesCapturedWindow.isComputer) menuBar.menuElements[3].locked = true;
	}

  /**
	 * Set the white player as Computer
	*/
	public  void SetPlayerWhiteAsComputer(bool set){
	    gameManager.SetPlayerWhiteAsComputer(set);
	    optionsWindow.isWhiteHumanSelected = !set;
	    optionsWindow.isWhiteComputerSelected = set;
	    mainMenuWindow.PlayerWhiteIntellegence = set ? Player.PlayerIntellegenceNames.Computer : Player.PlayerIntellegenceNames.Human;
	    gameResultWindow.PlayerWhiteIntellegence = set ? Player.PlayerIntellegenceNames.Computer : Player.PlayerIntellegenceNames.Human;
	}

  /**
	 * Set the black player as Human
	*/
	public  void SetPlayerBlackAsHuman(){
	    whitePiecesCapturedWindow.isComputer = false;
	    menuBar.menuElements[3].locked = false;
	}

	/**
	 * Set the black player as Human
	*/
	public  void SetPlayerBlackAsHuman(bool set){
	    gameManager.SetPlayerBlackAsHuman(set);
	    optionsWindow.isBlackHumanSelected = set;
	    optionsWindow.isBlackComputerSelected = !set;
	    mainMenuWindow.PlayerBlackIntellegence = set ? Player.PlayerIntellegenceNames.Human : Player.PlayerIntellegenceNames.Computer;
	    gameResultWindow.PlayerBlackIntellegence = set ? Player.PlayerIntellegenceNames.Human : Player.PlayerIntellegenceNames.Computer;
	}

  /**
	 * Set the black player as Computer
	*/
	public  void SetPlayerBlackAsComputer(){
	    whitePiecesCapturedWindow.isComputer = true;
	    if (blackPiecesCapturedWindow.isComputer) menuBar.menuElements[3].locked = true;
	}

  /**
	 * Set the black player as Computer
	*/
	public  void SetPlayerBlackAsComputer(bool set){
	    gameManager.SetPlayerBlackAsComputer(set);
	    optionsWindow.isBlackHumanSelected = !set;
	    optionsWindow.isBlackComputerSelected = set;
	    mainMenuWindow.PlayerBlackIntellegence = set ? Player.PlayerIntellegenceNames.Computer : Player.PlayerIntellegenceNames.Human;
	    gameResultWindow.PlayerBlackIntellegence = set ? Player.PlayerIntellegenceNames.Computer : Player.PlayerIntellegenceNames.Human;
	}

    //------------------------------------------------------------------------

  /**
	 * Set the the reversi engine
	*/
	public  void SetEngine(string engine){
	    gameManager.SetEngine(engine);

	    // Any engine name other than these two selects Mouse.
	    if      (engine == "Squirrel")   {optionsWindow.isMouseSelected = false; optionsWindow.isSquirrelSelected = true ; optionsWindow.isDolphinSelected = false;}
	    else if (engine == "Dolphin")    {optionsWindow.isMouseSelected = false; optionsWindow.isSquirrelSelected = false; optionsWindow.isDolphinSelected = true;}
	    else                             {optionsWindow.isMouseSelected = true ; optionsWindow.isSquirrelSelected = false; optionsWindow.isDolphinSelected = false;}
	}

    //------------------------------------------------------------------------

  /**
	 * Set the player position
	*/
	public  void SetPlayerPosition(bool set){
	    optionsWindow.isFaceToFace = set;
	    optionsWindow.isSideBySide = !set;
	    gameManager.SetPlayerPosition(optionsWindow.isFaceToFace);
	    SetPlayerPositionButton();
	}

  /**
	 * Set if pieces jump when moving
	*/
	public  void SetJump(bool set){
	    gameManager.SetJump(set);
	    optionsWindow.isJumpSelected = set;
	}

  /**
	 * Set if all pieces blink when moving
	*/
	public  void SetBlink(bool set){
	    gameReversi.GoBlink = set;
	    optionsWindow.isBlink = set;
	}

	/**
	 * Set if the game start with a wave separation
	*/
	public  void SetWave(bool set){
	    gameReversi.timetostart = set;
	    optionsWindow.isWave = set;
	}


  /**
	 * Set if the pieces captured are shown
	*/
	public  void SetShowCaptured(bool set){
	    gameManager.ShowCapturedPieces(set);
	    optionsWindow.isShowCapturedSelected = set;
	}

  /**
	 * Set/Switch the camera for the given id
	*/
	public  void SetActiveCameraId(int id){
	    gameManager.SetActiveCameraId(id);
	    optionsWindow.activeCameraId = id;
      customViewWindow.menuElements[0].iconID = optionsWindow.activeCameraId % 2 == 0 ?
      optionsWindow.activeCameraId / 2 - 1 :
      optionsWindow.activeCameraId / 2;
      Set2D3DButton();
	}

  /**
	 * Set if the camera rotates automatically
	*/
	public  void SetCamAutoRotation(bool set){
	    optionsWindow.isCamAutoRotation = set;
	    // Auto rotation is passed inverted: when it is on, the face-to-face position is switched
	    // off.
	    gameManager.SetPlayerPosition(!optionsWindow.isCamAutoRotation);
	}

  /**
	 * Set if the camera rotates or flips
	*/
	public  void SetCamRotationMode(bool set){
	    optionsWindow.isCamRotate = set;
	    optionsWindow.isCamFlip = !set;
	}

  /**
	 * Set/Switch the env for the given id
	*/
	public  void SetEnvId(int id){
	    envId = id;
	    // The id must be within envTextures; it is not wrapped here as it is in NextEnv.
	    envMaterial.mainTexture = envTextures[envId];
	    optionsWindow.envId = envId;
	}

  /**
	 * Set/Switch the board for the given id
	*/
    public  void SetBoardId(int id){
	    // Unlike the Next methods, these setters do not save the options file.
	    gameManager.SetBoards(id);
	    optionsWindow.boardId = id;
	}

  /**
	 * Set/Switch the squares for the given id
	*/
	public  void SetSquaresId(int id){
	    gameManager.SetSquares(id);
	    optionsWindow.squaresId = id;
	}

  /**
	 * Set/Switch the pieces for the given id
	*/
	public  void SetPiecesId(int id){
	    gameManager.SetPieces(id);
	    optionsWindow.piecesId = id;
	}
}
