/*
 * Holds a piece's highlight materials, move and check sounds and move speed for other code to
 * read, caches the AudioSource in Awake, and lets that code raise two events.
 */
using UnityEngine;

public class PiecesBehaviourScript : MonoBehaviour {
	public delegate void GameEvent();
	public event GameEvent PiecePositionChanged;
	public event GameEvent PieceOnMove;

	public Material matSelected;
	public Material matCheck;
	public Material matCapturable;
	public AudioClip moveAudio;
	public AudioClip checkAudio;

	private AudioSource audio;

	public int speed = 100;

	/// <summary>
	/// Raising throws if no handler is subscribed.
	/// </summary>
	public void SendPiecePositionChangeEvent() {
		PiecePositionChanged();
	}

	public void SendPieceOnMoveEvent() {
		PieceOnMove();
	}

	private void Awake() {
		audio = GetComponent<AudioSource>();
	}

	public AudioSource Audio {
		get {
			return audio;	
		}
	}

	public int Speed {
		get {
			return speed;
		}
		set {
			speed = value;
		}
	}

	public Material MatSelected {
		get {
			return matSelected;
		}
	}

	public Material MatCheck {
		get {
			return matCheck;
		}
	}

	public Material MatCapturable {
		get {
			return matCapturable;
		}
	}
}
