/*
 * Builds the 64 board squares in Awake, each a child named by file and rank such as e4 and stored
 * under that name in the squares dictionary, and attaches SquareBehaviourScript to each. That
 * script handles one square's selection highlight and reports touches to GameReversi through
 * squarename and touched. SquaresBehaviourScript holds the selected materials that the squares
 * read from their parent. SquaresFactory also changes square and board textures at runtime.
 */
using UnityEngine;

public class SquareBehaviourScript : MonoBehaviour {
	private Renderer renderer;
	/// <summary>
	/// The material shown while the square is not selected; it is restored on deselect.
	/// </summary>
	private Material mat;
	private bool selected;
	private GameObject piece;
	private PiecesFactory piecesFactory;
	private ChessEngine.Model.Square square;
	private Ray vRay;
	private GameReversi gameReversi;
	private SquaresBehaviourScript parent;

	private void Start() {
		// Requires objects named PlayerPieces and Chess, and a SquaresBehaviourScript on this
		// object or an ancestor.
		parent = GetComponentInParent<SquaresBehaviourScript>();
		piecesFactory = GameObject.Find("PlayerPieces").GetComponent<PiecesFactory>();
		gameReversi = GameObject.Find ("Chess").GetComponent<GameReversi> ();
		renderer = GetComponent<Renderer>();
		mat = renderer.material;
	}

	private void Update () {

	}

	/// <summary>
	/// Replaces the unselected material. A selected square keeps its highlight, chosen by the
	/// square's colour, with 0 taking the white one.
	/// </summary>
	public void SetMaterial(Material material) {
		renderer.sharedMaterial = material;
		mat = renderer.sharedMaterial;
		if (selected) {
			renderer.material = square.Colour == 0 ? parent.matWhiteSelected : parent.matBlackSelected;
		}
	}
	public void OnTouch
	() {
	print (" square name = " + gameObject.name);
	// Records the square's name, for example e4, and raises touched for GameReversi to act on.
	gameReversi.squarename = gameObject.name;
	gameReversi.touched = true;
	}

	public bool Selected {
		get {
			return selected;
		}
		set {
			// The material changes only on an actual change. Selecting needs Square to be set,
			// since its Colour picks the highlight.
			if (selected != value) {
				selected = value;
				renderer.material = value ? (square.Colour == 0 ? parent.matWhiteSelected : parent.matBlackSelected) : mat;
			}
		}
	}

	public GameObject Piece {
		get {
			return piece;
		}
		set {
			piece = value;
		}
	}

	public ChessEngine.Model.Square Square {
		get {
			return square;
		}
		set {
			square = value;
		}
	}
}

public class SquaresBehaviourScript : MonoBehaviour {
	public Material matWhiteSelected;
	public Material matBlackSelected;

	public Material MatWhiteSelected {
		get {
			return matWhiteSelected;
		}
		set {
			matWhiteSelected = value;
		}
	}

	public Material MatBlackSelected {
		get {
			return matBlackSelected;
		}
		set {
			matBlackSelected = value;
		}
	}
}

public class SquaresFactory : MonoBehaviour {
	[System.Serializable]
	public class SquarePrefabs {
		public GameObject White;
		public GameObject Black;
	}

	[System.Serializable]
	public class SquareMaterials {
		public Material White;
		public Material Black;
		public Material WhiteSelected;
		public Material BlackSelected;
	}

	[System.Serializable]
	public class SquareTextures {
		public Texture2D White;
		public Texture2D Black;
		public Texture2D WhiteBase;
		public Texture2D BlackBase;
	}

	public SquarePrefabs squarePrefabs;
	public SquareMaterials squareMaterials;
	public SquareTextures[] squareTextures;
	public int squareTextureID;
	public GameObject board;
	public Texture2D[] boardTextures;
	public int boardTextureID;

	[HideInInspector]
		public System.Collections.Generic.Dictionary<string,GameObject> squares;
		SquaresBehaviourScript script;

	private void Awake() {
		// BuildSquares runs first so that squares exists, and script must be set before
		// SetSquareTexture is called.
		BuildSquares();
		script = gameObject.GetComponent<SquaresBehaviourScript> ();
	}

	private void BuildSquares() {
		squares = new System.Collections.Generic.Dictionary<string, GameObject>();

		// Files a to h run along x and ranks 1 to 8 along z, both from -7 to 7 in steps of 2: c2
		// sits at x = -3, z = -5.
		float posx = -7.0f;
		float rot = 0;
		bool white = false;

		foreach (char c in "abcdefgh") {
			float posz = -7.0f;
			for (int i = 1; i <= 8; i++) {

				string id = c.ToString() + i.ToString();
				squares[id] = Instantiate(white ? squarePrefabs.White : squarePrefabs.Black, new Vector3(posx, 0.0f, posz), Quaternion.identity) as GameObject;
				squares[id].transform.Rotate(270.0f, rot, 0.0f);
				squares[id].GetComponent<Renderer>().sharedMaterial = white ? squareMaterials.White : squareMaterials.Black;
				squares[id].transform.parent = transform;
				squares[id].name = id;
				squares[id].AddComponent<SquareBehaviourScript>();
				posz = posz + 2.0f;
				// Each square is rotated with a y angle 90 degrees more than the previous one,
				// wrapping 360 to 0, and each new column adds another 90.
				rot = rot + 90.0f == 360 ? 0 : rot + 90.0f;
				white = !white;
			}
			posx = posx + 2.0f;
			rot = rot + 90.0f == 360 ? 0 : rot + 90.0f;
			// Eight flips per column cancel out, so this extra flip offsets the next file: a1 uses
			// the Black prefab, while a2 and b1 use White.
			white = !white;
		}
	}
		
	public int NextSquareTexture() {
		SetSquareTexture((squareTextureID + 1) < squareTextures.Length ? squareTextureID + 1 : 0);
		return squareTextureID;
	}

	public void SetSquareTexture(int id) {
		squareTextureID = id;
		// Changes the shared material assets, so every renderer using them shows the new texture.
		squareMaterials.White.mainTexture = squareTextures[squareTextureID].White;
		squareMaterials.Black.mainTexture = squareTextures[squareTextureID].Black;
		squareMaterials.WhiteSelected.mainTexture = squareTextures[squareTextureID].WhiteBase;
		squareMaterials.BlackSelected.mainTexture = squareTextures[squareTextureID].BlackBase;
		script.MatWhiteSelected = squareMaterials.WhiteSelected;
		script.MatBlackSelected = squareMaterials.BlackSelected;
		// Repeats the colour pattern of BuildSquares so each square gets the material of its own
		// colour.
		bool white = false;

		foreach (char c in "abcdefgh") {
			for (int i = 1; i <= 8; i++) {
				string squareId = c.ToString() + i.ToString();
				squares[squareId].GetComponent<SquareBehaviourScript>().SetMaterial(white ? squareMaterials.White : squareMaterials.Black);
				white = !white;
			}
			white = !white;
		}
	}

	public int NextBoardTexture() {
		SetBoardTexture((boardTextureID + 1) < boardTextures.Length ? boardTextureID + 1 : 0);
		return boardTextureID;
	}

	/// <summary>
	/// id must be within boardTextures; NextBoardTexture wraps to keep it there.
	/// </summary>
	public void SetBoardTexture(int id) {
		boardTextureID = id;
		board.GetComponent<Renderer>().sharedMaterial.mainTexture = boardTextures[boardTextureID];
	}
}
