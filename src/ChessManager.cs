/*
 * Animates a chess game in the Unity scene from the move history of the static Game model, and
 * starts the computer's turn with either the model's own search or a Stockfish search. Each
 * BoardPositionChanged from Game copies the new history entry into a queue. Update plays that
 * queue one move per animation: it castles in two phases, king then rook, moves captured pieces to
 * side slots and swaps promoted meshes. UndoMove rewinds the model and feeds a second queue, which
 * Update plays backward before any forward move. InitializeGameObjects must run after a game
 * starts or loads, since it builds the square and piece lookups, the king references and the mesh
 * templates that Update reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ChessEngine.Model.AI;
using System.IO;

using ChessEngine.Model;
using PieceIdentifierCodes = ChessEngine.Model.Piece.PieceIdentifierCodes;
using PieceNames = ChessEngine.Model.Piece.PieceNames;
using PlayerIntellegenceNames = ChessEngine.Model.Player.PlayerIntellegenceNames;
using PlayerStatusNames = ChessEngine.Model.Player.PlayerStatusNames;
using PlayerColourNames = ChessEngine.Model.Player.PlayerColourNames;

public class ChessManager : MonoBehaviour
{
    /// <summary>
    /// While false, queued moves are sent to MoveTo with a third argument of false. Update sets it
    /// true once the forward queue drains, and InitializeGameObjects sets the Stockfish depth only
    /// when it is true.
    /// </summary>
    public bool resumed = false;
    /// <summary>
    /// When false, a captured piece's renderer is turned off as it reaches its slot and back on
    /// when the capture is undone; pieces already captured keep their state when this changes.
    /// </summary>
    public bool showCapturedPieces = true;

    /// <summary>
    /// Index in moves of the next move Update animates. It rises when an animation starts, so it
    /// equals Game.MoveHistory.Count only once every recorded move has been started.
    /// </summary>
    private int count = 0;
    /// <summary>
    /// Number of Game.MoveHistory entries copied into moves; Chess_BoardPositionChanged reads the
    /// entry at this index and UndoMove steps it back.
    /// </summary>
    private int movesCount = 0;
    /// <summary>
    /// Index in undoMoves of the next undo to animate; it rises only after an undo, including its
    /// rook phase, has fully finished.
    /// </summary>
    private int undoCount = 0;
    private int undoMovesCount = 0;
    /// <summary>
    /// Set by StartNewGame so InitializeGameObjects restores the look of every piece and sends it
    /// back to its start square.
    /// </summary>
    private bool reset = false;
    /// <summary>
    /// aPiece and aSquare are the piece being animated and its target, kept across frames;
    /// FindPiece also returns its result through aPiece. The king objects are set by FindPiece and
    /// carry the check marks.
    /// </summary>
    private GameObject aPiece, aSquare, whiteKing, blackKing;
    /// <summary>
    /// Move being animated forward or backward; null when that direction is idle, which lets Update
    /// take the next queued entry.
    /// </summary>
    private Move move = null, undoMove = null;
    /// <summary>
    /// Set once MoveTo has been called for the current phase, so later frames only wait for arrival
    /// instead of calling it again.
    /// </summary>
    private bool onMove = false, undoOnMove = false;
    /// <summary>
    /// True during the rook phase of a castling animation in either direction; while set, Update
    /// keeps the rook and square chosen when the king arrived.
    /// </summary>
    private bool roque = false;
    /// <summary>
    /// Forward queue of model moves in history order; entries stay after they are animated, and
    /// UndoMove removes the last one.
    /// </summary>
    private List<Move> moves = new List<Move>();
    /// <summary>
    /// Undone moves in the order UndoMove recorded them; Update plays them from undoCount onward.
    /// </summary>
    private List<Move> undoMoves = new List<Move>();
    private Dictionary<string, GameObject> squares;
    private Dictionary<PieceIdentifierCodes, GameObject> pieces;
    /// <summary>
    /// Slots for captured pieces whose identifier code is 16 or more, used in order;
    /// nbWhitePiecesCaptured is the next free index and drops by one when such a capture is undone.
    /// </summary>
    private List<Vector3> whitePiecesCapturedPositions;
    private int nbWhitePiecesCaptured = 0;
    /// <summary>
    /// Slots for captured pieces whose identifier code is below 16, counted by
    /// nbBlackPiecesCaptured in the same way.
    /// </summary>
    private List<Vector3> blackPiecesCapturedPositions;
    private int nbBlackPiecesCaptured = 0;
    /// <summary>
    /// Promotion meshes. FindPiece overwrites them with the meshes of the scene's white queen-side
    /// rook, knight, bishop and queen and the first white pawn each time it maps those pieces.
    /// </summary>
    public Mesh meshQueen;
    public Mesh meshBishop;
    public Mesh meshKnight;
    public Mesh meshRook;
    public Mesh meshPawn;
    /// <summary>
    /// Game-over flag, set on checkmate, stalemate or StopGame; while set, Update starts no
    /// computer move and UndoMove does nothing.
    /// </summary>
    private bool eofg = false;

    // StockFish
    private StockFish.Engine stockFishEngine;
    private decimal stockFishMultiPV = 0;
    /// <summary>
    /// One less than the search depth sent to Stockfish, set by SetStockFishLevel.
    /// </summary>
    private decimal stockFishLevel = 0;
    /// <summary>
    /// Set when a Stockfish search is launched and cleared in Stockfish_BoardPositionChanged, so
    /// only one search runs at a time.
    /// </summary>
    private bool stockfishIsThinking = false;
    /// <summary>
    /// Set when Stockfish's answer can't be turned into a legal move; the next computer turn then
    /// uses Game.Think once and clears it.
    /// </summary>
    private bool stockfishInError = false;
    /// <summary>
    /// Rebuilt from the start position and the whole move history before each Stockfish search.
    /// </summary>
    private StockFish.Position pos;

    /// <summary>
    /// BoardPositionChanged is raised after a forward or undo animation fully ends; the other two
    /// re-raise the events of the child PiecesBehaviourScript objects.
    /// </summary>
    public delegate void GameEvent();
    public event GameEvent BoardPositionChanged;
    public event GameEvent PiecePositionChanged;
    public event GameEvent PieceOnMove;

    /// <summary>
    /// Passed to every PieceBehaviourScript.MoveTo call made here.
    /// </summary>
    public bool Jump
    {
        get;
        set;
    }
    /// <summary>
    /// Chooses Stockfish over Game.Think for the computer's moves, except for the first two plies
    /// and for one turn after a Stockfish error.
    /// </summary>
    public bool Stockfish
    {
        get;
        set;
    }
    /// <summary>
    /// Shortens Stockfish's search: for difficulty levels 1 to 80 the move time is divided by 40,
    /// and the depth becomes half the level rounded up.
    /// </summary>
    public bool Dummies
    {
        get;
        set;
    }

    /// <summary>
    /// Each Send method raises its event only if something subscribed, since invoking a null
    /// delegate would throw.
    /// </summary>
    public void SendBoardPositionChangeEvent()
    {
        if (BoardPositionChanged != null)
            BoardPositionChanged();
    }

    public void SendPiecePositionChangeEvent()
    {
        if (PiecePositionChanged != null)
            PiecePositionChanged();
    }

    public void SendPieceOnMoveEvent()
    {
        if (PieceOnMove != null)
            PieceOnMove();
    }

    /// <summary>
    /// Hooks this manager to the static events of StockFish.Search and Game, to both players'
    /// brains and to each child PiecesBehaviourScript, then fills the captured-piece slots.
    /// </summary>
    private void Awake()
    {
        // Stockfish reports each finished search through Search.BoardPositionChanged, handled by
        // Stockfish_BoardPositionChanged.
        StockFish.Search.BoardPositionChanged += new StockFish.Search.GameEvent(Stockfish_BoardPositionChanged);
        StockFish.Search.ThinkingBeginningEvent += Player_ThinkingBeginning;

        // The autosave file goes to persistentDataPath on mobile platforms and to the user's
        // documents folder elsewhere, set before any game is started or loaded here.
        if (UnityEngine.Application.isMobilePlatform)
        {
            Game.BackupGamePath = Path.Combine(UnityEngine.Application.persistentDataPath, "Autosave.chess");
        }
        else
        {
            Game.BackupGamePath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                                        "Autosave.chess");
        }

        // Every model move raises this; the handler only queues the move, and the animation
        // happens in Update.
        Game.BoardPositionChanged += new Game.GameEvent(Chess_BoardPositionChanged);
        Game.PlayerWhite.Brain.MoveConsideredEvent += new Brain.BrainEvent(Player_MoveConsidered);
        Game.PlayerBlack.Brain.MoveConsideredEvent += new Brain.BrainEvent(Player_MoveConsidered);
        Game.PlayerWhite.Brain.ThinkingBeginningEvent += new Brain.BrainEvent(Player_ThinkingBeginning);
        Game.PlayerBlack.Brain.ThinkingBeginningEvent += new Brain.BrainEvent(Player_ThinkingBeginning);

        // The column scripts' own events are forwarded through this manager's events.
        foreach (PiecesBehaviourScript columnPieces in base.GetComponentsInChildren<PiecesBehaviourScript>())
        {
            columnPieces.PiecePositionChanged += new PiecesBehaviourScript.GameEvent(Chess_PiecePositionChanged);
            columnPieces.PieceOnMove += new PiecesBehaviourScript.GameEvent(Chess_PieceOnMove);
        }

        // Two columns of eight slots, x at -11 then -10 and z from -7 up to 0, so the first
        // capture lands at (-11, 0, -7) and the ninth at (-10, 0, -7).
        whitePiecesCapturedPositions = new List<Vector3>();
        whitePiecesCapturedPositions.Add(new Vector3(-11.0f, 0.0f, -7.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-11.0f, 0.0f, -6.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-11.0f, 0.0f, -5.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-11.0f, 0.0f, -4.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-11.0f, 0.0f, -3.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-11.0f, 0.0f, -2.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-11.0f, 0.0f, -1.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-11.0f, 0.0f, 0.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-10.0f, 0.0f, -7.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-10.0f, 0.0f, -6.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-10.0f, 0.0f, -5.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-10.0f, 0.0f, -4.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-10.0f, 0.0f, -3.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-10.0f, 0.0f, -2.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-10.0f, 0.0f, -1.0f));
        whitePiecesCapturedPositions.Add(new Vector3(-10.0f, 0.0f, 0.0f));

        // Mirror image on the other side: x at 11 then 10, z from 7 down to 0.
        blackPiecesCapturedPositions = new List<Vector3>();
        blackPiecesCapturedPositions.Add(new Vector3(11.0f, 0.0f, 7.0f));
        blackPiecesCapturedPositions.Add(new Vector3(11.0f, 0.0f, 6.0f));
        blackPiecesCapturedPositions.Add(new Vector3(11.0f, 0.0f, 5.0f));
        blackPiecesCapturedPositions.Add(new Vector3(11.0f, 0.0f, 4.0f));
        blackPiecesCapturedPositions.Add(new Vector3(11.0f, 0.0f, 3.0f));
        blackPiecesCapturedPositions.Add(new Vector3(11.0f, 0.0f, 2.0f));
        blackPiecesCapturedPositions.Add(new Vector3(11.0f, 0.0f, 1.0f));
        blackPiecesCapturedPositions.Add(new Vector3(11.0f, 0.0f, 0.0f));
        blackPiecesCapturedPositions.Add(new Vector3(10.0f, 0.0f, 7.0f));
        blackPiecesCapturedPositions.Add(new Vector3(10.0f, 0.0f, 6.0f));
        blackPiecesCapturedPositions.Add(new Vector3(10.0f, 0.0f, 5.0f));
        blackPiecesCapturedPositions.Add(new Vector3(10.0f, 0.0f, 4.0f));
        blackPiecesCapturedPositions.Add(new Vector3(10.0f, 0.0f, 3.0f));
        blackPiecesCapturedPositions.Add(new Vector3(10.0f, 0.0f, 2.0f));
        blackPiecesCapturedPositions.Add(new Vector3(10.0f, 0.0f, 1.0f));
        blackPiecesCapturedPositions.Add(new Vector3(10.0f, 0.0f, 0.0f));
    }

    /// <summary>
    /// The engine object is created in Start, after Awake has already subscribed to Search's
    /// events.
    /// </summary>
    private void Start()
    {
        stockFishEngine = new StockFish.Engine();
    }

    /// <summary>
    /// If Game.LoadBackup returns false, starts a fresh level-2 game with a human as White and the
    /// computer as Black. Either way the scene objects are then mapped to the model's board. After
    /// a successful load, resumed keeps its value.
    /// </summary>
    public void StartChess()
    {
        if (!Game.LoadBackup())
        {
            resumed = true;
            StartGame(2, PlayerIntellegenceNames.Human, PlayerIntellegenceNames.Computer);
            InitializeGameObjects();
        }
        else
        {
            InitializeGameObjects();
        }
    }

    /// <summary>
    /// reset makes InitializeGameObjects undo the previous game's visual changes and move each
    /// piece home, and resumed makes it set the Stockfish depth for the new level.
    /// </summary>
    public void StartNewGame(int difficultyLevel, PlayerIntellegenceNames playerWhite, PlayerIntellegenceNames playerBlack)
    {
        reset = true;
        resumed = true;
        StartGame(difficultyLevel, playerWhite, playerBlack);
        InitializeGameObjects();
    }

    /// <summary>
    /// Runs two state machines each frame, undo first, then forward. Each takes the next queued
    /// entry when idle, calls MoveTo once, then waits until the piece's position equals the target
    /// square; castling adds a rook phase before the entry ends. When the forward queue is empty,
    /// it may start the computer's turn.
    /// </summary>
    private void Update()
    {
        if (undoMove != null)
        {
            // First frame of an undo phase. For the king or moved piece it picks the from square,
            // clears selections and restores any captured piece; in the rook phase, aPiece and
            // aSquare were already set when the king arrived.
            if (!undoOnMove)
            {
                if (!roque)
                {
                    aSquare = Squares[undoMove.From.Name];
                    aPiece = Pieces[undoMove.Piece.IdentifierCode];
                    // Clearing selections and their move hints keeps no highlight from the later
                    // position on the board once it steps back.
                    foreach (var piece in pieces)
                    {
                        if (piece.Value.GetComponent<PieceBehaviourScript>().Selected)
                        {
                            piece.Value.GetComponent<PieceBehaviourScript>().Selected = false;
                            piece.Value.GetComponent<PieceBehaviourScript>().HidePossibleMoves();
                        }
                    }

                    if (undoMove.PieceCaptured != null)
                    {
                        // The captured piece returns from the capture shrink of (0.6, 0.5, 0.6) to
                        // (0.9, 0.8, 0.9) and onto the move's target square. Its side's counter
                        // drops, so the next capture on that side reuses the slot.
                        int id = (int)undoMove.PieceCaptured.IdentifierCode;

                        Pieces[undoMove.PieceCaptured.IdentifierCode].transform.localScale = new Vector3(0.9f, 0.8f, 0.9f);

                        // Back to its position
                        if (id < 16)
                        {
                            Pieces[undoMove.PieceCaptured.IdentifierCode].transform.position = Squares[undoMove.To.Name].transform.position;
                            nbBlackPiecesCaptured--;
                        }
                        else
                        {
                            Pieces[undoMove.PieceCaptured.IdentifierCode].transform.position = Squares[undoMove.To.Name].transform.position;
                            nbWhitePiecesCaptured--;
                        }

                        // Matters only when captures are hidden: the renderer turned off at
                        // capture is turned back on.
                        if (!showCapturedPieces)
                            Pieces[undoMove.PieceCaptured.IdentifierCode].GetComponent<Renderer>().enabled = true;
                    }

                    // Restore the pawn mesh of an undone promotion
                    if (undoMove.Piece.Name == PieceNames.Pawn)
                    {
                        // A pawn whose object tag no longer contains Pawn got a promoted mesh in
                        // Update; it gets the pawn mesh, collider and tag back.
                        if (!aPiece.tag.Contains("Pawn"))
                        {
                            aPiece.GetComponent<MeshFilter>().mesh = this.meshPawn;
                            aPiece.GetComponent<MeshCollider>().sharedMesh = this.meshPawn;
                            aPiece.tag = "Pawn";
                        }
                    }
                }

                // Back to the from square, or in the rook phase to the rook's corner.
                aPiece.GetComponent<PieceBehaviourScript>().MoveTo(aSquare, this.Jump);
                undoOnMove = true;
            }

            // When the king of an undone castling arrives, the rook phase starts. The target
            // square picks the rook and its corner, e.g. a king undone from g1 sends
            // WhiteKingsRook back to h1, and undoOnMove is cleared below so the next frame issues
            // its MoveTo.
            if (aPiece.transform.position == aSquare.transform.position)
            {
                if (undoMove.Description.Contains("O-O") && !roque)
                {
                    switch (undoMove.To.Name)
                    {
                        case "c1":
                            aPiece = Pieces[PieceIdentifierCodes.WhiteQueensRook];
                            aSquare = Squares["a1"];
                            break;
                        case "g1":
                            aPiece = Pieces[PieceIdentifierCodes.WhiteKingsRook];
                            aSquare = Squares["h1"];
                            break;
                        case "c8":
                            aPiece = Pieces[PieceIdentifierCodes.BlackQueensRook];
                            aSquare = Squares["a8"];
                            break;
                        case "g8":
                            aPiece = Pieces[PieceIdentifierCodes.BlackKingsRook];
                            aSquare = Squares["h8"];
                            break;
                    }

                    roque = true;
                }
                else
                {
                    // Check situation
                    if (Game.MoveHistory.Last != null)
                    {
                        switch (Game.MoveHistory.Last.Status)
                        {
                            case PlayerStatusNames.InCheck:
                                if (Game.MoveHistory.Last.Piece.Player.Colour == PlayerColourNames.Black)
                                    blackKing.GetComponent<PieceBehaviourScript>().InCheck = true;
                                else
                                    whiteKing.GetComponent<PieceBehaviourScript>().InCheck = true;
                                break;
                            default:
                                if (Game.MoveHistory.Last.Piece.Player.Colour == PlayerColourNames.Black)
                                    blackKing.GetComponent<PieceBehaviourScript>().InCheck = false;
                                else
                                    whiteKing.GetComponent<PieceBehaviourScript>().InCheck = false;
                                break;
                        }

                        switch (Game.MoveHistory.Last.EnemyStatus)
                        {
                            case PlayerStatusNames.InCheck:
                                if (Game.MoveHistory.Last.Piece.Player.Colour == PlayerColourNames.Black)
                                    whiteKing.GetComponent<PieceBehaviourScript>().InCheck = true;
                                else
                                    blackKing.GetComponent<PieceBehaviourScript>().InCheck = true;
                                break;
                            default:
                                if (Game.MoveHistory.Last.Piece.Player.Colour == PlayerColourNames.Black)
                                    whiteKing.GetComponent<PieceBehaviourScript>().InCheck = false;
                                else
                                    blackKing.GetComponent<PieceBehaviourScript>().InCheck = false;
                                break;
                        }
                    }

                    // End of the undo: the next frame may take the next queued undo, and
                    // BoardPositionChanged tells listeners the board is settled.
                    roque = false;
                    undoMove = null;
                    undoCount++;
                    SendBoardPositionChangeEvent();
                }

                // Cleared on every arrival so the next phase or entry calls MoveTo again.
                undoOnMove = false;
            }
        }
        else
        {
            // Idle: fetch the next recorded undo, if there is one.
            if (undoCount < this.undoMoves.Count)
            {
                try
                {
                    undoMove = undoMoves[undoCount];
                }
                catch (InvalidOperationException e)
                {
                    Debug.Log(e);
                }
            }
        }

        if (move != null)
        {
            if (!onMove)
            {
                // A new entry sets the piece and target and advances count. In the rook phase,
                // roque keeps the rook picked when the king arrived, and count stays put.
                if (!roque && count < Game.MoveHistory.Count)
                {
                    Debug.Log("Move: " + move.Piece.Name.ToString() + " " + move.Description);
                    aSquare = Squares[move.To.Name];
                    aPiece = Pieces[move.Piece.IdentifierCode];

                    count++;
                }

                // Until the replay of queued moves finishes, resumed is false and MoveTo gets a
                // third argument of false.
                if (!this.resumed)
                    aPiece.GetComponent<PieceBehaviourScript>().MoveTo(aSquare, this.Jump, false);
                else
                    aPiece.GetComponent<PieceBehaviourScript>().MoveTo(aSquare, this.Jump);

                onMove = true;
            }

            // On arrival: hide every piece's move hints, park a captured piece, update the king
            // marks, swap a promoted mesh, then either start a castling's rook phase or end the
            // move.
            if (aPiece.transform.position == aSquare.transform.position)
            {
                // Hide hints for possible moves
                foreach (var piece in pieces)
                {
                    piece.Value.GetComponent<PieceBehaviourScript>().HidePossibleMoves();
                }

                // The captured piece shrinks by 0.3 on each axis, from (0.9, 0.8, 0.9) to (0.6,
                // 0.5, 0.6), and takes its side's next slot; a code below 16 takes
                // blackPiecesCapturedPositions[nbBlackPiecesCaptured], then that counter rises by
                // one.
                if (move.PieceCaptured != null)
                {
                    int id = (int)move.PieceCaptured.IdentifierCode;
                    Pieces[move.PieceCaptured.IdentifierCode].GetComponent<PieceBehaviourScript>().Selected = false;
                    Pieces[move.PieceCaptured.IdentifierCode].transform.localScale += new Vector3(-0.3f, -0.3f, -0.3f);

                    // Move to its captured position
                    if (id < 16)
                    {
                        Pieces[move.PieceCaptured.IdentifierCode].transform.position = blackPiecesCapturedPositions[nbBlackPiecesCaptured++];
                    }
                    else
                    {
                        Pieces[move.PieceCaptured.IdentifierCode].transform.position = whitePiecesCapturedPositions[nbWhitePiecesCaptured++];
                    }

                    if (!showCapturedPieces)
                        Pieces[move.PieceCaptured.IdentifierCode].GetComponent<Renderer>().enabled = false;
                }

                // Check mate situation
                switch (move.Status)
                {
                    // Status belongs to the mover and EnemyStatus to the other side; a checkmate
                    // on either sets eofg, which stops further computer turns and undos.
                    case PlayerStatusNames.InCheck:
                        if (move.Piece.Player.Colour == PlayerColourNames.Black)
                            blackKing.GetComponent<PieceBehaviourScript>().InCheck = true;
                        else
                            whiteKing.GetComponent<PieceBehaviourScript>().InCheck = true;
                        break;
                    case PlayerStatusNames.InCheckMate:
                        if (move.Piece.Player.Colour == PlayerColourNames.Black)
                            blackKing.GetComponent<PieceBehaviourScript>().InCheckMate = true;
                        else
                            whiteKing.GetComponent<PieceBehaviourScript>().InCheckMate = true;
                        eofg = true;
                        break;
                    default:
                        if (move.Piece.Player.Colour == PlayerColourNames.Black)
                            blackKing.GetComponent<PieceBehaviourScript>().InCheck = false;
                        else
                            whiteKing.GetComponent<PieceBehaviourScript>().InCheck = false;
                        break;
                }

                switch (move.EnemyStatus)
                {
                    case PlayerStatusNames.InCheck:
                        if (move.Piece.Player.Colour == PlayerColourNames.Black)
                            whiteKing.GetComponent<PieceBehaviourScript>().InCheck = true;
                        else
                            blackKing.GetComponent<PieceBehaviourScript>().InCheck = true;
                        break;
                    case PlayerStatusNames.InCheckMate:
                        if (move.Piece.Player.Colour == PlayerColourNames.Black)
                            whiteKing.GetComponent<PieceBehaviourScript>().InCheckMate = true;
                        else
                            blackKing.GetComponent<PieceBehaviourScript>().InCheckMate = true;
                        eofg = true;
                        break;
                    default:
                        if (move.Piece.Player.Colour == PlayerColourNames.Black)
                            whiteKing.GetComponent<PieceBehaviourScript>().InCheck = false;
                        else
                            blackKing.GetComponent<PieceBehaviourScript>().InCheck = false;
                        break;
                }

                // Runs only when the piece reports HasBeenPromoted and the move IsPromotion. A
                // case skips the swap when the target mesh's name already contains the object's
                // tag; otherwise it changes mesh, collider and tag together, so the undo path can
                // spot a promoted pawn by its tag.
                if (move.Piece.HasBeenPromoted && move.IsPromotion())
                {
                    switch (move.Piece.Name)
                    {
                        case PieceNames.Queen:
                            if (!this.meshQueen.name.Contains(aPiece.tag))
                            {
                                aPiece.GetComponent<MeshFilter>().mesh = this.meshQueen;
                                aPiece.GetComponent<MeshCollider>().sharedMesh = this.meshQueen;
                                aPiece.tag = "Queen";
                            }
                            break;
                        case PieceNames.Bishop:
                            if (!this.meshBishop.name.Contains(aPiece.tag))
                            {
                                aPiece.GetComponent<MeshFilter>().mesh = this.meshBishop;
                                aPiece.GetComponent<MeshCollider>().sharedMesh = this.meshBishop;
                                aPiece.tag = "Bishop";
                            }
                            break;
                        case PieceNames.Knight:
                            if (!this.meshKnight.name.Contains(aPiece.tag))
                            {
                                aPiece.GetComponent<MeshFilter>().mesh = this.meshKnight;
                                aPiece.GetComponent<MeshCollider>().sharedMesh = this.meshKnight;
                                aPiece.tag = "Knight";
                            }
                            break;
                        case PieceNames.Rook:
                            if (!this.meshRook.name.Contains(aPiece.tag))
                            {
                                aPiece.GetComponent<MeshFilter>().mesh = this.meshRook;
                                aPiece.GetComponent<MeshCollider>().sharedMesh = this.meshRook;
                                aPiece.tag = "Rook";
                            }
                            break;
                    }
                }

                // When the king of a castling arrives, the king's target square picks the rook and
                // its destination, e.g. a king on g1 sends WhiteKingsRook to f1; roque stays set
                // until the rook arrives.
                if (move.Description.Contains("O-O") && !roque)
                {
                    switch (move.To.Name)
                    {
                        case "c1":
                            aPiece = Pieces[PieceIdentifierCodes.WhiteQueensRook];
                            aSquare = Squares["d1"];
                            break;
                        case "g1":
                            aPiece = Pieces[PieceIdentifierCodes.WhiteKingsRook];
                            aSquare = Squares["f1"];
                            break;
                        case "c8":
                            aPiece = Pieces[PieceIdentifierCodes.BlackQueensRook];
                            aSquare = Squares["d8"];
                            break;
                        case "g8":
                            aPiece = Pieces[PieceIdentifierCodes.BlackKingsRook];
                            aSquare = Squares["f8"];
                            break;
                    }

                    roque = true;
                }
                else
                {
                    // Move finished: move becomes null so the next frame takes moves[count].
                    roque = false;
                    move = null;
                    SendBoardPositionChangeEvent();
                }

                onMove = false;
            }
        }
        else
        {
            // Idle: take the next queued move, if any.
            if (count < moves.Count)
            {
                try
                {
                    move = moves[count];
                }
                catch (InvalidOperationException e)
                {
                    Debug.Log(e);
                }
            }
            else
            {
                // Resume the game
                if (!this.resumed)
                {
                    // The first time the queue drains while resumed is false, every column's speed
                    // is set to 15 and the game is marked resumed.
                    foreach (PiecesBehaviourScript columnPieces in base.GetComponentsInChildren<PiecesBehaviourScript>())
                    {
                        columnPieces.Speed = 15;
                    }

                    this.resumed = true;
                }

                // The computer moves only when it is to play, its brain is idle, every history
                // move has been animated, the game is not over and no undo is pending.
                if (Game.PlayerToPlay.Intellegence == PlayerIntellegenceNames.Computer &&
                    !Game.PlayerToPlay.Brain.IsThinking &&
                    count == Game.MoveHistory.Count &&
                    !eofg && undoMove == null)
                {
                    if (Stockfish)
                    {
                        // Without this check a new search would be launched on every frame while
                        // one is still running.
                        if (!this.stockfishIsThinking)
                        {
                            // The first two plies, and one turn after a Stockfish error, use the
                            // model's own search.
                            if (Game.MoveHistory.Count < 2 || stockfishInError)
                            {
                                Game.Think();
                                stockfishInError = false;
                            }
                            else
                            {
                                // The whole history goes as UCI long algebraic moves from the
                                // start position, e.g. "startpos moves e2e4 e7e5"; any promotion
                                // gets the suffix q.
                                string position = "startpos moves";
                                foreach (Move currentMove in Game.MoveHistory)
                                    position += " " + currentMove.From.Name + currentMove.To.Name + (currentMove.IsPromotion() ? "q" : string.Empty);

                                Debug.Log(position);

                                // The position starts from the standard start FEN, and
                                // Uci.position applies the move list to it.
                                pos = new StockFish.Position("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1", 0, StockFish.Engine.Threads.main());
                                Stack<string> sfStack = StockFish.Misc.CreateStack(position);
                                StockFish.Uci.position(pos, sfStack);

                                // calculate thinking time
                                decimal thinkingTime = Game.DifficultyLevel * 2 * 60 * 1000 * Game.DifficultyLevel / 16;
                                // dummy engines don't get the full time
                                if (Dummies)
                                    thinkingTime = thinkingTime * Math.Ceiling(Game.DifficultyLevel * .0125m) / 40;

                                // Level 4 with the 120-move clock StartGame sets: 4*2*60*1000*4/16
                                // = 120000, and dividing by 120 gives movetime 1000 ms. With
                                // Dummies, ceil(4*0.0125) = 1, so 120000/40 = 3000, then 25 ms.
                                thinkingTime /= Game.ClockMaxMoves;

                                // Depth is stockFishLevel + 1, which SetStockFishLevel sets from
                                // the level: the level itself, about half of it with Dummies.
                                position = "movetime " + Math.Round(thinkingTime) + " depth " + (stockFishLevel + 1);

                                Debug.Log(position);

                                sfStack = StockFish.Misc.CreateStack(position);
                                // Uci.go starts the search; its answer arrives later through
                                // Stockfish_BoardPositionChanged, which clears
                                // stockfishIsThinking.
                                StockFish.Uci.go(pos, sfStack);

                                this.stockfishIsThinking = true;
                            }
                        }
                    }
                    else
                        Game.Think();
                }
            }
        }
    }

    /// <summary>
    /// Stalemate is shown by setting InCheck on both kings; eofg then stops computer turns and
    /// undos.
    /// </summary>
    public void InStalemate()
    {
        blackKing.GetComponent<PieceBehaviourScript>().InCheck = true;
        whiteKing.GetComponent<PieceBehaviourScript>().InCheck = true;
        eofg = true;
    }

    /// <summary>
    /// Reads Stockfish's best move as two squares from its first four characters, e.g. "e7e8q"
    /// gives e7 and e8 and drops the letter. It plays the first legal move of the from piece to
    /// that square. A null, empty or "0000" answer, a missing piece or square, or no matching move
    /// sets stockfishInError; "(none)" plays nothing and sets no error.
    /// </summary>
    private void Stockfish_BoardPositionChanged()
    {
        if (!String.IsNullOrEmpty(StockFish.Search.BestMove) &&
            StockFish.Search.BestMove != "0000")
        {
            if (StockFish.Search.BestMove != "(none)")
            {
                string square1 = StockFish.Search.BestMove.Substring(0, 2);
                string square2 = StockFish.Search.BestMove.Substring(2, 2);

                ChessEngine.Model.Square currentSquare = ChessEngine.Model.Board.GetSquare(square1);
                ChessEngine.Model.Square newSquare = ChessEngine.Model.Board.GetSquare(square2);

                if (currentSquare != null && currentSquare.Piece != null && newSquare != null)
                {
                    // A local list, separate from the moves field that queues animations.
                    Moves moves = new Moves();
                    currentSquare.Piece.GenerateLegalMoves(moves);
                    bool found = false;

                    // Check if move is legal
                    foreach (Move currentMove in moves)
                    {
                        if (currentMove.To == newSquare)
                        {
                            Game.MakeAMove(currentMove.Name, currentMove.Piece, currentMove.To);
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        stockfishInError = true;
                    }
                }
                else
                    stockfishInError = true;
            }
        }
        else
        {
            stockfishInError = true;
        }

        this.stockfishIsThinking = false;
    }

    /// <summary>
    /// Copies one new history entry per event into the queue, from index movesCount; if the history
    /// is not longer than that, nothing is added.
    /// </summary>
    private void Chess_BoardPositionChanged()
    {
        if (movesCount < Game.MoveHistory.Count)
            moves.Add(Game.MoveHistory[movesCount++]);
    }
    private void Chess_PiecePositionChanged()
    {
        SendPiecePositionChangeEvent();
    }
    private void Chess_PieceOnMove()
    {
        SendPieceOnMoveEvent();
    }
    /// <summary>
    /// Subscribed in Awake; both handlers do nothing.
    /// </summary>
    private void Player_MoveConsidered()
    {
    }
    private void Player_ThinkingBeginning()
    {
    }
    /// <summary>
    /// Takes back the last model move and queues the entry then last in Game.MoveRedoList for
    /// backward animation. It returns that move's captured identifier code, or -1 when nothing was
    /// captured or no undo ran. It needs at least one started move and a game not over.
    /// </summary>
    public int UndoMove()
    {
        int pieceCapturedIdentifier = -1;

        if (count >= 1 && !eofg)
        {
            Game.UndoMove();

            if (Game.MoveRedoList.Last.PieceCaptured != null)
            {
                pieceCapturedIdentifier = (int)Game.MoveRedoList.Last.PieceCaptured.IdentifierCode;
            }

            undoMoves.Add(Game.MoveRedoList.Last);
            undoMovesCount++;
            // movesCount drops first so RemoveAt removes the last queued move, e.g. five entries
            // give movesCount 4 and remove moves[4]; count drops too so Update doesn't replay it.
            movesCount--;

            moves.RemoveAt(movesCount);
            count--;
        }

        return pieceCapturedIdentifier;
    }

    /// <summary>
    /// Keyed by square name such as "a1"; rebuilt by InitializeGameObjects.
    /// </summary>
    public Dictionary<string, GameObject> Squares
    {
        get
        {
            return squares;
        }
    }
    /// <summary>
    /// Keyed by identifier code; holds pieces on the board and pieces already captured.
    /// </summary>
    public Dictionary<PieceIdentifierCodes, GameObject> Pieces
    {
        get
        {
            return pieces;
        }
    }

    /// <summary>
    /// Returns the first selected piece met while enumerating the dictionary, or null if none is
    /// selected.
    /// </summary>
    public GameObject getSelectedPiece()
    {
        foreach (var piece in pieces)
        {
            if (piece.Value.GetComponent<PieceBehaviourScript>().Selected)
            {
                return piece.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Takes effect on later captures and undos only; no renderer changes here.
    /// </summary>
    public void ShowCapturedPieces(bool set)
    {
        showCapturedPieces = set;
    }

    public void StopGame()
    {
        eofg = true;
    }

    /// <summary>
    /// Reopens the game unless either player's status is checkmate or stalemate.
    /// </summary>
    public void ResumeGame()
    {
        this.eofg = false;

        if (Game.PlayerBlack.Status == PlayerStatusNames.InCheckMate ||
            Game.PlayerBlack.Status == PlayerStatusNames.InStalemate ||
            Game.PlayerWhite.Status == PlayerStatusNames.InCheckMate ||
            Game.PlayerWhite.Status == PlayerStatusNames.InStalemate)
            this.eofg = true;
    }

    /// <summary>
    /// Applies the settings to the static Game, starts a new model game with Game.New, then empties
    /// both queues and their counts. clockTime is in minutes, and the increment and fixed time per
    /// move are zero. count and undoCount are reset by InitializeGameObjects, which has to follow.
    /// </summary>
    private void StartGame(
        int difficultyLevel,
        int maximumSearchDepth,
        bool enablePondering,
        int clockMaxMoves,
        int clockTime,
        PlayerIntellegenceNames playerWhite,
        PlayerIntellegenceNames playerBlack)
    {
        // Default settings
        Game.DifficultyLevel = difficultyLevel;
        Game.EnablePondering = enablePondering;
        Game.ClockMaxMoves = clockMaxMoves;
        Game.ClockTime = new TimeSpan(0, clockTime, 0);
        Game.ClockIncrementPerMove = new TimeSpan();
        Game.ClockFixedTimePerMove = new TimeSpan();
        Game.MaximumSearchDepth = maximumSearchDepth;
        Game.UseRandomOpeningMoves = true;
        Game.PlayerWhite.Intellegence = playerWhite;
        Game.PlayerBlack.Intellegence = playerBlack;

        Game.New();

        // Reset the move history
        movesCount = 0;
        moves.Clear();
        undoMovesCount = 0;
        undoMoves.Clear();

        foreach (PiecesBehaviourScript columnPieces in base.GetComponentsInChildren<PiecesBehaviourScript>())
        {
            columnPieces.Speed = 15;
        }
    }

    /// <summary>
    /// Maps difficulty to depth and clock minutes. A level with no case gets depth = level and 2 ×
    /// level minutes, e.g. 5 gives depth 5 and 10 minutes. Levels 9 to 12 raise only the depth (10:
    /// depth 15, 20 minutes). Levels 13 to 16 use double the level for depth and fixed minutes (14:
    /// depth 28, 50 minutes). ClockMaxMoves is always 120.
    /// </summary>
    private void StartGame(int difficultyLevel, PlayerIntellegenceNames playerWhite, PlayerIntellegenceNames playerBlack)
    {
        bool enablePondering = false;
        int clockMaxMoves = 120;

        int movesToCrunch = difficultyLevel * 2;
        int maximumSearchDepth = difficultyLevel;
        switch (difficultyLevel)
        {
            case 9: maximumSearchDepth = 12; break;
            case 10: maximumSearchDepth = 15; break;
            case 11: maximumSearchDepth = 19; break;
            case 12: maximumSearchDepth = 22; break;
            case 13: movesToCrunch = 30; maximumSearchDepth = difficultyLevel * 2; break;
            case 14: movesToCrunch = 50; maximumSearchDepth = difficultyLevel * 2; break;
            case 15: movesToCrunch = 80; maximumSearchDepth = difficultyLevel * 2; break;
            case 16: movesToCrunch = 120; maximumSearchDepth = difficultyLevel * 2; break;
        }

        StartGame(difficultyLevel, maximumSearchDepth,
            enablePondering, clockMaxMoves, movesToCrunch,
            playerWhite, playerBlack);
    }

    /// <summary>
    /// Example: level 7 gives depth 7, or ceil(3.5) = 4 with Dummies; a level of 0 or below is
    /// clamped so the depth sent is 1.
    /// </summary>
    public void SetStockFishLevel()
    {
        // Search depth (stockFishLevel + 1) is the level, or half of it rounded up for the dummy
        // engines.
        stockFishLevel = Math.Max(0, (Dummies ? Math.Ceiling(Game.DifficultyLevel / 2m) : Game.DifficultyLevel) - 1);
    }

    /// <summary>
    /// Rebuilds the scene-to-model mapping for the current Game board. It clears animation state
    /// and capture counters and resets piece visuals if asked. Then it links each square object and
    /// piece object both ways and also registers captured pieces so undos can find them.
    /// Dictionary.Add throws if a piece code comes up twice.
    /// </summary>
    private void InitializeGameObjects()
    {
        // stockFishLevel follows the current difficulty only when resumed is set; otherwise it
        // keeps its previous value.
        if (this.resumed)
        {
            SetStockFishLevel();
        }

        // Reinitialyze the game
        eofg = false;
        count = 0;
        undoCount = 0;
        onMove = false;
        undoOnMove = false;
        roque = false;
        nbWhitePiecesCaptured = 0;
        nbBlackPiecesCaptured = 0;

        // Create search space vars
        squares = new Dictionary<string, GameObject>();
        pieces = new Dictionary<PieceIdentifierCodes, GameObject>();

        // Reset the Piece objects on the ChessBoard
        if (reset)
        {
            // Undoes visual leftovers of the last game: hidden captures, check marks, selection,
            // capture shrink and promoted meshes and tags.
            foreach (PiecesBehaviourScript columnPieces in base.GetComponentsInChildren<PiecesBehaviourScript>())
            {
                foreach (PieceBehaviourScript currentPiece in columnPieces.GetComponentsInChildren<PieceBehaviourScript>())
                {
                    currentPiece.GetComponent<Renderer>().enabled = true;
                    currentPiece.InCheckMate = false;
                    currentPiece.InCheck = false;
                    currentPiece.Selected = false;
                    // Same scale as an undone capture restores.
                    currentPiece.transform.localScale = new Vector3(0.9f, 0.8f, 0.9f);

                    if (currentPiece.Piece.Name == PieceNames.Pawn)
                    {
                        if (!currentPiece.tag.Contains("Pawn"))
                        {
                            currentPiece.GetComponent<MeshFilter>().mesh = this.meshPawn;
                            currentPiece.GetComponent<MeshCollider>().sharedMesh = this.meshPawn;
                            currentPiece.tag = "Pawn";
                        }
                    }
                }
            }
        }

        // Define squares and pieces positions
        for (int col = 0; col < 8; col++)
        {
            for (int row = 0; row < 8; row++)
            {
                // Squares are walked by column and row, and GameObject.Find looks each one up by
                // its name, so each square needs a scene object of that name or the next
                // GetComponent call fails.
                Square currentSquare = Board.GetSquare(col, row);

                string object_name = currentSquare.Name;
                aSquare = GameObject.Find(object_name);

                aSquare.GetComponent<SquareBehaviourScript>().Square = currentSquare;
                aSquare.GetComponent<SquareBehaviourScript>().Selected = false;

                Piece currentPiece = Board.GetPiece(col, row);

                if (currentPiece != null)
                {
                    // FindPiece leaves its result in aPiece, which the next lines read.
                    this.FindPiece(currentPiece.IdentifierCode);

                    aSquare.GetComponent<SquareBehaviourScript>().Piece = aPiece;
                    aPiece.GetComponent<PieceBehaviourScript>().Square = aSquare;
                    aPiece.GetComponent<PieceBehaviourScript>().Piece = currentPiece;
                    // Registered by code; on reset the piece is also sent back to this square with
                    // a third MoveTo argument of false.
                    pieces.Add(currentPiece.IdentifierCode, aPiece);

                    // Bring back to initial position
                    if (this.reset)
                        aPiece.GetComponent<PieceBehaviourScript>().MoveTo(aSquare, this.Jump, false);
                }

                squares.Add(currentSquare.Name, aSquare);
            }
        }

        // Captured pieces have no square but are registered so an undo can bring them back; they
        // are not moved to capture slots here, and the slot counters stay at zero.
        foreach (Piece currentPiece in Game.PlayerBlack.CapturedEnemyPieces)
        {
            this.FindPiece(currentPiece.IdentifierCode);

            aPiece.GetComponent<PieceBehaviourScript>().Piece = currentPiece;
            pieces.Add(currentPiece.IdentifierCode, aPiece);
        }

        foreach (Piece currentPiece in Game.PlayerWhite.CapturedEnemyPieces)
        {
            this.FindPiece(currentPiece.IdentifierCode);

            aPiece.GetComponent<PieceBehaviourScript>().Piece = currentPiece;
            pieces.Add(currentPiece.IdentifierCode, aPiece);
        }
    }

    /// <summary>
    /// Maps an identifier code to its scene object by a fixed name and stores it in aPiece. As side
    /// effects, it records both kings and takes the promotion meshes from the white queen-side
    /// pieces and the first white pawn. A code with no case leaves aPiece as it was.
    /// </summary>
    private void FindPiece(PieceIdentifierCodes code)
    {
        switch (code)
        {
            case PieceIdentifierCodes.WhiteQueensRook:
                aPiece = GameObject.Find("White_Rook_B");
                this.meshRook = aPiece.GetComponent<MeshFilter>().mesh;
                break;
            case PieceIdentifierCodes.WhiteQueensKnight:
                aPiece = GameObject.Find("White_Knight_W");
                this.meshKnight = aPiece.GetComponent<MeshFilter>().mesh;
                break;
            case PieceIdentifierCodes.WhiteQueensBishop:
                aPiece = GameObject.Find("White_Bishop_B");
                this.meshBishop = aPiece.GetComponent<MeshFilter>().mesh;
                break;
            case PieceIdentifierCodes.WhiteQueen:
                aPiece = GameObject.Find("White_Queen_W");
                this.meshQueen = aPiece.GetComponent<MeshFilter>().mesh;
                break;
            case PieceIdentifierCodes.WhiteKing:
                aPiece = GameObject.Find("White_King_B");
                whiteKing = aPiece;
                break;
            case PieceIdentifierCodes.WhiteKingsBishop:
                aPiece = GameObject.Find("White_Bishop_W");
                break;
            case PieceIdentifierCodes.WhiteKingsKnight:
                aPiece = GameObject.Find("White_Knight_B");
                break;
            case PieceIdentifierCodes.WhiteKingsRook:
                aPiece = GameObject.Find("White_Rook_W");
                break;
            case PieceIdentifierCodes.WhitePawn1:
                aPiece = GameObject.Find("White_Pawn_a");
                this.meshPawn = aPiece.GetComponent<MeshFilter>().mesh;
                break;
            case PieceIdentifierCodes.WhitePawn2:
                aPiece = GameObject.Find("White_Pawn_b");
                break;
            case PieceIdentifierCodes.WhitePawn3:
                aPiece = GameObject.Find("White_Pawn_c");
                break;
            case PieceIdentifierCodes.WhitePawn4:
                aPiece = GameObject.Find("White_Pawn_d");
                break;
            case PieceIdentifierCodes.WhitePawn5:
                aPiece = GameObject.Find("White_Pawn_e");
                break;
            case PieceIdentifierCodes.WhitePawn6:
                aPiece = GameObject.Find("White_Pawn_f");
                break;
            case PieceIdentifierCodes.WhitePawn7:
                aPiece = GameObject.Find("White_Pawn_g");
                break;
            case PieceIdentifierCodes.WhitePawn8:
                aPiece = GameObject.Find("White_Pawn_h");
                break;
            case PieceIdentifierCodes.BlackPawn1:
                aPiece = GameObject.Find("Black_Pawn_a");
                break;
            case PieceIdentifierCodes.BlackPawn2:
                aPiece = GameObject.Find("Black_Pawn_b");
                break;
            case PieceIdentifierCodes.BlackPawn3:
                aPiece = GameObject.Find("Black_Pawn_c");
                break;
            case PieceIdentifierCodes.BlackPawn4:
                aPiece = GameObject.Find("Black_Pawn_d");
                break;
            case PieceIdentifierCodes.BlackPawn5:
                aPiece = GameObject.Find("Black_Pawn_e");
                break;
            case PieceIdentifierCodes.BlackPawn6:
                aPiece = GameObject.Find("Black_Pawn_f");
                break;
            case PieceIdentifierCodes.BlackPawn7:
                aPiece = GameObject.Find("Black_Pawn_g");
                break;
            case PieceIdentifierCodes.BlackPawn8:
                aPiece = GameObject.Find("Black_Pawn_h");
                break;
            case PieceIdentifierCodes.BlackQueensRook:
                aPiece = GameObject.Find("Black_Rook_W");
                break;
            case PieceIdentifierCodes.BlackQueensKnight:
                aPiece = GameObject.Find("Black_Knight_B");
                break;
            case PieceIdentifierCodes.BlackQueensBishop:
                aPiece = GameObject.Find("Black_Bishop_W");
                break;
            case PieceIdentifierCodes.BlackQueen:
                aPiece = GameObject.Find("Black_Queen_B");
                break;
            case PieceIdentifierCodes.BlackKing:
                aPiece = GameObject.Find("Black_King_W");
                blackKing = aPiece;
                break;
            case PieceIdentifierCodes.BlackKingsBishop:
                aPiece = GameObject.Find("Black_Bishop_B");
                break;
            case PieceIdentifierCodes.BlackKingsKnight:
                aPiece = GameObject.Find("Black_Knight_W");
                break;
            case PieceIdentifierCodes.BlackKingsRook:
                aPiece = GameObject.Find("Black_Rook_B");
                break;
        }
    }
}
