// Stands in for the chess engine library the scripts call (namespaces ChessEngine.Model and
// ChessEngine.Model.AI): board, pieces, players, moves and the game. This side keeps the board;
// the legal moves and checks of a position are asked of the stockfish program (see UciProgram).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ChessEngine.Model.AI;
using static ChessEngine.Model.Move.MoveNames;
using static ChessEngine.Model.Player.PlayerStatusNames;

namespace ChessEngine.Model.AI
{
    public class Brain
    {
        public delegate void BrainEvent();
        public event BrainEvent MoveConsideredEvent, ThinkingBeginningEvent;
        public bool IsThinking { get; internal set; }
        internal void Raise(bool beginning) => (beginning ? ThinkingBeginningEvent : MoveConsideredEvent)?.Invoke();
    }
}

namespace ChessEngine.Model
{
    public class Square
    {
        internal int Col, Row;
        public string Name => "abcdefgh"[Col].ToString() + (Row + 1);
        /// <summary>0 for a light square, 1 for a dark one (a1 is dark).</summary>
        public int Colour => (Col + Row) % 2 == 0 ? 1 : 0;
        public Piece Piece { get; internal set; }
    }

    public class Piece
    {
        public enum PieceNames { King, Queen, Rook, Bishop, Knight, Pawn }
        /// <summary>White 0 to 15, black 16 to 31: the back rank from the queen's rook, then the pawns a to h.</summary>
        public enum PieceIdentifierCodes
        {
            WhiteQueensRook, WhiteQueensKnight, WhiteQueensBishop, WhiteQueen, WhiteKing, WhiteKingsBishop, WhiteKingsKnight, WhiteKingsRook,
            WhitePawn1, WhitePawn2, WhitePawn3, WhitePawn4, WhitePawn5, WhitePawn6, WhitePawn7, WhitePawn8,
            BlackQueensRook, BlackQueensKnight, BlackQueensBishop, BlackQueen, BlackKing, BlackKingsBishop, BlackKingsKnight, BlackKingsRook,
            BlackPawn1, BlackPawn2, BlackPawn3, BlackPawn4, BlackPawn5, BlackPawn6, BlackPawn7, BlackPawn8
        }
        public PieceNames Name { get; internal set; }
        public PieceIdentifierCodes IdentifierCode { get; internal set; }
        public Player Player { get; internal set; }
        public bool IsInPlay { get; internal set; } = true;
        public bool HasBeenPromoted { get; internal set; }
        internal Square Square;

        /// <summary>Adds this piece's legal moves (none when its side is not to move).</summary>
        public void GenerateLegalMoves(Moves moves)
        {
            if (IsInPlay && Player == Game.PlayerToPlay)
                foreach (string u in Game.Legal().Where(u => u.StartsWith(Square.Name)))
                    moves.Add(Game.NewMove(this, Board.GetSquare(u.Substring(2, 2)), u.Length == 5 ? Game.Promotion(u[4]) : Standard));
        }
    }

    public class Player
    {
        public enum PlayerIntellegenceNames { Human, Computer }
        public enum PlayerColourNames { White, Black }
        public enum PlayerStatusNames { Normal, InCheck, InCheckMate, InStalemate }
        public PlayerIntellegenceNames Intellegence { get; set; }
        public PlayerColourNames Colour { get; internal set; }
        public PlayerStatusNames Status { get; internal set; }
        public List<Piece> CapturedEnemyPieces { get; } = new List<Piece>();
        public Brain Brain { get; } = new Brain();
    }

    public class Move
    {
        public enum MoveNames { Standard, CastleKingSide, CastleQueenSide, EnPassent, PawnPromotionQueen, PawnPromotionRook, PawnPromotionBishop, PawnPromotionKnight }
        public MoveNames Name { get; internal set; }
        public Piece Piece { get; internal set; }
        public Square From { get; internal set; }
        public Square To { get; internal set; }
        public Piece PieceCaptured { get; internal set; }
        /// <summary>"O-O", "O-O-O", or e.g. "e2-e4", "Ng1xf3", "e7-e8=Q", with "+" or "#" after a check or mate.</summary>
        public string Description { get; internal set; }
        public int MoveNo { get; internal set; }
        /// <summary>Time the mover has used in the game so far, this move included.</summary>
        public TimeSpan TimeStamp { get; internal set; }
        /// <summary>Status of the mover after the move.</summary>
        public Player.PlayerStatusNames Status { get; internal set; }
        /// <summary>Status of the side that did not move: check, checkmate or stalemate.</summary>
        public Player.PlayerStatusNames EnemyStatus { get; internal set; }
        public bool IsThreeMoveRepetition { get; internal set; }
        public bool IsFiftyMoveDraw { get; internal set; }
        public bool IsPromotion() => Name >= PawnPromotionQueen;
        internal string Uci => From.Name + To.Name + (IsPromotion() ? "qrbn"[Name - PawnPromotionQueen].ToString() : "");
        internal string CastlingBefore;
        internal Square EnPassantBefore;
        internal int HalfMovesBefore;
    }

    public class Moves : List<Move>
    {
        public Move Last => Count > 0 ? this[Count - 1] : null;
    }

    public static class Board
    {
        internal static readonly Square[,] Squares = new Square[8, 8];
        static Board()
        {
            for (int c = 0; c < 8; c++)
                for (int r = 0; r < 8; r++)
                    Squares[c, r] = new Square { Col = c, Row = r };
        }
        /// <summary>col 0 to 7 is a to h, row 0 to 7 is 1 to 8.</summary>
        public static Square GetSquare(int col, int row) => Squares[col, row];
        public static Square GetSquare(string name) =>
            name != null && name.Length == 2 && name[0] >= 'a' && name[0] <= 'h' && name[1] >= '1' && name[1] <= '8' ? Squares[name[0] - 'a', name[1] - '1'] : null;
        public static Piece GetPiece(int col, int row) => Squares[col, row].Piece;
    }

    public static class Game
    {
        public delegate void GameEvent();
        /// <summary>Raised after each move and each undo.</summary>
        public static event GameEvent BoardPositionChanged;
        /// <summary>Autosave file: a settings line, then one line per move "e2e4 ticks" (UCI move, TimeStamp ticks).</summary>
        public static string BackupGamePath { get; set; }
        public static int DifficultyLevel { get; set; }
        public static int MaximumSearchDepth { get; set; }
        public static int ClockMaxMoves { get; set; }
        public static TimeSpan ClockTime { get; set; }
        public static TimeSpan ClockIncrementPerMove { get; set; }
        public static TimeSpan ClockFixedTimePerMove { get; set; }
        public static bool EnablePondering { get; set; }
        public static bool UseRandomOpeningMoves { get; set; }
        public static Player PlayerWhite { get; } = new Player { Colour = Player.PlayerColourNames.White };
        public static Player PlayerBlack { get; } = new Player { Colour = Player.PlayerColourNames.Black };
        public static Player PlayerToPlay { get; private set; }
        public static Moves MoveHistory { get; } = new Moves();
        /// <summary>Undone moves, the last undone at the end.</summary>
        public static Moves MoveRedoList { get; } = new Moves();

        static string castling;
        static Square enPassant;
        static int halfMoves, generation;
        static DateTime turnStart;
        static bool loading;
        // Position keys (FEN without the counters) from the start, one more after each move.
        static readonly List<string> keys = new List<string>();
        // The last position asked of stockfish and its answer.
        static string askedFen, askedKey;
        static List<string> legal;
        static bool inCheck;
        // The 32 pieces, kept from game to game: a new game puts each back as it started.
        static readonly Piece[] pieces = new Piece[32];

        static Game() => Reset();

        public static void New()
        {
            Reset();
            Save();
        }

        static void Reset()
        {
            generation++;
            foreach (Square s in Board.Squares)
                s.Piece = null;
            for (int i = 0; i < 32; i++)
            {
                int k = i % 16;
                Square s = Board.Squares[k % 8, i < 16 ? k / 8 : 7 - k / 8];
                Piece p = s.Piece = pieces[i] ??= new Piece { IdentifierCode = (Piece.PieceIdentifierCodes)i, Player = i < 16 ? PlayerWhite : PlayerBlack };
                p.Name = k < 8 ? (Piece.PieceNames)"KQRBNP".IndexOf("RNBQKBNR"[k]) : Piece.PieceNames.Pawn;
                p.IsInPlay = true;
                p.HasBeenPromoted = false;
                p.Square = s;
            }
            foreach (Player p in new[] { PlayerWhite, PlayerBlack })
            {
                p.Status = Normal;
                p.CapturedEnemyPieces.Clear();
                p.Brain.IsThinking = false;
            }
            PlayerToPlay = PlayerWhite;
            MoveHistory.Clear();
            MoveRedoList.Clear();
            castling = "KQkq";
            enPassant = null;
            halfMoves = 0;
            turnStart = DateTime.Now;
            keys.Clear();
            Ask();
            keys.Add(askedKey);
        }

        static string Fen()
        {
            var sb = new StringBuilder();
            for (int r = 7; r >= 0; r--)
            {
                int empty = 0;
                for (int c = 0; c < 8; c++)
                {
                    Piece p = Board.Squares[c, r].Piece;
                    if (p == null) { empty++; continue; }
                    if (empty > 0) sb.Append(empty);
                    empty = 0;
                    char l = "kqrbnp"[(int)p.Name];
                    sb.Append(p.Player == PlayerWhite ? char.ToUpper(l) : l);
                }
                if (empty > 0) sb.Append(empty);
                if (r > 0) sb.Append('/');
            }
            return sb + (PlayerToPlay == PlayerWhite ? " w " : " b ") + (castling == "" ? "-" : castling) + " "
                + (enPassant?.Name ?? "-") + " " + halfMoves + " " + (MoveHistory.Count / 2 + 1);
        }

        // Asks stockfish for the legal moves, the checkers and its FEN of the current position.
        static void Ask()
        {
            string fen = Fen();
            if (fen == askedFen) return;
            askedFen = fen;
            legal = new List<string>();
            foreach (string l in UciProgram.Rules.Ask("position fen " + fen + "\nd\ngo perft 1", "Nodes searched"))
            {
                int i = l.IndexOf(':');
                if (l.StartsWith("Checkers:")) inCheck = l.Substring(9).Trim() != "";
                else if (l.StartsWith("Fen: ")) askedKey = string.Join(" ", l.Substring(5).Split(' ').Take(4));
                else if ((i == 4 || i == 5) && l[0] >= 'a' && l[0] <= 'h') legal.Add(l.Substring(0, i));
            }
            // Queen promotions before the others, so the first move to a square promotes to a queen.
            legal = legal.OrderBy(u => u.Length == 5 && u[4] != 'q').ToList();
        }

        internal static List<string> Legal()
        {
            Ask();
            return legal;
        }

        internal static Move.MoveNames Promotion(char c) => PawnPromotionQueen + "qrbn".IndexOf(c);

        internal static Move NewMove(Piece p, Square to, Move.MoveNames name)
        {
            Square from = p.Square;
            var m = new Move { Piece = p, From = from, To = to, PieceCaptured = to.Piece, Name = Standard };
            if (p.Name == Piece.PieceNames.King && Math.Abs(to.Col - from.Col) == 2)
                m.Name = to.Col > from.Col ? CastleKingSide : CastleQueenSide;
            else if (p.Name == Piece.PieceNames.Pawn && to.Row % 7 == 0)
                m.Name = name >= PawnPromotionQueen ? name : PawnPromotionQueen;
            else if (p.Name == Piece.PieceNames.Pawn && to.Col != from.Col && to.Piece == null)
            {
                m.Name = EnPassent;
                m.PieceCaptured = Board.Squares[to.Col, from.Row].Piece;
            }
            return m;
        }

        static void Place(Piece p, Square s)
        {
            p.Square.Piece = null;
            s.Piece = p;
            p.Square = s;
        }

        // The rook of a castling: its corner square and the square it goes to.
        static (Square, Square) Rook(Move m) => m.Name == CastleKingSide
            ? (Board.Squares[7, m.From.Row], Board.Squares[5, m.From.Row])
            : (Board.Squares[0, m.From.Row], Board.Squares[3, m.From.Row]);

        /// <summary>Plays the move if it is legal; returns it, or null.</summary>
        public static Move MakeAMove(Move.MoveNames name, Piece piece, Square to)
        {
            if (piece == null || to == null || piece.Player != PlayerToPlay) return null;
            Move m = NewMove(piece, to, name);
            if (!Legal().Contains(m.Uci)) return null;
            Player me = PlayerToPlay, foe = me == PlayerWhite ? PlayerBlack : PlayerWhite;
            bool pawn = piece.Name == Piece.PieceNames.Pawn;
            m.CastlingBefore = castling;
            m.EnPassantBefore = enPassant;
            m.HalfMovesBefore = halfMoves;
            m.MoveNo = MoveHistory.Count / 2 + 1;
            DateTime now = DateTime.Now;
            m.TimeStamp = (MoveHistory.Count >= 2 ? MoveHistory[MoveHistory.Count - 2].TimeStamp : TimeSpan.Zero) + (now - turnStart);
            turnStart = now;
            m.Description = m.Name == CastleKingSide ? "O-O" : m.Name == CastleQueenSide ? "O-O-O"
                : (pawn ? "" : "KQRBNP"[(int)piece.Name].ToString()) + m.From.Name + (m.PieceCaptured != null ? "x" : "-") + m.To.Name
                  + (m.IsPromotion() ? "=" + "QRBN"[m.Name - PawnPromotionQueen] : "");

            if (m.PieceCaptured != null)
            {
                m.PieceCaptured.IsInPlay = false;
                m.PieceCaptured.Square.Piece = null;
                me.CapturedEnemyPieces.Add(m.PieceCaptured);
            }
            Place(piece, to);
            if (m.Name == CastleKingSide || m.Name == CastleQueenSide)
            {
                var (corner, next) = Rook(m);
                Place(corner.Piece, next);
            }
            if (m.IsPromotion())
            {
                piece.Name = (Piece.PieceNames)"KQRBNP".IndexOf("QRBN"[m.Name - PawnPromotionQueen]);
                piece.HasBeenPromoted = true;
            }
            foreach (string rule in new[] { "e1KQ", "h1K", "a1Q", "e8kq", "h8k", "a8q" })
                if (rule.StartsWith(m.From.Name) || rule.StartsWith(m.To.Name))
                    foreach (char c in rule.Substring(2))
                        castling = castling.Replace(c.ToString(), "");
            enPassant = pawn && Math.Abs(to.Row - m.From.Row) == 2 ? Board.Squares[to.Col, (to.Row + m.From.Row) / 2] : null;
            halfMoves = pawn || m.PieceCaptured != null ? 0 : halfMoves + 1;
            PlayerToPlay = foe;

            Ask();
            m.EnemyStatus = legal.Count == 0 ? (inCheck ? InCheckMate : InStalemate) : inCheck ? InCheck : Normal;
            m.Status = me.Status = Normal;
            foe.Status = m.EnemyStatus;
            m.Description += m.EnemyStatus == InCheckMate ? "#" : m.EnemyStatus == InCheck ? "+" : "";
            keys.Add(askedKey);
            m.IsThreeMoveRepetition = keys.Count(k => k == askedKey) >= 3;
            m.IsFiftyMoveDraw = halfMoves >= 100;
            MoveHistory.Add(m);
            MoveRedoList.Clear();
            Save();
            BoardPositionChanged?.Invoke();
            return m;
        }

        /// <summary>Takes back the last move and puts it at the end of MoveRedoList.</summary>
        public static void UndoMove()
        {
            Move m = MoveHistory.Last;
            if (m == null) return;
            generation++;
            MoveHistory.RemoveAt(MoveHistory.Count - 1);
            keys.RemoveAt(keys.Count - 1);
            Place(m.Piece, m.From);
            if (m.Name == CastleKingSide || m.Name == CastleQueenSide)
            {
                var (corner, next) = Rook(m);
                Place(next.Piece, corner);
            }
            if (m.IsPromotion())
            {
                m.Piece.Name = Piece.PieceNames.Pawn;
                m.Piece.HasBeenPromoted = false;
            }
            if (m.PieceCaptured != null)
            {
                m.PieceCaptured.IsInPlay = true;
                m.PieceCaptured.Square.Piece = m.PieceCaptured;
                m.Piece.Player.CapturedEnemyPieces.Remove(m.PieceCaptured);
            }
            castling = m.CastlingBefore;
            enPassant = m.EnPassantBefore;
            halfMoves = m.HalfMovesBefore;
            PlayerToPlay = m.Piece.Player;
            PlayerWhite.Status = PlayerBlack.Status = Normal;
            PlayerToPlay.Status = MoveHistory.Last?.EnemyStatus ?? Normal;
            turnStart = DateTime.Now;
            MoveRedoList.Add(m);
            Save();
            BoardPositionChanged?.Invoke();
        }

        /// <summary>
        /// Starts the computer's move for the side to play: stockfish searches on a background
        /// thread ("go depth MaximumSearchDepth", at most ClockTime / ClockMaxMoves), and its move
        /// is made on the frame loop, where Brain.IsThinking is cleared again. An undo, New or
        /// LoadBackup meanwhile drops the answer.
        /// </summary>
        public static void Think()
        {
            Player me = PlayerToPlay;
            if (me.Brain.IsThinking) return;
            me.Brain.IsThinking = true;
            me.Brain.Raise(true);
            int gen = generation;
            string position = "position fen " + Fen(), go = "go depth " + Math.Max(1, MaximumSearchDepth)
                + (ClockMaxMoves > 0 && ClockTime > TimeSpan.Zero ? " movetime " + (long)(ClockTime.TotalMilliseconds / ClockMaxMoves) : "");
            FrameQueue.Ensure();
            new Thread(() =>
            {
                string best = UciProgram.Search(position, go);
                FrameQueue.Post(() =>
                {
                    me.Brain.IsThinking = false;
                    if (gen != generation || best == null || best.Length < 4) return;
                    me.Brain.Raise(false);
                    MakeAMove(best.Length == 5 ? Promotion(best[4]) : Standard, Board.GetSquare(best.Substring(0, 2))?.Piece, Board.GetSquare(best.Substring(2, 2)));
                });
            }) { IsBackground = true }.Start();
        }

        static void Save()
        {
            if (loading || string.IsNullOrEmpty(BackupGamePath)) return;
            try
            {
                string dir = Path.GetDirectoryName(BackupGamePath);
                if (dir != "") Directory.CreateDirectory(dir);
                File.WriteAllLines(BackupGamePath, new[] { DifficultyLevel + " " + MaximumSearchDepth + " " + ClockMaxMoves + " " + ClockTime.Ticks + " " + PlayerWhite.Intellegence + " " + PlayerBlack.Intellegence }
                    .Concat(MoveHistory.Select(m => m.Uci + " " + m.TimeStamp.Ticks)));
            }
            catch (Exception) { } // the autosave is best effort
        }

        /// <summary>Restores the game kept at BackupGamePath; false (and a new game) where there is none.</summary>
        public static bool LoadBackup()
        {
            if (string.IsNullOrEmpty(BackupGamePath) || !File.Exists(BackupGamePath)) return false;
            try
            {
                string[] lines = File.ReadAllLines(BackupGamePath), s = lines[0].Split(' ');
                DifficultyLevel = int.Parse(s[0]);
                MaximumSearchDepth = int.Parse(s[1]);
                ClockMaxMoves = int.Parse(s[2]);
                ClockTime = new TimeSpan(long.Parse(s[3]));
                PlayerWhite.Intellegence = Enum.Parse<Player.PlayerIntellegenceNames>(s[4]);
                PlayerBlack.Intellegence = Enum.Parse<Player.PlayerIntellegenceNames>(s[5]);
                Reset();
                loading = true;
                foreach (string[] w in lines.Skip(1).Select(l => l.Split(' ')))
                    MakeAMove(w[0].Length == 5 ? Promotion(w[0][4]) : Standard, Board.GetSquare(w[0].Substring(0, 2)).Piece, Board.GetSquare(w[0].Substring(2, 2)))
                        .TimeStamp = new TimeSpan(long.Parse(w[1]));
                return true;
            }
            catch (Exception)
            {
                Reset();
                return false;
            }
            finally
            {
                loading = false;
            }
        }
    }
}
