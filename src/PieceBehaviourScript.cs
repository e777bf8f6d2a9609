/*
 * Drives one chess piece: it animates the piece to a target square, handles taps to select it or
 * capture it, and swaps its materials to show selection, check and checkmate. MoveTo records the
 * path and raises the parent PiecesBehaviourScript's on-move event. Update then steps DoMove each
 * frame and, on arrival, registers the piece on its square, plays the move sound and raises the
 * position-changed event. Selecting a piece generates its legal moves and highlights their
 * squares. Tapping an occupant of a highlighted square passes the selected piece's matching move
 * to Game.MakeAMove.
 */
using System;
using UnityEngine;

using ChessEngine.Model;
using static ChessEngine.Model.Piece;
using static ChessEngine.Model.Player;

public class PieceBehaviourScript : MonoBehaviour
{
    /// <summary>
    /// new hides the inherited renderer member.
    /// </summary>
    new private Renderer renderer;
    /// <summary>
    /// The piece's own material set, restored whenever no highlight applies.
    /// </summary>
    private Material[] mat;
    private Material matSelected;
    /// <summary>
    /// matCheckMate is taken from the parent's MatCapturable in Start.
    /// </summary>
    private Material matCheck, matCheckMate;
    private bool selected = false;
    private bool inCheck, inCheckMate;
    private GameObject square;
    private Piece piece;
    /// <summary>
    /// Cached legal moves; non-null only while they are shown.
    /// </summary>
    private Moves possibleMoves;
    /// <summary>
    /// Whether the arrival sound plays for the current move.
    /// </summary>
    private bool doMoveAudio = true;
    private bool onMove = false;
    private float distance;
    /// <summary>
    /// from and to are the path endpoints relative to center; center is zero for a straight move.
    /// </summary>
    private Vector3 from, to, center;
    private float startTime;
    private PiecesBehaviourScript piecesBehaviour;

    /// <summary>
    /// Materials and the parent are read here, and every other method relies on them.
    /// </summary>
    void Start()
    {
        this.renderer = GetComponent<Renderer>();
        this.mat = this.renderer.sharedMaterials;
        this.piecesBehaviour = this.GetComponentInParent<PiecesBehaviourScript>();
        this.matSelected = this.piecesBehaviour.MatSelected;
        this.matCheck = this.piecesBehaviour.MatCheck;
        this.matCheckMate = this.piecesBehaviour.MatCapturable;
    }

    void Update()
    {
        if (onMove)
        {
            this.DoMove();
            // Lerp and Slerp cap the fraction at 1, so the piece comes to rest on the square and
            // the approximate Vector3 equality ends the move.
            if (this.transform.position == this.square.transform.position)
            {
                // The square learns its piece only on arrival; MoveTo already emptied the old
                // square at departure.
                this.square.GetComponent<SquareBehaviourScript>().Piece = this.gameObject;
                onMove = false;
                if (doMoveAudio)
                    this.piecesBehaviour.Audio.PlayOneShot(this.piecesBehaviour.moveAudio);
                piecesBehaviour.SendPiecePositionChangeEvent();
            }
        }
    }

    public void DoMove()
    {
        // Fraction covered is elapsed time times Speed over the straight-line distance; for
        // distance 10 and Speed 20 the move takes half a second. With distance 0 the raw distance
        // covered is used.
        float distCovered = (Time.time - this.startTime) * this.piecesBehaviour.Speed;
        float fracJourney = distCovered;
        if (this.distance != 0)
            fracJourney = distCovered / this.distance;
        // A zero center means a straight line; otherwise Slerp swings between the endpoints around
        // center, and adding center back gives the world position.
        if (this.center.magnitude == 0f)
            this.transform.position = Vector3.Lerp(this.from, this.to, fracJourney);
        else
        {
            this.transform.position = Vector3.Slerp(this.from, this.to, fracJourney);
            this.transform.position += this.center;
        }
    }

    public void MoveTo(GameObject targetSquare, bool jump)
    {
        this.MoveTo(targetSquare, jump, true);
    }

    public void MoveTo(GameObject targetSquare, bool jump, bool doAudio)
    {
        doMoveAudio = doAudio;
        this.distance = (targetSquare.transform.position - this.transform.position).magnitude;
        if (jump)
        {
            // For a jump, center is the midpoint lowered by an amount that grows with distance; a
            // distance of 15 lowers it by 4. This pivot shapes the jump's curve.
            this.center = (this.transform.position + targetSquare.transform.position) * 0.5f;
            float distance = this.distance;
            if (distance < 10f)
                this.center -= new Vector3(0, 2f, 0);
            else if (distance < 20f)
                this.center -= new Vector3(0, 4f, 0);
            else if (distance < 30f)
                this.center -= new Vector3(0, 8f, 0);
            else if (distance < 40f)
                this.center -= new Vector3(0, 16f, 0);
            else if (distance < 50f)
                this.center -= new Vector3(0, 24f, 0);
            else if (distance < 60f)
                this.center -= new Vector3(0, 32f, 0);
            else if (distance < 70f)
                this.center -= new Vector3(0, 40f, 0);
            else
                this.center -= new Vector3(0, 48f, 0);
        }
        else
            this.center = new Vector3(0f, 0f, 0f);
        this.from = this.transform.position - this.center;
        this.to = targetSquare.transform.position - this.center;
        this.startTime = Time.time;
        this.onMove = true;
        if (this.square != null)
            this.square.GetComponent<SquareBehaviourScript>().Piece = null;
        this.square = targetSquare;
        piecesBehaviour.SendPieceOnMoveEvent();
    }

    public void OnTouch()
    {
        // Taps are ignored for captured pieces and while the parent's Speed is 100 or more.
        if (this.piece.IsInPlay && piecesBehaviour.Speed < 100) 
        {
            // Tapping a piece on a highlighted square picks that square as the target of the
            // selected piece.
            if (this.square != null && this.square.GetComponent<SquareBehaviourScript>().Selected)
            {
                GameObject gobj = this.piecesBehaviour.GetComponentInParent<ChessManager>().getSelectedPiece();
                if (gobj != null)
                {
                    foreach (Move move in gobj.GetComponent<PieceBehaviourScript>().PossibleMoves)
                    {
                        if (move.To == this.square.GetComponent<SquareBehaviourScript>().Square)
                        {
                            // This piece's own highlight falls back to its check, checkmate or
                            // base material before the move is made.
                            if (this.piece.IsInPlay && !selected)
                            {
                                if (inCheck && !inCheckMate)
                                    this.renderer.material = this.matCheck;
                                else if (inCheckMate)
                                    this.renderer.material = this.matCheckMate;
                                else
                                    this.renderer.materials = this.mat;
                            }
                            Game.MakeAMove(move.Name, move.Piece, move.To);
                            gobj.GetComponent<PieceBehaviourScript>().Selected = false;
                            gobj.GetComponent<PieceBehaviourScript>().HidePossibleMoves();
                            break;
                        }
                    }
                }
            }
            else if (this.piece.Player.Intellegence == PlayerIntellegenceNames.Human && this.piece.Player == Game.PlayerToPlay)
            {
                foreach (PieceBehaviourScript pb in this.piecesBehaviour.GetComponentsInChildren<PieceBehaviourScript>())
                {
                    if (!(((object)this).Equals(pb)))
                    {
                        pb.Selected = false;
                        pb.HidePossibleMoves();
                    }
                }
                this.Selected = !this.Selected;
                if (selected)
                    this.ShowPossibleMoves();
                else
                    this.HidePossibleMoves();
                this.piecesBehaviour.Audio.Play();
            }
        }
    }

    #region PROPERTIES
    /// <summary>
    /// Acts only on a change. Entering check plays the check sound unless Speed is 100 or more,
    /// whereas InCheckMate always plays it.
    /// </summary>
    public bool InCheck
    {
        get { return this.inCheck; }
        set
        {
            if (inCheck != value)
            {
                this.inCheck = value;
                if (value)
                {
                    this.renderer.material = this.matCheck;
                    if (this.piecesBehaviour.Speed < 100)
                        this.piecesBehaviour.Audio.PlayOneShot(this.piecesBehaviour.checkAudio);
                }
                else
                    this.renderer.materials = this.mat;
            }
        }
    }

    public bool InCheckMate
    {
        get { return this.inCheckMate; }
        set
        {
            if (inCheckMate != value)
            {
                this.inCheckMate = value;
                if (value)
                {
                    this.renderer.material = this.matCheckMate;
                    this.piecesBehaviour.Audio.PlayOneShot(this.piecesBehaviour.checkAudio);
                }
                else
                    this.renderer.materials = this.mat;
            }
        }
    }

    /// <summary>
    /// On deselect the highlight falls back to checkmate, then check, then the base materials.
    /// </summary>
    public bool Selected 
    {
        get { return this.selected; }
        set 
        {
            if (selected != value)
            {
                this.selected = value;
                if (!this.selected)
                {
                    if (inCheck && !inCheckMate)
                        this.renderer.material = this.matCheck;
                    else if (inCheckMate)
                        this.renderer.material = this.matCheckMate;
                    else
                        this.renderer.materials = this.mat;
                }
                else
                    this.renderer.material = this.matSelected;
            }
        }
    }

    /// <summary>
    /// Replaces the base materials and reapplies the highlight, ranking checkmate and check above
    /// selection.
    /// </summary>
    public void SetMaterial(Material[] materials)
    {
        this.renderer.sharedMaterials = materials;
        this.mat = this.renderer.sharedMaterials;
        if (inCheck && !inCheckMate)
            this.renderer.material = this.matCheck;
        else if (inCheckMate)
            this.renderer.material = this.matCheckMate;
        else if (selected)
            this.renderer.material = this.matSelected;
        else
            this.renderer.materials = this.mat;
    }

    public Piece Piece
    {
        get { return this.piece; }
        set { this.piece = value; }
    }

    public GameObject Square
    {
        get { return this.square; }
        set { this.square = value; }
    }

    public Moves PossibleMoves
    {
        get
        {
            return this.possibleMoves;
        }
    }
    #endregion PROPERTIES

    #region PUBLIC METHODS
    /// <summary>
    /// Generates moves only when none are cached, so a second call while shown does nothing; each
    /// target square is found by name in ChessManager.Squares and highlighted.
    /// </summary>
    public void ShowPossibleMoves()
    {
        if (this.possibleMoves == null)
        {
            this.possibleMoves = new Moves();
            this.piece.GenerateLegalMoves(this.possibleMoves);
            for (int i = 0; i < this.possibleMoves.Count; i++)
            {
                string squareID = this.possibleMoves[i].To.Name;
                GameObject gobj = this.piecesBehaviour.GetComponentInParent<ChessManager>().Squares[squareID];
                gobj.GetComponent<SquareBehaviourScript>().Selected = true;
            }
        }
    }

    /// <summary>
    /// Clearing the cache makes the next ShowPossibleMoves regenerate moves from the current
    /// position.
    /// </summary>
    public void HidePossibleMoves()
    {
        if (this.possibleMoves != null)
        {
            for (int i = 0; i < this.possibleMoves.Count; i++)
            {
                string squareID = this.possibleMoves[i].To.Name;
                GameObject gobj = this.piecesBehaviour.GetComponentInParent<ChessManager>().Squares[squareID];
                gobj.GetComponent<SquareBehaviourScript>().Selected = false;
            }
            this.possibleMoves = null;
        }
    }
    #endregion PUBLIC METHODS
}
