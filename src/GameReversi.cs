/*
 * Runs a Unity Reversi board scene. Awake builds the Engine, restores an autosave or starts a
 * fresh game, and places the four centre pieces; Start works out which seats are human and replays
 * saved moves. While unpaused and the game is live, each Update plays at most one ply for the side
 * to move: a local human through the notclicked/onetime click handshake, a remote opponent through
 * coupreceived, or a computer through its Choose call. Every ply places a piece object, applies
 * the move, appends coordinates to HumanValues and listemoves, extends the move history, repaints
 * with change_mat, flips the turn, bumps phase and recomputes Engine.movablePositions. UndoMove
 * reverses two plies from those records, and relaunched and relaunched_net reset them all for a
 * new local or network game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using GeneralReversi;

using GoogleMobileAds.Api;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;


public partial class GameReversi : MonoBehaviour, RealTimeMultiplayerListener
{
	/// <summary>
	/// Board side length. The loops in change_mat and allnormal use it, and so does the 9-wide
	/// position arithmetic in Update.
	/// </summary>
	private int size = 8;
    public int level = 2;
    // boolean about the game phase
    private bool notclicked = true;
    /// <summary>
    /// notclicked and onetime drive a human turn. With both true, Update highlights the legal
    /// squares once and clears onetime. A touch sets notclicked false and onetime true, so the next
    /// frame tries to apply the chosen square.
    /// </summary>
    private bool onetime = true;

	/// <summary>
	/// Cleared when neither side can move, which stops Update from playing plies. Only relaunched
	/// and relaunched_net set it again.
	/// </summary>
	private bool game = true;
	public bool unpaused = true;
	int PositionBoard=1;
	/// <summary>
	/// Refreshed from the board's counts every live frame and again when the game ends.
	/// </summary>
	public int CountBlack = 2;
	public int CountWhite = 2;
	public bool networkgame = false;
	
	private Engine ReversiGame;
	[HideInInspector]
	public string squarename = string.Empty;
	private string buttonName = string.Empty;
	private bool doTimer = true;
	/// <summary>
	/// Chosen in Awake, read by LoadGame at startup and written by SaveGame on quit.
	/// </summary>
	private string BackupGamePath = string.Empty;
	/// <summary>
	/// Picks our own entry in displayNames: index 0 when true, index 1 otherwise.
	/// </summary>
	public bool iamwhite = true;
	private bool connected = true; 
	private InterstitialAd Interstitial;
 	public bool firstjump = true;
 	public bool GoBlink = true;
 	public bool timetostart = true;
 	private int nbRoomConnectionError = 0;
 	public bool showingWaitingRoom = false;
 	private uint gameVariation = 0;
 	private uint minimumOpponents = 1;
 	private uint maximumOpponents = 1;
 	/// <summary>
 	/// Guards the result text and endofg so they are set once per game. Both relaunch methods clear
 	/// it.
 	/// </summary>
 	private bool sendResult = false;


 	// Materials and textures
	public Material MatHiglighted;
	public Material MatNormal;
	public Material MatRed;
	public Sprite PWhite; 
	public Sprite PBlack;
	public Sprite PPoss;
	public Sprite PEmpty;
	public bool exitpressed = false;
	public AudioSource Audio;

	private Text TextWhite;
	private Text TextBlack;
	private Text TextEnd;
	private Text TextCount;

	/// <summary>
	/// Row and column of the ply being applied. The computer branch sets them from the chosen
	/// position, and UndoMove sets them from the last recorded pair.
	/// </summary>
	private int Humani = 0;
	private int Humanj = 0;
	/// <summary>
	/// Flat record of every placed piece as (row, column) pairs; idxvalue says how many entries are
	/// in use. Free slots hold 100, so 1000 slots fit 500 plies.
	/// </summary>
	private int[] HumanValues;
	/// <summary>
	/// Count of used HumanValues entries. It is even after each full ply, so idxvalue/2 is the
	/// number of plies placed.
	/// </summary>
	private int idxvalue = 0;
	private HumanPlayer playerHuman;
	private HumanPlayer playerHumanW;

	[HideInInspector]
	public bool human = false;
	[HideInInspector]
	public bool humanW = false;
	private bool premier;
	/// <summary>
	/// True when this device may move in a network game. It is cleared after sending a move and set
	/// after applying a received one.
	/// </summary>
	private bool montour;
	/// <summary>
	/// When set during the opponent's network turn, Update applies a move at the current
	/// Humani/Humanj and clears the flag.
	/// </summary>
	private bool coupreceived ;
	/// <summary>
	/// Set by UndoMove.
	/// </summary>
	private bool unmove = false;
	[HideInInspector]
	public bool touched = false;
	/// <summary>
	/// Snapshot of the legal-move array for each ply index indexmov. Update writes it every live
	/// frame, and UndoMove reads it back after stepping indexmov down.
	/// </summary>
	private LinkedPosition[][] movablePossBackup;
	private int indexmov = 0;
    /// <summary>
    /// Holds the same (row, column) pairs as HumanValues. Its Count decides in Start whether a
    /// loaded game is replayed.
    /// </summary>
    private List<int> listemoves;

    private SquaresFactory squaresFactory;
	private PiecesFactory  piecesFactory;

	private PiecesCapturedWindowScript pWindowScriptB;
	private PiecesCapturedWindowScript pWindowScriptW;

	private LobbyWindowScript lobbyDialogWindow;
	private MenuManagerScript menuManager;
	private OptionsWindowScript options;
    private MoveHistoryWindowScript  moveHistory;

	public Material materialHiglight;
	public Texture textHighlighted;

	[HideInInspector]
	public Dictionary<int, GameObject> pieces;

	Ray vRay;

	int timer = 0;

	private bool doTimerB = false;
	private bool doTimerW = false;

	private int whiteTimer = 0;
	private int blackTimer = 0;
	int nbhuman = 0;
	int listesize = 0;

	// RealTime
	List<Participant> ListPlayers;
	/// <summary>
	/// Three-byte move message: byte 0 is 2 to mark a move, then row and column. networkreversi
	/// uses a leading 1 for its name message.
	/// </summary>
	byte[] remotecoup;
	string myPid;
	string remPid;
	private Texture2D opponentAvatar;
	private string [] avatarsURL;
	private string [] displayNames;

	/// <summary>
	/// Set when the result is decided. Start uses it to discard loaded moves instead of replaying
	/// them.
	/// </summary>
	bool endofg = false;
	bool gametorestart = false;

	public float timetobegin = 0;
	public int  compteurp = 0;
	bool comptour = false;

    /// <summary>
    /// Creates every collection before anything reads it. The 5000 and 1000 capacities bound how
    /// many plies can be snapshotted and recorded.
    /// </summary>
    private void Awake ()
	{
		print ("awake");
      	Screen.sleepTimeout = SleepTimeout.NeverSleep;
      	ReversiGame=new Engine();
      	playerHuman = new HumanPlayer();
      	playerHumanW = new HumanPlayer();
      	movablePossBackup = new LinkedPosition[5000][];
      	HumanValues = new int[1000];
      	listemoves = new List<int>();
      	ListPlayers = new List<Participant>();
      	remotecoup = new byte[3];
      	avatarsURL = new string[2];
      	displayNames = new string[2];
      	opponentAvatar = new Texture2D (2 , 2);

      	pieces = new Dictionary<int, GameObject> ();

		squaresFactory=GameObject.Find("Board").GetComponent<SquaresFactory>();

		piecesFactory=GameObject.Find("PlayerPieces").GetComponent<PiecesFactory>();

		pWindowScriptB = GameObject.Find ("WhitePiecesCaptured").GetComponent<PiecesCapturedWindowScript> ();
		pWindowScriptW = GameObject.Find ("BlackPiecesCaptured").GetComponent<PiecesCapturedWindowScript> ();

		menuManager = GameObject.Find("Menus").GetComponent<MenuManagerScript>();
		options = GameObject.Find ("Options").GetComponent<OptionsWindowScript> ();
        moveHistory = GameObject.Find ("MovesHistory").GetComponent<MoveHistoryWindowScript> ();
        lobbyDialogWindow = GameObject.Find ("LobbyDialog").GetComponent<LobbyWindowScript> ();
      	
      	// backup game 		
		if (Application.isMobilePlatform)
			BackupGamePath = Path.Combine(Application.persistentDataPath, "Autosave.reversi");
		else
	    	BackupGamePath = Path.Combine (Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),"Autosave.reversi");

		
		// Create manual game setup
		if(!LoadGame(BackupGamePath))
		{
			// A fresh game passes level 2, while the backup path below passes the level field
			// instead.
			ReversiGame.InitReversi(options.isBlackHumanSelected, options.isBlackComputerSelected,
                options.isWhiteHumanSelected, options.isWhiteComputerSelected, 2);
		}
		else
		{
			// No AI versus AI game from a backup: black becomes human
			if(options.isBlackComputerSelected && options.isWhiteComputerSelected)
			{
				options.isBlackComputerSelected = false;
				options.isBlackHumanSelected = true;
			}

			//Auto backup load
			ReversiGame.InitReversi(options.isBlackHumanSelected, options.isBlackComputerSelected,
                options.isWhiteHumanSelected, options.isWhiteComputerSelected, level);
		}

		// Position the pieces		
		piecesFactory.BuildPieces(pieces, 3, 3,1);
		// Update passes 0 for Black pieces and 1 for White ones, so (3,3) and (4,4) start white
		// and (3,4) and (4,3) start black.
		piecesFactory.BuildPieces(pieces, 3, 4,0);
		piecesFactory.BuildPieces(pieces, 4, 3,0);
		piecesFactory.BuildPieces(pieces, 4, 4,1);

		print ("Level Man = "+level);					
	}


	void Start () 
	{
		print (" class type = "+ ReversiGame.players[ReversiGame.turn].GetType());
		// Seats are classified by runtime type name, so only an exact GeneralReversi.HumanPlayer
		// counts as human. human tracks White's seat and humanW tracks Black's.
		if (ReversiGame.players[State.White].GetType().ToString() == "GeneralReversi.HumanPlayer")
		{
			print ("on rentre ici");
		    human = true;
		    pWindowScriptW.isComputer = false;
		    playerHuman = (HumanPlayer)ReversiGame.players[State.White];
		}
		else
		{
		   pWindowScriptW.isComputer = true;
		}
		if (ReversiGame.players[State.Black].GetType().ToString() == "GeneralReversi.HumanPlayer")
		{
			print ("on rentre ici");
		    humanW = true;
		    pWindowScriptB.isComputer = false;
		    playerHumanW = (HumanPlayer)ReversiGame.players[State.Black];
		}		
		else
		{
		   pWindowScriptB.isComputer = true;
		}

		// The 100 sentinel matches the value UndoMove writes back into freed slots.
		for (int a = 0; a<HumanValues.Length ; a++)
        {
         HumanValues[a] = 100; 
        }

        remotecoup[0]=0 ;
        remotecoup[1]=0 ;

		StartCoroutine(Timer());

		ShowTimers ();

		menuManager.SetLevelCaption ("Level "+ level);
		// listemoves is created empty in Awake just before LoadGame runs, so entries here came
		// through the load. An unfinished game is replayed; a finished one has its records and
		// clocks wiped.
		if (listemoves.Count != 0)
		   if (!endofg)
		   {
		    ReplayAutosave();
		   }
		   else
		   { 
		       listemoves.Clear();
		       moveHistory.movesHistory=string.Empty;
		       whiteTimer = 0;
               blackTimer = 0;
               timer = 0;
               doTimerB = doTimerW = false;
               doTimer = true;
               endofg = false;
           }
        else
        {
        	endofg = false;
   		}
        RequestInterstitial();
	}

    

	void Update () 
		{
          if  (unpaused)
		  {
		  	timetobegin = 0;

		  	
	    if (game)
	    {

	      // Computed once per frame and reused by the end and pass checks below.
	      State other = ReversiGame.turn.Not();

		  CountBlack = ReversiGame.board.countBlack;
		  CountWhite = ReversiGame.board.countWhite;
          // Taken before any move this frame, so each slot holds the legal moves at the start of
          // its ply.
          movablePossBackup[indexmov] = Engine.movablePositions;

	      if (ReversiGame.players[ReversiGame.turn].GetType().ToString() == "GeneralReversi.HumanPlayer")
			{
			 // Offline, a human seat may always move. Online, it may move only when montour says
			 // it is our turn.
			 if (!networkgame || (networkgame && montour))
			 {
			  if (notclicked && onetime)
			   {
                // With no legal squares there is nothing to highlight, so notclicked is cleared
                // and the check further down handles the pass or the end of game.
                if  (Engine.movablePositions.Length == 0)
                    {
                       print(" poss moves = 0 man");
                       notclicked = false;
                    }
                    else 
                    {
                	 for(int a = 0; a < Engine.movablePositions.Length; a++)
				      {
				       print("Movable Positions yo : "+Engine.movablePositions[a].position);

				      int i;
                      int j;

                      // Positions use a 9-wide layout. For example, position 10 gives 10/9 − 1 = 0
                      // and 10 % 9 − 1 = 0, which is square (0,0); position 80 gives (7,7).
                      i = Engine.movablePositions[a].position/(size+1) - 1;  // for 8*8
                      j = Engine.movablePositions[a].position%(size+1) - 1; // for 8 *8
				      // The true flag marks the square as a legal move; allnormal later paints it
				      // back with false.
				      change_material (i,j,State.Empty, true);
				       }
				       // Clearing onetime stops the highlighting from being redone every frame
				       // until a click resets it.
				       onetime = false; 
				    }
				    // Runs the clock of the side to move and stops the other one.
				    if (ReversiGame.turn == State.Black)
				    {
				     doTimerW=false; 
				     doTimerB=true;
				    }
				    else
				    {
				     doTimerW=true; 
				     doTimerB=false;
				    }
			   }
			   else
			   {
			    // Reached only after a click has cleared notclicked, and the move is applied only
			    // if HumanChosen accepts the current square name.
			    if (!notclicked && HumanChosen (squarename))
				 {
				    print("ok clicked");
                    Audio.Play ();
				 	// Clears the move highlighting before the new piece and the flips are drawn.
				 	allnormal(State.Empty);



				 	if (ReversiGame.board.CanMove(ReversiGame.turn))
				 	{
				 		print ("Humani , Humanj : "+ Humani+ " "+Humanj); 
				 		
				 		LinkedPosition movep;

				 		if (ReversiGame.turn == State.Black)
				 		{
				 		  piecesFactory.BuildPieces(pieces, Humani, Humanj,0);
				          playerHuman.HasChoosen(Humani, Humanj);
				          movep = playerHuman.Choose(ReversiGame.board, ReversiGame.turn);
				    	}
				        else
				        {
				          piecesFactory.BuildPieces(pieces, Humani, Humanj,1);
				          playerHumanW.HasChoosen(Humani, Humanj);
				          movep = playerHumanW.Choose(ReversiGame.board, ReversiGame.turn);                  	
				        }
				        // The board changes only here. Recording and repainting below read the
				        // updated state.
				        ReversiGame.board.Move(ReversiGame.turn, movep);
				        PositionBoard = Board.PosBoard(movep.position);
				        
				       // Save along the dialog
				       listemoves.Add(Humani);
				       listemoves.Add(Humanj);
			           listesize = listemoves.Count;
                       
                       // A Black entry ends in two spaces and a White entry ends in a newline, so
                       // each history line holds one Black/White pair.
                       if (ReversiGame.turn==State.Black)
                       {
				         moveHistory.movesHistory=moveHistory.movesHistory+ " B: "+ Board.PositionString(movep.position)+"  ";
				       }
				       else
				       {
				        moveHistory.movesHistory=moveHistory.movesHistory+" W: "+Board.PositionString(movep.position)+" \n";
				       }	

				       // UndoMove pops pairs from the end of this record to know which piece
				       // objects to destroy.
				       HumanValues[idxvalue] = Humani;
				       idxvalue++;
				       HumanValues[idxvalue] = Humanj;
				       idxvalue++;
				    
				       change_mat()  ;				
				       indexmov++;
				       // The turn flips before movable positions are recomputed, so the next frame
				       // highlights and snapshots for the new side.
				       ReversiGame.turn = other;
				       ReversiGame.phase++;
				        Engine.movablePositions = ReversiGame.board.MovablePositions(ReversiGame.turn);


				        // remotecoup = {2, Humani , Humanj}  Humani and Humanj : board positions
				        if (networkgame)
				        {
				            // Sends the move reliably to the opponent, then clears montour so this
				            // seat waits for coupreceived.
				            remotecoup[0]=2; 
				            remotecoup[1]= (byte) Humani ; 
				            remotecoup[2]= (byte) Humanj ; 
                            SendMessageToPid (true, remPid , remotecoup); 
                            montour=false;
                        }
				       
				 	}
				 	else
				 	{
				 		print("mec unmovable");
				 		// The side to move has no legal square. If the opponent has none either,
				 		// the game ends; the turn is then handed over.
				 		if (!ReversiGame.board.CanMove(other))
                        {
                  
                         Debug.Log("End");
                         game=false;      
                        }
                      
				       
				        Debug.Log("Pass");
                        ReversiGame.turn = other;
                        ReversiGame.phase+=1;
                        
                        Engine.movablePositions = ReversiGame.board.MovablePositions(ReversiGame.turn);

			            indexmov++;			
				 	}
				 }
			    }



			  // Checked every frame of a local human turn. If neither side can move, the clocks
			  // stop and the winner comes from the piece counts; for example, 40 against 24 gives
			  // Black and 32 against 32 gives a draw. Otherwise the turn passes.
			  if  (Engine.movablePositions.Length == 0)
              {
                        other = ReversiGame.turn.Not();
                        print("mec unmovable");
				 		if (!ReversiGame.board.CanMove(other))
                        {
                        
			         	 Debug.Log("End");
                         game=false;

                         doTimerW=false; 
				         doTimerB=false;
                         doTimer = false;

                       CountBlack = ReversiGame.board.countBlack;
		               CountWhite = ReversiGame.board.countWhite;
		               // Only the first frame that reaches the end sets the text and endofg; the
		               // result window and interstitial follow.
		               if (!sendResult)
		               {
		                if (ReversiGame.board.countBlack > ReversiGame.board.countWhite)
                           {
                              menuManager.SetGameResult ("     Player Black wins !");
                           }
                           else if (ReversiGame.board.countBlack < ReversiGame.board.countWhite) 
                           {
                              menuManager.SetGameResult ("    Player White wins !");
                           }
                           else 
                           {
                              menuManager.SetGameResult ("     No one win !");
                           }            
                          sendResult=true;
                          endofg=true;
                          }
                          menuManager.ShowGameResult ();
                          StartCoroutine(ShowInterstitial());                     
                        }
                        else
                        {
				        Debug.Log("Pass");
                        ReversiGame.turn = other;
                        ReversiGame.phase+=1;

                        Engine.movablePositions = ReversiGame.board.MovablePositions(ReversiGame.turn);


			            indexmov++;	
                        }
              }

			 ShowTimers ();


			 } // End of local turn
			 else 
			 {
			    // The opponent's network turn. A received move is applied just like a local one,
			    // but it is not sent back.
			    if (coupreceived)
			    {
			    	coupreceived = false;
			    	other = ReversiGame.turn.Not();
		            CountBlack = ReversiGame.board.countBlack;
		            CountWhite = ReversiGame.board.countWhite;
               		movablePossBackup[indexmov] = Engine.movablePositions;

			    	if (ReversiGame.board.CanMove(ReversiGame.turn))
				 	{
				 		LinkedPosition movep;

				 		// ChooseAS turns the received coordinates into a LinkedPosition for the
				 		// side to move.
				 		movep = ReversiGame.players[ReversiGame.turn].ChooseAS(Humani,Humanj);                  	
				         if (ReversiGame.turn == State.Black) 
				 		   {
				 		    piecesFactory.BuildPieces(pieces, Humani, Humanj,0);
				           }
				         else
				          {
				          piecesFactory.BuildPieces(pieces, Humani, Humanj,1);
				          }

				          ReversiGame.board.Move(ReversiGame.turn, movep);
				          PositionBoard = Board.PosBoard(movep.position);
				
				       // Save along the dialog
				       listemoves.Add(Humani);
				       listemoves.Add(Humanj);
			           listesize = listemoves.Count;

				       if (ReversiGame.turn==State.Black)
                       {
				       moveHistory.movesHistory=moveHistory.movesHistory+ " B: "+ Board.PositionString(movep.position) +"  ";
				       }
				       else
				       {
				        moveHistory.movesHistory=moveHistory.movesHistory+" W: "+Board.PositionString(movep.position)+" \n";
				       }

				       HumanValues[idxvalue] = Humani;
				       idxvalue++;
				       HumanValues[idxvalue] = Humanj;
				       idxvalue++;
				      change_mat();				
				     
				       
				
				       ReversiGame.turn = other;
				       ReversiGame.phase++;
				        Engine.movablePositions = ReversiGame.board.MovablePositions(ReversiGame.turn);


			            indexmov++;			
			            // Gives the turn back to this device once the remote move is on the board.
			            montour=true;
				 } 
			    }
			 } // end of network condition
			}
			else if (ReversiGame.players[ReversiGame.turn].GetType().ToString() != "GeneralReversi.HumanPlayer" || !connected)
			{
				print("on est dans Computer Player");
				if (ReversiGame.board.CanMove(ReversiGame.turn))
				 {
				    print("can move");
				 	LinkedPosition movep;

				 	movep = ReversiGame.players[ReversiGame.turn].Choose(ReversiGame.board, ReversiGame.turn);
				 	// Converting the chosen position to row and column keeps the records in the
				 	// same form as human moves, so undo and replay treat them alike.
				 	Humani = Board.PositionX(movep.position);
				    Humanj = Board.PositionY(movep.position);

				         if (ReversiGame.turn == State.Black) 
				 		   {
				 		    piecesFactory.BuildPieces(pieces, Humani, Humanj,0);
				           }
				         else
				          {
				          piecesFactory.BuildPieces(pieces, Humani, Humanj,1);
				          }

				         // GoBlink picks which effect, doBlink or doRed, runs on the newly placed
				         // piece.
				         if (GoBlink)
				         {
				          StartCoroutine(doBlink(pieces[piecesFactory.pieceidx(Humani,Humanj)]));
                           }
                          else
                            {
                             StartCoroutine(doRed(pieces[piecesFactory.pieceidx(Humani,Humanj)]));
                            } 
				          
				          ReversiGame.board.Move(ReversiGame.turn, movep);
				          PositionBoard = Board.PosBoard(movep.position);
				
				       // Save along the dialog
				       HumanValues[idxvalue] = Humani;
				       idxvalue++;
				       HumanValues[idxvalue] = Humanj;
				       idxvalue++;

				       listemoves.Add(Humani);
				       listemoves.Add(Humanj);
			           listesize = listemoves.Count;

				       // Each history entry is appended for the side that just moved, in the same
				       // format as human moves.
				       if (ReversiGame.turn == State.Black)
				       {
				      	 doTimerW=false; 
				         doTimerB=true;
				         moveHistory.movesHistory=moveHistory.movesHistory+ " B: "+ Board.PositionString(movep.position) +"  ";
                       }
                       else
                       {
                       	 doTimerW=true; 
				         doTimerB=false;
				         moveHistory.movesHistory=moveHistory.movesHistory+" W: "+Board.PositionString(movep.position)+" \n";
                       }	
				       change_mat()  ;				
				
				       
				
				       ReversiGame.turn = other;
				       ReversiGame.phase+=1;
				        Engine.movablePositions = ReversiGame.board.MovablePositions(ReversiGame.turn);


			            indexmov++;	
       
				 } 
				 else
				 {
				 	// Neither side has a legal move, so the game ends with the same piece-count
				 	// result as in the human branch.
				 	if (!ReversiGame.board.CanMove(other))
                        {
                  
                         Debug.Log("End");
                         game=false;
                         doTimerW=true;
                         doTimerB=false;
                         doTimer = false;

                       CountBlack = ReversiGame.board.countBlack;
		               CountWhite = ReversiGame.board.countWhite;
		               if (!sendResult)
		               {
                        if (ReversiGame.board.countBlack > ReversiGame.board.countWhite)
                           {
                           	  menuManager.SetGameResult ("     Player Black wins !");
                           }
                          else if (ReversiGame.board.countBlack < ReversiGame.board.countWhite) 
                           {
                              menuManager.SetGameResult ("     Player White wins !");
                           }
                          else 
                           {
                              menuManager.SetGameResult ("      No one win !");
                           }            
                          sendResult=true;
                          endofg=true;
                          }
                          menuManager.ShowGameResult ();
                          StartCoroutine(ShowInterstitial());                          
                        }
                      
				       
				        Debug.Log("Pass");
                        ReversiGame.turn = other;
                        ReversiGame.phase+=1;
                
                        Engine.movablePositions = ReversiGame.board.MovablePositions(ReversiGame.turn);


			            indexmov++;			
				 }
				 // Resetting both flags makes the next human turn start by highlighting its legal
				 // squares.
				 notclicked = true;
				 onetime = true;
				 ShowTimers ();
			}
		 }
		  else
		  {
		  	print("this is the end");
		  }

		  // Force to see the human's move possibilities 
		  if (ReversiGame.players[ReversiGame.turn].GetType().ToString() == "GeneralReversi.HumanPlayer")
			{
		     notclicked = true;
			}



	     //Quit the game key
	     if (Input.GetKeyDown(KeyCode.Escape) || exitpressed)
	      {
	       SaveGame(BackupGamePath);
	       Application.Quit(); 
	      }


		 // Handled after the reset above, so notclicked stays false into the next frame.
		 if  (touched)
		    {
             print("touched");
				 	 touched = false;
				 	 notclicked = false;
				 	 onetime = true;
		     }
	}
	}
    
	 /// <summary>
	 /// Repaints every square from the board array, so flips made by Move or reverted by Unmove
	 /// become visible. It also logs a grid with - for empty, X for Black and O for White.
	 /// </summary>
	 public void change_mat ()
      {
      	int v = 0;

		String chaine= string.Empty;

      	for (int p = 0; p < size ; p++)
      	{
      	 for (int c = 0; c < size ; c++)
      	 {
		  // Board.Position maps the row and column to the index used in board.array.
		  v = Board.Position(p,c);
	      switch (ReversiGame.board.array[v])
	        {
	        	case State.Empty:	
		        	{
		        	  change_material(p,c,State.Empty,false);
		        	  chaine = chaine+"-";
		        	}
		        break;
		        case State.Black:
		        {
		          change_material(p,c,State.Black,false);
		          chaine = chaine+"X";
		        }
		        break;
		        case State.White :
		        {
		         change_material(p,c,State.White,false);
		         chaine += "O";
		        }
		        break;
		        default :
		          break;
	        }
          }      
         chaine += "\n";
     	}
     	Debug.Log(chaine);
      }

    /// <summary>
    /// Only a button currently showing the PPoss sprite responds. Its GameObject name is passed to
    /// HumanChosen as the square name.
    /// </summary>
    public void pushedbutton ()
    {
      	GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
		
		if (selectedObject.GetComponent<Button>().image.sprite == PPoss)
		{
		  print ("pushed button");

			notclicked = false;
		   	onetime = true;

	     	buttonName = EventSystem.current.currentSelectedGameObject.name;
	     	HumanChosen(buttonName);
		 }
    }


    public void UndoMove ()
    {
    	print("UndoMove Game Reversi");

	if  (unpaused)
	  {
        // idxx is the number of plies placed; for example, idxvalue 8 gives idxx 4.
        int idxx = idxvalue/2; 

    	if (!networkgame)
    	{
    	// With both seats human, undo needs more than one ply and an even ply count. idxvalue 8 (4
    	// plies) is allowed, while idxvalue 6 (3 plies) is refused.
    	if (!human || !humanW || (human && humanW && idxvalue>2 && idxx%2 != 1))
       	{
        if (ReversiGame.phase>0)
        {
        	// Refused only when White is not human, Black is, and phase equals 1.
        	if (human || !humanW || ReversiGame.phase != 1)
			{
        	unmove = true;
			// First of two plies undone: the board is reverted, phase and indexmov step back, and
			// the last placed piece object is destroyed.
			ReversiGame.board = ReversiGame.board.Unmove();
			ReversiGame.phase-=1;
            if (indexmov>0)
            	indexmov--;
             if (idxvalue>0)
             {
              // Humani/Humanj keep the undone square, and the freed slots return to the 100
              // sentinel.
              GameObject.Destroy(pieces[piecesFactory.pieceidx(HumanValues[idxvalue-2],HumanValues[idxvalue-1])]);
                Humani = HumanValues[idxvalue-2];
                Humanj = HumanValues[idxvalue-1];

              HumanValues[idxvalue-2] = 100;
              HumanValues[idxvalue-1] = 100;
              
              idxvalue = idxvalue - 2;

              // Removing the last index first keeps listesize − 2 valid. With a count of 6, index
              // 5 then index 4 are removed.
              listemoves.RemoveAt(listesize-1);
              listemoves.RemoveAt(listesize-2);
              listesize = listemoves.Count;
              
             }

			// Restores the legal moves saved for the ply being returned to, so highlighting
			// matches the reverted board.
			Engine.movablePositions = movablePossBackup[indexmov];

			// Second ply undone, so the same side is to move again after undo.
			ReversiGame.board = ReversiGame.board.Unmove();
			ReversiGame.phase-=1;

            if (indexmov>0)
            	indexmov--;
			
			print("pas Human & Human");
			 if (idxvalue>0)
             {
              GameObject.Destroy(pieces[piecesFactory.pieceidx(HumanValues[idxvalue-2],HumanValues[idxvalue-1])]);
                Humani = HumanValues[idxvalue-2];
                Humanj = HumanValues[idxvalue-1];

              HumanValues[idxvalue-2] = 100;
              HumanValues[idxvalue-1] = 100;
              
              idxvalue = idxvalue - 2;

                listemoves.RemoveAt(listesize-1);
                listemoves.RemoveAt(listesize-2);
                listesize = listemoves.Count;
             }

			Engine.movablePositions = movablePossBackup[indexmov];
			
            // The move text is cut by one pair of moves, 16 characters, and cleared completely when
            // it is that short or shorter.
            if (moveHistory.movesHistory.Length <= 16)
            	moveHistory.movesHistory = string.Empty;
            else
            	moveHistory.movesHistory = moveHistory.movesHistory.Remove(moveHistory.movesHistory.Length - 16);
			
			// Repaints all squares and resets the click flags so the restored position is
			// highlighted afresh.
			change_mat ();
			onetime = true;
			notclicked = true;
          
           print("list count undo = "+listesize); 
			}
        }
       }
    	}
       }
    }


    // On to pass between 2 games on the same level and initial configuration
    public void relaunched(int level)
    {
    	networkgame = false;
    	sendResult = false;
        endofg = false;

        if (unpaused)
        {
        // Does nothing when both seats are set to computer.
        if ( !options.isBlackComputerSelected || ! options.isWhiteComputerSelected )
           {
           	 // Pieces are rebuilt only when any move was placed. DestroyAllPieces removes every
           	 // tagged piece and zeroes idxvalue.
           	 if (idxvalue != 0)
           	 {
           	 DestroyAllPieces();
           	 // Position pieces

                    piecesFactory.BuildPieces(pieces, 3, 3,1);
					piecesFactory.BuildPieces(pieces, 3, 4,0);
					piecesFactory.BuildPieces(pieces, 4, 3,0);
					piecesFactory.BuildPieces(pieces, 4, 4,1);
			  }

			   notclicked = true;
			   onetime = true;
			   game = true;
			  
			// The level argument is used here, not the level field.
			ReversiGame.InitReversi(options.isBlackHumanSelected, options.isBlackComputerSelected,
                options.isWhiteHumanSelected, options.isWhiteComputerSelected, level);

			// computer versus computer game disabled (black man  / white machine or black machine / white man)
			if (options.isBlackComputerSelected)
			{
			 pWindowScriptB.isComputer = true;
			}
			else
			{
		      pWindowScriptB.isComputer = false;
			}
			 if (options.isWhiteComputerSelected)
			 {
		      pWindowScriptW.isComputer = true;
			 }
			 else
			 {
		      pWindowScriptW.isComputer = false;
			 }


            

			// Unlike Start, this also clears human and humanW when a seat is not human, so stale
			// flags from the last game are dropped.
			if (ReversiGame.players[State.White].GetType().ToString() == "GeneralReversi.HumanPlayer")
			{
		     print ("on rentre ici");
		     human = true;
		     playerHuman = (HumanPlayer)ReversiGame.players[State.White];
		    }
		    else
		    {
		     human = false;
		    }
		  if (ReversiGame.players[State.Black].GetType().ToString() == "GeneralReversi.HumanPlayer")
			{
		     print ("on rentre ici");
		     humanW = true;
		     playerHumanW = (HumanPlayer)ReversiGame.players[State.Black];
			 }
		  else
		     {
		     humanW = false;
		     }

		     for (int a = 0; a<HumanValues.Length ; a++)
             {
                	HumanValues[a] = 100; 
              }
		

             listemoves.Clear();
             // Restarts the undo snapshots from slot 0 for the new game.
             indexmov = 0;
		     moveHistory.movesHistory=string.Empty;

             whiteTimer = 0;
             blackTimer = 0;
             timer = 0;
             doTimerB = doTimerW = false;
             doTimer = true;

             menuManager.SetLevelCaption ("Level "+ level);

			change_mat ();
			RequestInterstitial();
            }
        }
	}
// Same function for network game: just put useful lignes to switch game type
   public void relaunched_net(int level)
    {
    	// Same reset as relaunched, but both seats are forced human and neither window is marked
    	// as computer.
    	networkgame = true;
    	sendResult = false;
        endofg = false;

        if (unpaused)
        {
           {
           	 if (idxvalue != 0)
           	 {
           	 DestroyAllPieces();
           	 // Position pieces

                    piecesFactory.BuildPieces(pieces, 3, 3,1);
					piecesFactory.BuildPieces(pieces, 3, 4,0);
					piecesFactory.BuildPieces(pieces, 4, 3,0);
					piecesFactory.BuildPieces(pieces, 4, 4,1);
			  }

			   notclicked = true;
			   onetime = true;
			   game = true;
			  
			// Both seats are human here; which one this device plays is governed by montour.
			ReversiGame.InitReversi(true, false,
                true, false, level);
			

			
			 pWindowScriptB.isComputer = false;
		     pWindowScriptW.isComputer = false;

			if (ReversiGame.players[State.White].GetType().ToString() == "GeneralReversi.HumanPlayer")
			{
		     print ("on rentre ici");
		     human = true;
		     playerHuman = (HumanPlayer)ReversiGame.players[State.White];
		    }
		    else
		    {
		     human = false;
		    }
		  if (ReversiGame.players[State.Black].GetType().ToString() == "GeneralReversi.HumanPlayer")
			{
		     print ("on rentre ici");
		     humanW = true;
		     playerHumanW = (HumanPlayer)ReversiGame.players[State.Black];
			 }
		  else
		     {
		     humanW = false;
		     }

		     for (int a = 0; a<HumanValues.Length ; a++)
             {
                	HumanValues[a] = 100; 
              }
		

             listemoves.Clear();
             indexmov = 0;
		     moveHistory.movesHistory=string.Empty;

             whiteTimer = 0;
             blackTimer = 0;
             timer = 0;
             doTimerB = doTimerW = false;
             doTimer = true;

             menuManager.SetLevelCaption ("Level "+ level);

			change_mat ();
			RequestInterstitial();
            }
        }
	}

/// <summary>
/// Builds the names and avatars of the two participants, sends our own name, and then resets the
/// board for a network game.
/// </summary>
public void networkreversi (int level)
	{
        // Runs first; the code below then reads ListPlayers at index 0 and index 1.
        ispreminroom ();
        // A participant without a Player object is shown as "(anonymous)" with no avatar.
        if (ListPlayers[0].Player != null)
		      {
		      	avatarsURL [0] = ListPlayers [0].Player.AvatarURL;
				displayNames [0] =  ListPlayers [0].Player.userName;  
			  }
		      else
		      {
		      	avatarsURL [0] =  null;
				displayNames [0] = "(anonymous)";
			  }
			     if (ListPlayers[1].Player != null)
		      {
		      	avatarsURL [1] = ListPlayers [1].Player.AvatarURL;
				displayNames [1] =  ListPlayers [1].Player.userName;  
			  }
		      else
		      {
		      	avatarsURL [1] =  null;
				displayNames [1] = "(anonymous)";
			  }

		          menuManager.SetMultiplayer (iamwhite, avatarsURL, displayNames);

                  // Our own name comes from index 0 when iamwhite is true, otherwise from index 1.
                  byte[] ourname = System.Text.Encoding.UTF8.GetBytes(displayNames[iamwhite ? 0 : 1]);
            
                  byte[] ourdatap = new byte[ourname.Length + 1];
                  // Byte 1 marks a name message, and the UTF-8 name fills the remaining bytes.
                  ourdatap[0] = 1 ; 
                  Array.Copy(ourname, 0, ourdatap, 1, ourname.Length);
                  // The first argument asks for reliable delivery to every participant in the
                  // room.
                  PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, ourdatap);


		relaunched_net(level);
	}

/// <summary>
/// Paints every square with the non-highlight flag, which clears all legal-move marks.
/// </summary>
void allnormal (State turn)
      {
      	for (int p = 0; p < size ; p++)
      	{
      	 for (int c = 0; c < size ; c++)
      	    change_material (p, c, turn ,false);
      	}
      }

      /// <summary>
      /// Destroys the four starting pieces, then the placed pieces by walking HumanValues pairs
      /// from last to first.
      /// </summary>
      public void DestroyAll ()
      {
      	
      	GameObject.Destroy(pieces[piecesFactory.pieceidx(3,3)]);
		GameObject.Destroy(pieces[piecesFactory.pieceidx(3,4)]);
		GameObject.Destroy(pieces[piecesFactory.pieceidx(4,3)]);
        GameObject.Destroy(pieces[piecesFactory.pieceidx(4,4)]);
        

       
        // The do-while always runs once, so idxvalue must be at least 2 on entry; it leaves
        // idxvalue at 0.
        do 
        {
          print ("ixvalue = "+ idxvalue);
          GameObject.Destroy(pieces[piecesFactory.pieceidx(HumanValues[idxvalue-2],HumanValues[idxvalue-1])]);
          idxvalue = idxvalue - 2;
        } 
        while 	(idxvalue > 0);
      }

      /// <summary>
      /// Finds pieces by the "pieces" tag rather than by HumanValues, so it also catches pieces
      /// rebuilt by replay. Zeroing idxvalue restarts the placement record.
      /// </summary>
      public void DestroyAllPieces ()
      {
      GameObject [] gameObjWithTag = GameObject.FindGameObjectsWithTag("pieces");
      for (int i=0; i<gameObjWithTag.Length;i++)
        {
      	 GameObject.Destroy(gameObjWithTag[i]);
        }

        idxvalue = 0;
      }



}
