/*
 * Runs one chess session in the scene. In Awake it finds the chess, menu and camera components and
 * subscribes to the board's events. Each new move is turned into menu updates for captured pieces,
 * game results, the move list and the clocks. Game_BoardPositionChanged copies moves from
 * Game.MoveHistory into a local list and rebuilds the history text and clocks; Update consumes
 * that list one move per frame, and UndoMove and StartNewLevel rewind or clear it. Work that must
 * wait for piece animations to end goes into a static queue that LateUpdate drains one action per
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

using ChessEngine.Model;
using static ChessEngine.Model.Piece;
using static ChessEngine.Model.Player;

public class GameManager : MonoBehaviour
{ 
    /// <summary>
    /// Interstitial ad; null until RequestInterstitial creates one, and set back to null by
    /// StartNewLevel so the next showing loads a fresh ad.
    /// </summary>
    private InterstitialAd Interstitial;
    private ChessManager chessManager;
    private MenuManagerScript menuManager;
    private CameraBehaviourScript cameraManager;
    private PiecesFactory[] piecesFactory;
    private SquaresFactory squaresFactory;
    /// <summary>
    /// While true, the Timer coroutine redraws the clocks and advances timer once a second.
    /// </summary>
    private bool doTimer;
    /// <summary>
    /// Seconds counted since the last board change; Game_BoardPositionChanged resets it to 0.
    /// </summary>
    private int timer = 0;
    /// <summary>
    /// Time stamps, in whole seconds, of the latest White and Black moves in Game.MoveHistory.
    /// </summary>
    private int whiteTimer = 0, blackTimer = 0;
    /// <summary>
    /// Move list text rebuilt on each board change; sendHistory tells Update to push it to the menu
    /// on its next frame.
    /// </summary>
    private string history = string.Empty;
    private bool sendHistory = false;
    /// <summary>
    /// Set once a result has been announced, so the result window and ad are queued only once per
    /// game end.
    /// </summary>
    private bool sendResult = false;
    /// <summary>
    /// Set by UndoMove when at least one ply was taken back, so Update can turn the view even
    /// though no new move arrived.
    /// </summary>
    private bool undo = false;
    /// <summary>
    /// True between a piece's on-move and position-changed events; LateUpdate holds queued actions
    /// while it is set, and Update defers undo handling.
    /// </summary>
    public bool onMove;
    /// <summary>
    /// movesCount is how many entries of Game.MoveHistory have been copied into moves; count is how
    /// many of those Update has already processed.
    /// </summary>
    private int movesCount = 0, count = 0;
    private List<Move> moves = new List<Move>();
    private Move lastMove = null;
    /// <summary>
    /// Number of moves in the history flagged IsThreeMoveRepetition; Update treats a value above 3
    /// as a draw.
    /// </summary>
    private int threeMoveRepetition = 0;
    /// <summary>
    /// Set when any move in the history is flagged IsFiftyMoveDraw; only StartNewLevel clears it.
    /// </summary>
    private bool fiftyMoveDraw = false;
    /// <summary>
    /// Set by ContinueTheDraw; while true, Update no longer checks the repetition and fifty-move
    /// conditions.
    /// </summary>
    private bool continueDraw = false;
    /// <summary>
    /// When true, Update does not turn the camera toward the side on move after each move.
    /// </summary>
    private bool isFaceToFace = false;

    /* --- Actions */
    private static readonly Queue<Action> executeOnLateUpdate = new Queue<Action>();

    /// <summary>
    /// The three handlers hooked here are the only way moves and piece motion reach this class.
    /// </summary>
    void Awake()
    {
        this.chessManager = GameObject.Find("Chess").GetComponent<ChessManager>();
        this.menuManager = GameObject.Find("Menus").GetComponent<MenuManagerScript>();
        this.cameraManager = GameObject.Find("Cameras").GetComponent<CameraBehaviourScript>();
        this.piecesFactory = this.GetComponentsInChildren<PiecesFactory>();
        this.squaresFactory = this.GetComponentInChildren<SquaresFactory>();
        this.chessManager.BoardPositionChanged += new ChessManager.GameEvent(Game_BoardPositionChanged);
        this.chessManager.PiecePositionChanged += new ChessManager.GameEvent(Game_PiecePositionChanged);
        this.chessManager.PieceOnMove += new ChessManager.GameEvent(Game_PieceOnMove);
    }

    /* --- Events */
    void Start()
    {
        // Queued rather than started directly, so the ad coroutine waits until LateUpdate finds no
        // piece in motion.
        executeOnLateUpdate.Enqueue(() => { StartCoroutine(ShowInterstitial()); });

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        // The chess model is started first because the player types read next come from Game.
        chessManager.StartChess();

        // Mirrors each side's player type onto the menu's toggles.
        if (Game.PlayerWhite.Intellegence == PlayerIntellegenceNames.Human)
            menuManager.SetPlayerWhiteAsHuman();
        else
            menuManager.SetPlayerWhiteAsComputer();
        if (Game.PlayerBlack.Intellegence == PlayerIntellegenceNames.Human)
            menuManager.SetPlayerBlackAsHuman();
        else
            menuManager.SetPlayerBlackAsComputer();

        this.menuManager.SetLevelCaption("Level " + Game.DifficultyLevel);

        // The clock coroutine also goes through the queue; ShowTimers meanwhile draws the zeroed
        // clocks, e.g. "00:00:00".
        executeOnLateUpdate.Enqueue(() => { StartCoroutine(Timer()); });
        this.ShowTimers();
    }

    /* --- Public methods */
    public void SetPlayerWhiteAsHuman(bool set)
    {
        // Records the choice only; the running game's players are unchanged until
        // StartNewLevel(float) passes these values on.
        if (set)
            PlayerWhiteIntellegence = PlayerIntellegenceNames.Human;
        else
            PlayerWhiteIntellegence = PlayerIntellegenceNames.Computer;
    }

    public void SetPlayerWhiteAsComputer(bool set)
    {
        // false selects the opposite type, so the Computer and Human toggles of one side always
        // agree.
        if (set)
            PlayerWhiteIntellegence = PlayerIntellegenceNames.Computer;
        else
            PlayerWhiteIntellegence = PlayerIntellegenceNames.Human;
    }

    public void SetPlayerBlackAsHuman(bool set)
    {
        if (set)
            PlayerBlackIntellegence = PlayerIntellegenceNames.Human;
        else
            PlayerBlackIntellegence = PlayerIntellegenceNames.Computer;
    }

    public void SetPlayerBlackAsComputer(bool set)
    {
        if (set)
            PlayerBlackIntellegence = PlayerIntellegenceNames.Computer;
        else
            PlayerBlackIntellegence = PlayerIntellegenceNames.Human;
    }

    /// <summary>
    /// Maps the engine name to ChessManager flags: "Squirrel" gives Dummies off and Stockfish on,
    /// "Dolphin" both off, and any other name both on.
    /// </summary>
    public void SetEngine(string engine)
    {
        if (engine == "Squirrel")
        {
            chessManager.Dummies = false;
            chessManager.Stockfish = true;
        }
        else if (engine == "Dolphin")
        {
            chessManager.Dummies = false;
            chessManager.Stockfish = false;
        }
        else
        {
            chessManager.Dummies = true;
            chessManager.Stockfish = true;
        }
        // The level is reapplied after the flags change, under the new engine configuration.
        chessManager.SetStockFishLevel();
    }

    public void SetJump(bool set)
    {
        chessManager.Jump = set;
    }

    public void ShowCapturedPieces(bool set)
    {
        chessManager.ShowCapturedPieces(set);
    }

    /// <summary>
    /// Every camera change is also pushed to each PiecesFactory as a CameraNames value.
    /// </summary>
    public void SetActiveCameraId (int id)
    {
        this.cameraManager.SetActiveCameraId(id);
        foreach (PiecesFactory pf in this.GetComponentsInChildren<PiecesFactory>())
            pf.CurrentCamera = (CameraBehaviourScript.CameraNames)this.cameraManager.GetActiveCameraId();
    }
    public int GetActiveCameraId()
    {
        return this.cameraManager.GetActiveCameraId();
    }

    public void NextCamera()
    {
        this.cameraManager.NextCamera();
        foreach (PiecesFactory pf in this.GetComponentsInChildren<PiecesFactory>())
            pf.CurrentCamera = (CameraBehaviourScript.CameraNames)this.cameraManager.GetActiveCameraId();
    }

    public void SwitchCamera(int id)
    {
        this.cameraManager.SetActiveCameraId(id);
        foreach (PiecesFactory pf in this.GetComponentsInChildren<PiecesFactory>())
            pf.CurrentCamera = (CameraBehaviourScript.CameraNames)this.cameraManager.GetActiveCameraId();
    }

    /// <summary>
    /// Acts only when both sides are human. The view turns when White is to play and the id is
    /// even, or Black is to play and the id is odd, matching StartNewLevel, which puts a human
    /// White on an odd id and a human Black on an even one.
    /// </summary>
    public void SwitchPlayerView(int id)
    {
        if (Game.PlayerWhite.Intellegence == PlayerIntellegenceNames.Human &&
            Game.PlayerBlack.Intellegence == PlayerIntellegenceNames.Human)
        {
            if (Game.PlayerToPlay.Colour == PlayerColourNames.White && id % 2 == 0)
                menuManager.SwitchPlayerView(id);
            else if (Game.PlayerToPlay.Colour == PlayerColourNames.Black && id % 2 == 1)
                menuManager.SwitchPlayerView(id);
        }
    }

    public void SwitchPlayerView()
    {
        this.SwitchPlayerView(false);
    }

    /// <summary>
    /// Ignored while the camera is moving. Cameras come in pairs, and the pieces are told the
    /// partner of the id read before the switch, so id 2 gives 1 and id 3 gives 4.
    /// </summary>
    public void SwitchPlayerView(bool move)
    {
        if (!this.cameraManager.onMove)
        {
            int id = this.cameraManager.GetActiveCameraId();
            this.cameraManager.SwitchPlayerView(move);
            foreach (PiecesFactory pf in this.GetComponentsInChildren<PiecesFactory>())
                pf.CurrentCamera = (CameraBehaviourScript.CameraNames)(id % 2 == 0 ? id - 1 : id + 1);
        }
    }

    /// <summary>
    /// Read by Update, which skips the automatic view turn while this is true.
    /// </summary>
    public void SetPlayerPosition(bool value)
    {
        this.isFaceToFace = value;
    }

    #region PROPERTIES
    public bool camOnMove
    {
        get
        {
            // False when the camera manager has not been found.
            return (cameraManager != null ? cameraManager.onMove : false);
        }
    }

    /// <summary>
    /// Pending player types for the next StartNewLevel(float); until set they hold the enum's zero
    /// value.
    /// </summary>
    private PlayerIntellegenceNames PlayerWhiteIntellegence { get; set; }

    private PlayerIntellegenceNames PlayerBlackIntellegence { get; set; }
    #endregion PROPERTIES

    #region COROUTINES
    /* --- Coroutines */
    void LateUpdate()
    {
        // Holding the queue while a piece moves keeps results, ads and the clock start from
        // appearing mid-animation.
        if (!onMove && executeOnLateUpdate.Count > 0)
            executeOnLateUpdate.Dequeue()();
    }

    void Update()
    {
        // Takes at most one new move per frame, so several moves added at once are handled in
        // order over several frames.
        if (count < moves.Count)
            lastMove = moves[count++];

        #region LAST MOVE
        if (lastMove != null)
        {
            if (lastMove.PieceCaptured != null)
            {
                // Identifier codes below 16 are White pieces and the rest Black; code 20, for
                // example, marks Black slot 4.
                int pieceID = (int)lastMove.PieceCaptured.IdentifierCode;
                if (pieceID < 16)
                    menuManager.SetWhitePieceCaptured(pieceID, true);
                else
                    menuManager.SetBlackPieceCaptured((pieceID - 16), true);
            }

            switch (lastMove.EnemyStatus)
            {
                // The side that made the mating move wins, and slot 4 of the other side's captured
                // display is marked.
                case PlayerStatusNames.InCheckMate:
                    if (lastMove.Piece.Player.Colour == PlayerColourNames.White)
                        menuManager.SetBlackPieceCaptured(4, true);
                    else
                        menuManager.SetWhitePieceCaptured(4, true);
                    // Each result branch queues the result window and an ad and then sets
                    // sendResult; the clock stops and undo is locked even when the result was
                    // already sent.
                    if (!sendResult)
                    {
                        if (lastMove.Piece.Player.Colour == PlayerColourNames.White)
                            menuManager.SetGameResult("Black is in checkmate.\n<b>Player White wins!</b>");
                        else
                            menuManager.SetGameResult("White is in checkmate.\n<b>Player Black wins!</b>");
                        executeOnLateUpdate.Enqueue(() => { StartCoroutine(ShowGameResultWindow()); });
                        executeOnLateUpdate.Enqueue(() => { StartCoroutine(ShowInterstitial()); });
                        sendResult = true;
                    }
                    doTimer = false;
                    menuManager.LockUndo();
                    break;
                case PlayerStatusNames.InStalemate:
                    chessManager.InStalemate();
                    if (!sendResult)
                    {
                        if (lastMove.Piece.Player.Colour == PlayerColourNames.White)
                            menuManager.SetGameResult("Black to move is in stalemate.\n<b>No Players win!</b>");
                        else
                            menuManager.SetGameResult("White to move is in stalemate.\n<b>No Players win!</b>");
                        executeOnLateUpdate.Enqueue(() => { StartCoroutine(ShowGameResultWindow()); });
                        executeOnLateUpdate.Enqueue(() => { StartCoroutine(ShowInterstitial()); });
                        sendResult = true;
                    }
                    doTimer = false;
                    menuManager.LockUndo();
                    break;
            }
            // Repetition is checked before the fifty-move rule; either draw stops the game in
            // ChessManager.
            if (!continueDraw)
            {
                if (threeMoveRepetition > 3)
                {
                    if (!sendResult)
                    {
                        chessManager.StopGame();
                        menuManager.SetGameResult("Draw by threefold repetition.\n<b>No Players win!</b>");
                        executeOnLateUpdate.Enqueue(() => { StartCoroutine(ShowGameResultWindow()); });
                        executeOnLateUpdate.Enqueue(() => { StartCoroutine(ShowInterstitial()); });
                        sendResult = true;
                    }
                    doTimer = false;
                    menuManager.LockUndo();
                }
                else if (fiftyMoveDraw)
                {
                    if (!sendResult)
                    {
                        chessManager.StopGame();
                        menuManager.SetGameResult("Draw by fifty-move rule.\n<b>No Players win!</b>");
                        executeOnLateUpdate.Enqueue(() => { StartCoroutine(ShowGameResultWindow()); });
                        executeOnLateUpdate.Enqueue(() => { StartCoroutine(ShowInterstitial()); });
                        sendResult = true;
                    }
                    doTimer = false;
                    menuManager.LockUndo();
                }
            }

            // In a human-versus-human game without face-to-face seating, the view turns toward the
            // side now on move unless the camera is already moving.
            if (chessManager.resumed)
            {
                if (Game.PlayerWhite.Intellegence == PlayerIntellegenceNames.Human &&
                    Game.PlayerBlack.Intellegence == PlayerIntellegenceNames.Human)
                {
                    if (!isFaceToFace)
                    {
                        if (!cameraManager.onMove)
                            SwitchPlayerView(cameraManager.GetActiveCameraId());
                    }
                }
            }
            // Cleared so the same move is not processed again on the next frame.
            lastMove = null;
        }
        #endregion LAST MOVE

        else if (undo && !onMove)
        {
            // Undo is handled only when no new move is pending and no piece is animating; the view
            // then turns the same way as after a move.
            if (chessManager.resumed)
            {
                if (Game.PlayerWhite.Intellegence == PlayerIntellegenceNames.Human &&
                    Game.PlayerBlack.Intellegence == PlayerIntellegenceNames.Human)
                {
                    if (!isFaceToFace)
                    {
                        if (!cameraManager.onMove)
                            SwitchPlayerView(cameraManager.GetActiveCameraId());
                    }
                }
            }
            undo = false;
        }

        // History reaches the menu from Update, on the frame after the board change that rebuilt
        // it.
        if (sendHistory)
        {
            menuManager.SetMovesHistory(history);
            sendHistory = false;
        }
    }

    /// <summary>
    /// Waits a second, then picks the window variant: 1 for repetition, 2 for the fifty-move rule,
    /// the default for checkmate or stalemate.
    /// </summary>
    IEnumerator ShowGameResultWindow()
    {
        yield return new WaitForSeconds(1f);
        if (threeMoveRepetition > 3)
            menuManager.ShowGameResult(1);
        else if (fiftyMoveDraw)
            menuManager.ShowGameResult(2);
        else
            menuManager.ShowGameResult();
    }

    /// <summary>
    /// After 2 seconds, shows an ad that has loaded; otherwise it only starts loading one, which a
    /// later call can show.
    /// </summary>
    private IEnumerator ShowInterstitial()
    {
        yield return new WaitForSeconds(2f);
        if (Interstitial != null && Interstitial.IsLoaded())
            Interstitial.Show();
        else
            RequestInterstitial();
    }

    /// <summary>
    /// Replaces Interstitial with a new ad object and starts loading it with a default request.
    /// </summary>
    private void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        Interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        Interstitial.LoadAd(request);

    }

    /// <summary>
    /// Runs for the life of the component; while doTimer is false it only polls once a second, so
    /// the clock resumes within a second of being enabled.
    /// </summary>
    IEnumerator Timer()
    {
        while (true)
        {
            while (doTimer)
            {
                ShowTimers();
                yield return new WaitForSeconds(1f);
                timer++;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    void ShowTimers()
    {
        // Player clocks include hours; the middle clock, time since the last move, shows only
        // minutes and seconds.
        string hms = TimerToString(whiteTimer, true) + "      " + TimerToString(timer, false) + "     " + TimerToString(blackTimer, true);
        menuManager.ShowTimers(hms);
    }

    string TimerToString(int t, bool bh)
    {
        // For t = 3725: h = 1, m = 2, s = 5, giving "01:02:05" with hours or "02:05" without;
        // minutes wrap at 60 but hours do not.
        int h = (t / 3600);
        int m = (t / 60) % 60;
        int s = t % 60;

        string str = string.Empty;

        if (bh)
        {
            if (h < 10)
                str = str + "0";
            str = str + h.ToString() + ":";
        }

        if (m < 10)
            str = str + "0";
        str = str + m.ToString() + ":";

        if (s < 10)
            str = str + "0";
        str = str + s.ToString();

        return str;
    }
    #endregion COROUTINES

    #region EVENT HANDLERS
    /// <summary>
    /// Paired with Game_PieceOnMove: onMove stays true from a piece's departure until it lands.
    /// </summary>
    private void Game_PiecePositionChanged()
    {
        onMove = false;
    }

    private void Game_PieceOnMove()
    {
        onMove = true;
    }

    /// <summary>
    /// At most one entry is copied per event, so moves grows in step with Game.MoveHistory.
    /// </summary>
    private void Game_BoardPositionChanged()
    {
        if (movesCount < Game.MoveHistory.Count)
            moves.Add(Game.MoveHistory[movesCount++]);

        history = string.Empty;
        whiteTimer = 0;
        blackTimer = 0;
        doTimer = false;
        timer = 0;
        threeMoveRepetition = 0;

        // The whole history text, both clocks and the repetition count are rebuilt from
        // Game.MoveHistory on every board change. They are rebuilt rather than added to, so an
        // undo that shortens the history comes out right as well.
        if (Game.MoveHistory.Count > 0)
        {
            for (int i = 0; i < Game.MoveHistory.Count; i++)
            {
                // threeMoveRepetition counts the flagged moves of the history.
                if (Game.MoveHistory[i].IsThreeMoveRepetition)
                    threeMoveRepetition++;
                if (Game.MoveHistory[i].IsFiftyMoveDraw)
                    fiftyMoveDraw = true;

                // Even indexes start a numbered entry at the front; odd indexes add the reply
                // before the first '|', which ends the newest entry. For e4, e5, Nf3 with MoveNo 1
                // and 2: "1. e4|", then "1. e4 e5|", then "2. Nf3|1. e4 e5|".
                if (i % 2 == 0)
                    history = Game.MoveHistory[i].MoveNo + ". " + Game.MoveHistory[i].Description + "|" + history;
                else
                    history = history.Insert(history.IndexOf('|'), " " + Game.MoveHistory[i].Description);
                // Each side's clock ends at the time stamp of its latest move in the history.
                if (Game.MoveHistory[i].Piece.Player.Colour == PlayerColourNames.White)
                    whiteTimer = (int)Game.MoveHistory[i].TimeStamp.TotalSeconds;
                else
                    blackTimer = (int)Game.MoveHistory[i].TimeStamp.TotalSeconds;
            }
            // The clock restarts only when at least one move exists; an empty history just redraws
            // the zeroed clocks.
            doTimer = true;
        }
        else
            ShowTimers();

        sendHistory = true;
    }
    #endregion EVENT HANDLERS

    #region PUBLIC METHODS
    /* --- Public methods */
    public void UndoMove()
    {
        // Plies to take back: one between two humans, two against the computer so the human is on
        // move again, none when both sides are computer.
        int movesToUndo = 0;

        if (Game.PlayerWhite.Intellegence == PlayerIntellegenceNames.Human &&
            Game.PlayerBlack.Intellegence == PlayerIntellegenceNames.Human)
        {
            movesToUndo++;
        }
        else if (Game.PlayerWhite.Intellegence == PlayerIntellegenceNames.Human &&
            Game.PlayerBlack.Intellegence == PlayerIntellegenceNames.Computer)
        {
            movesToUndo += 2;
        }
        else if (Game.PlayerWhite.Intellegence == PlayerIntellegenceNames.Computer &&
            Game.PlayerBlack.Intellegence == PlayerIntellegenceNames.Human)
        {
            movesToUndo += 2;
        }

        bool undoDone = false;

        for (int i = 0; i < movesToUndo; i++)
        {
            // Stops taking back plies once the local lists or the processed count reach zero.
            if (moves.Count != 0 && movesCount != 0 && count != 0)
            {
                // ChessManager returns a piece identifier code; a code above 0 clears that piece
                // from the captured display.
                int pieceValue = chessManager.UndoMove();
                if (pieceValue > 0)
                {
                    if (pieceValue < 16)
                        menuManager.SetWhitePieceCaptured(pieceValue, false);
                    else
                        menuManager.SetBlackPieceCaptured((pieceValue - 16), false);
                }
                // Both counters step back together and the last copied move is removed, keeping
                // moves, movesCount and count aligned with the shortened history.
                count--; movesCount--;
                moves.RemoveAt(movesCount);

                undoDone = true;
            }
        }

        undo = undoDone;
    }

    /// <summary>
    /// Replays the current level and player types, ignoring pending choices made through the
    /// SetPlayer methods.
    /// </summary>
    public void RestartLevel()
    {
        StartNewLevel(Game.DifficultyLevel, Game.PlayerWhite.Intellegence, Game.PlayerBlack.Intellegence);
    }

    /// <summary>
    /// Uses the pending player types set through the SetPlayer methods.
    /// </summary>
    public void StartNewLevel(float level)
    {
        StartNewLevel(level, PlayerWhiteIntellegence, PlayerBlackIntellegence);
    }

    public void StartNewLevel(float level, PlayerIntellegenceNames playerWhite, PlayerIntellegenceNames playerBlack)
    {
        // Dropping the ad makes the queued ShowInterstitial request a new one.
        Interstitial = null;
        executeOnLateUpdate.Enqueue(() => { StartCoroutine(ShowInterstitial()); });

        if (chessManager != null)
        {
            sendResult = false;
            count = 0; movesCount = 0;
            moves.Clear();
            lastMove = null;
            // Clears every captured-piece slot, using the same below-16 split as Update.
            Array values = Enum.GetValues(typeof(PieceIdentifierCodes));
            foreach (PieceIdentifierCodes pic in values)
            {
                int pieceID = (int)pic;
                if (pieceID < 16)
                    menuManager.SetWhitePieceCaptured(pieceID, false);
                else
                    menuManager.SetBlackPieceCaptured((pieceID - 16), false);
            }

            this.menuManager.SetLevelCaption("Level " + level);

            // The engine gets the level truncated to an int, while the caption shows the float as
            // given.
            chessManager.StartNewGame((int)level, playerWhite, playerBlack);

            if (Game.PlayerWhite.Intellegence == PlayerIntellegenceNames.Human)
                menuManager.SetPlayerWhiteAsHuman();
            else
                menuManager.SetPlayerWhiteAsComputer();
            if (Game.PlayerBlack.Intellegence == PlayerIntellegenceNames.Human)
                menuManager.SetPlayerBlackAsHuman();
            else
                menuManager.SetPlayerBlackAsComputer();

            // A human White is moved from an even camera id to the odd id below it, otherwise a
            // human Black from an odd id to the even one above; White wins when both are human.
            if (playerWhite == PlayerIntellegenceNames.Human)
            {
                int camId = this.cameraManager.GetActiveCameraId();
                if (camId % 2 == 0)
                    this.menuManager.SetActiveCameraId(camId - 1);
            }
            else if (playerBlack == PlayerIntellegenceNames.Human)
            {
                int camId = this.cameraManager.GetActiveCameraId();
                if (camId % 2 == 1)
                    this.menuManager.SetActiveCameraId(camId + 1);
            }
            

            this.menuManager.SetPlayerPositionButton();

            // Resets the same state as Game_BoardPositionChanged, plus the draw flags, which that
            // handler does not clear.
            history = string.Empty;
            whiteTimer = 0;
            blackTimer = 0;
            timer = 0;
            doTimer = false;
            ShowTimers();
            sendHistory = true;

            threeMoveRepetition = 0;
            fiftyMoveDraw = false;
            continueDraw = false;
        }
    }

    /// <summary>
    /// Lets play go on after a draw. The clock, undo and result flag are restored only if a human
    /// plays and neither side is checkmated or stalemated.
    /// </summary>
    public void ContinueTheDraw()
    {
        continueDraw = true;
        chessManager.ResumeGame();

        if (Game.PlayerWhite.Intellegence == PlayerIntellegenceNames.Human ||
            Game.PlayerBlack.Intellegence == PlayerIntellegenceNames.Human)
        {
            if (Game.PlayerBlack.Status != PlayerStatusNames.InCheckMate &&
                Game.PlayerBlack.Status != PlayerStatusNames.InStalemate &&
                Game.PlayerWhite.Status != PlayerStatusNames.InCheckMate &&
                Game.PlayerWhite.Status != PlayerStatusNames.InStalemate)
            {
                doTimer = true;
                menuManager.UnlockUndo();
                sendResult = false;
            }
        }
    }

    public void NextPieces (Dictionary<int, GameObject> pieces)
    {
        foreach (PiecesFactory pf in piecesFactory)
            pf.NextMeshRev(pieces);
    }

    /// <summary>
    /// Every factory switches, then the first factory serves as the reference: its current mesh set
    /// is copied into ChessManager and its meshID returned.
    /// </summary>
    public int SwitchPieces(int id)
    {
        foreach (PiecesFactory pf in piecesFactory)
            pf.SwitchMesh(id);
        chessManager.meshBishop = piecesFactory[0].meshs[piecesFactory[0].meshID].bishop;
        chessManager.meshKnight = piecesFactory[0].meshs[piecesFactory[0].meshID].knight;
        chessManager.meshPawn = piecesFactory[0].meshs[piecesFactory[0].meshID].pawn;
        chessManager.meshQueen = piecesFactory[0].meshs[piecesFactory[0].meshID].queen;
        chessManager.meshRook = piecesFactory[0].meshs[piecesFactory[0].meshID].rook;
        return piecesFactory[0].meshID;
    }

    /// <summary>
    /// Returns the new square texture index chosen by SquaresFactory; NextBoards does the same for
    /// the board texture.
    /// </summary>
    public int NextSquares()
    {
        return this.squaresFactory.NextSquareTexture();
    }

    public int NextBoards()
    {
        return this.squaresFactory.NextBoardTexture();
    }

    /// <summary>
    /// Same as SwitchPieces with an explicit mesh id and no return value.
    /// </summary>
    public void SetPieces(int meshID)
    {
        foreach (PiecesFactory pf in piecesFactory)
            pf.SetMesh(meshID);
        chessManager.meshBishop = piecesFactory[0].meshs[piecesFactory[0].meshID].bishop;
        chessManager.meshKnight = piecesFactory[0].meshs[piecesFactory[0].meshID].knight;
        chessManager.meshPawn = piecesFactory[0].meshs[piecesFactory[0].meshID].pawn;
        chessManager.meshQueen = piecesFactory[0].meshs[piecesFactory[0].meshID].queen;
        chessManager.meshRook = piecesFactory[0].meshs[piecesFactory[0].meshID].rook;
    }

    public void SetSquares(int squareTextureID)
    {
        this.squaresFactory.SetSquareTexture(squareTextureID);
    }

    public void SetBoards(int boardTextureID)
    {
        this.squaresFactory.SetBoardTexture(boardTextureID);
    }
    #endregion PUBLIC METHODS
}
