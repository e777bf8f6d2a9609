/*
 * Updates the look of one board cell for a given state. For Black or White it either recolours the
 * piece's two faces or, in jump mode, marks the piece when its white-face material and flip-count
 * parity agree with the side to play. For any other state it sets the square's material to
 * highlight or normal.
 */
using System.Xml.Serialization;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.UI;

public partial class GameReversi : MonoBehaviour, RealTimeMultiplayerListener
{

    /// <summary>
    /// Changement des materiaux du plateau BLack Or White or Empty ( avec surbrihance ou non )
    /// </summary>
    public void change_material(int i, int j, GeneralReversi.State turn, bool possmove)
    {
        // The board is 8x8, so any index outside 0..7 leaves everything unchanged.
        if (i < 0 || i > 7 || j < 0 || j > 7)
        {
            return;
        }

        if (turn == GeneralReversi.State.Black || turn == GeneralReversi.State.White)
        {
            // index of the material the white face shows for the side to play
            int own = turn == GeneralReversi.State.Black ? 0 : 1;
            int other = 1 - own;
            var piece = pieces[piecesFactory.pieceidx(i, j)];

            if (options.isJumpSelected)
            {
                // A piece is marked when its white face shows own with an even nbfoisret, or other
                // with an odd nbfoisret; otherwise cparti keeps its previous value.
                if (piece.transform.FindChild("White").GetComponent<Renderer>().sharedMaterial == piecesFactory.material[own]
                    && piece.GetComponent<PieceDamaBehaviourScript>().nbfoisret % 2 == 0)
                {
                    piece.GetComponent<PieceDamaBehaviourScript>().cparti = true;
                }
                else if (piece.transform.FindChild("White").GetComponent<Renderer>().sharedMaterial == piecesFactory.material[other]
                    && piece.GetComponent<PieceDamaBehaviourScript>().nbfoisret % 2 == 1)
                {
                    piece.GetComponent<PieceDamaBehaviourScript>().cparti = true;
                }
            }
            else
            {
                // For example, turn White gives own=1 and other=0, so the White child gets
                // material[0] and the Black child gets material[1].
                piece.transform.FindChild("White").GetComponent<Renderer>().material = piecesFactory.material[other];
                piece.transform.FindChild("Black").GetComponent<Renderer>().material = piecesFactory.material[own];
            }
        }
        else
        {
            // row 0 is rank 8, column 0 is file a
            string square = ((char)('a' + j)).ToString() + (8 - i);

            // For example, i=7 and j=2 give the key "c1"; it is highlighted only if that cell is
            // empty and possmove is set.
            if (turn == GeneralReversi.State.Empty && possmove)
            {
                squaresFactory.squares[square].GetComponent<Renderer>().material = materialHiglight;
            }
            else
            {
                // This also clears a stale highlight when an empty cell is no longer a legal move.
                squaresFactory.squares[square].GetComponent<Renderer>().material = MatNormal;
            }
        }
    }

}
