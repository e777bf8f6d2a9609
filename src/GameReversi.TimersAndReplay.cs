/*
 * Rebuilds a saved Reversi game and runs the game's visual timing effects: two coroutines flash or
 * tint a piece, an endless clock counts elapsed seconds, and a formatter turns the counters into
 * menu text. ReplayAutosave reads listemoves as flat coordinate pairs, plays each pair for the
 * side to move, builds its piece and appends it to the move history. It also advances the turn,
 * phase and movable-position backup exactly as live play does, so later moves continue from the
 * rebuilt state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Multiplayer;
using GeneralReversi;

public partial class GameReversi : MonoBehaviour, RealTimeMultiplayerListener {

	/// <summary>
	/// Hides and shows both colour children twice with 0.2 s gaps, so the piece blinks twice over
	/// about one second and ends visible.
	/// </summary>
	private IEnumerator doBlink(GameObject Obj){
		yield return new WaitForSeconds (0.2f);
		Obj.transform.FindChild("White").GetComponent<Renderer>().enabled = false;
		Obj.transform.FindChild("Black").GetComponent<Renderer>().enabled = false;
		yield return new WaitForSeconds (0.2f);
		Obj.transform.FindChild("White").GetComponent<Renderer>().enabled = true;
		Obj.transform.FindChild("Black").GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds (0.2f);
		Obj.transform.FindChild("White").GetComponent<Renderer>().enabled = false;
		Obj.transform.FindChild("Black").GetComponent<Renderer>().enabled = false;
		yield return new WaitForSeconds (0.2f);
		Obj.transform.FindChild("White").GetComponent<Renderer>().enabled = true;
		Obj.transform.FindChild("Black").GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds (0.2f);
	}


	private IEnumerator doRed(GameObject Obj){
		// The material read here is put back after one second, so the White child shows MatRed
		// only for that second.
		Material tempmat = Obj.transform.FindChild ("White").GetComponent<Renderer> ().sharedMaterial;
		Obj.transform.FindChild ("White").GetComponent<Renderer> ().sharedMaterial = MatRed;
		yield return new WaitForSeconds (1);
		Obj.transform.FindChild ("White").GetComponent<Renderer> ().sharedMaterial = tempmat;
	}

	/// <summary>
	/// Never ends; while doTimer is false it just checks again each second. Counters rise after
	/// ShowTimers, so the display trails by one second, and at most one side's counter rises per
	/// tick, Black first.
	/// </summary>
	private IEnumerator Timer(){
		while (true) {
			while (doTimer) {
				ShowTimers ();
				yield return new WaitForSeconds (1.0f);
				timer++;
				if (doTimerB) {
					blackTimer++;
				} else if (doTimerW) {
					whiteTimer++;
				}
			}
			yield return new WaitForSeconds (1.0f);
		}
	}

	private void ShowTimers(){
		string totalTimer = TimerToString(whiteTimer,true) + "      " + TimerToString(timer,false) + "     " + TimerToString(blackTimer,true);
		menuManager.ShowTimers (totalTimer);
	}

	/// <summary>
	/// Example: t=3725 gives h=1, m=2, s=5, so bh true yields "01:02:05" and bh false yields
	/// "02:05", since hours are dropped.
	/// </summary>
	private string TimerToString(int t, bool bh){
		int h = t/3600;
		int m = (t/60)%60;
		int s = t%60;
		string o = string.Empty;
		if (bh) {
			if (h < 10) {
				o += "0";
			}
			o += h + ":";
		}
		if (m < 10) {
			o += "0";
		}
		o += m + ":";
		if (s < 10) {
			o += "0";
		}
		o += s;
		return o;
	}






	private void ReplayAutosave() {
		int k = 0;
		bool temphint = false;
		// The jump option is switched off for the replay and switched back on at the end only if
		// it was on before.
		if (options.isJumpSelected) {
			temphint = true;
			options.isJumpSelected = false;
		}
		
		print ("on est dans l'autosave");
		// A do-while runs the body once even when listemoves is empty. A pass is not stored, so
		// when the side to move cannot move the turn goes to the other side, as in the live game.
		do {
			State nColor = Extension.Not (ReversiGame.turn);
			CountBlack = ReversiGame.board.countBlack;
			CountWhite = ReversiGame.board.countWhite;
			// One backup slot is filled per turn, passes included, because indexmov rises on every
			// loop pass.
			movablePossBackup [indexmov] = Engine.movablePositions;
			if (ReversiGame.board.CanMove (ReversiGame.turn)) {
				print ("can move dans autosave ");
				print ("i = "+k);
				// listemoves holds i then j for each played move, so k advances by two per move.
				Humani = listemoves [k];
				print ("Humani = "+Humani);
				k++;
				print ("i = "+k);
				Humanj = listemoves [k];
				print ("Humanj = "+Humanj);
				k++;
				print ("i = "+k);
				LinkedPosition pos = ReversiGame.players [ReversiGame.turn].ChooseAS (Humani, Humanj);
				if (ReversiGame.turn == State.Black) {
					piecesFactory.BuildPieces(pieces, Humani, Humanj, 0);
				} else {
					piecesFactory.BuildPieces(pieces, Humani, Humanj, 1);
				}
				ReversiGame.board.Move (ReversiGame.turn, pos);
				PositionBoard = Board.PosBoard (pos.position);
				HumanValues [idxvalue] = Humani;
				idxvalue++;
				HumanValues [idxvalue] = Humanj;
				idxvalue++;
				// Black entries end in spaces and White entries in a newline, so each history line
				// shows a Black and White pair.
				if (ReversiGame.turn == State.Black) {
					moveHistory.movesHistory = moveHistory.movesHistory + " B: " + Board.PositionString (pos.position) + "  ";
				} else {
					moveHistory.movesHistory = moveHistory.movesHistory + " W: " + Board.PositionString (pos.position) + " \n";
				}
				change_mat ();
			}
			// Turn and phase advance even when the side could not move.
			ReversiGame.turn = nColor;
			ReversiGame.phase++;
			Engine.movablePositions = ReversiGame.board.MovablePositions (ReversiGame.turn);
			indexmov++;
		} while	(k<listemoves.Count);


		if (temphint) {
			options.isJumpSelected = true;
		}
	}

}
