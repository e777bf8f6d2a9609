/*
 * Creates and destroys piece objects in a dictionary supplied by the caller, keyed by pieceidx of
 * a board row and column, and places each piece at world coordinates from postoposx and postoposz.
 * pieceID chooses between two prefab sets, each with its own mesh and jump factor. That choice
 * applies when pieces are built and, through NextMeshRev and SetPrefabRev, to pieces already in
 * the scene tagged pieces. SetMesh and CurrentCamera keep mesh and camera state.
 */
using UnityEngine;

public class PiecesFactory : MonoBehaviour {
	[System.Serializable]
	public class PiecePrefabs {
		public GameObject damawhite;
		public GameObject damablack;
	}

	[System.Serializable]
	public class PieceMeshs {
		public Mesh pawn;
		public Mesh rook;
		public Mesh knight;
		public Mesh bishop;
		public Mesh queen;
		public Mesh king;
		public Material[] materials;
	}

	public PiecePrefabs piecePrefabs;
	public PiecePrefabs[] prefabList;
	public Material[] material;
	public Material[] materialList;
	public PieceMeshs[] meshs;
	public int meshID;
	public int pieceID;
	public bool white = true;

	private CameraBehaviourScript.CameraNames currentCamera = CameraBehaviourScript.CameraNames.White_Camera;
	private bool isAlreadyAdjusted = true;

	private void Awake() {
		
	}

	/// <summary>
	/// The key must already be present. The entry stays in the dictionary, now referring to a
	/// destroyed object.
	/// </summary>
	public void DestroyPieces(System.Collections.Generic.Dictionary<int, GameObject> pieces, int posx, int posy){
			Object.Destroy (pieces[pieceidx (posx, posy)]);
	}

	/// <summary>
	/// pcolor 0 builds a black piece on layer 30 and pcolor 1 a white one on layer 31, each with
	/// materials 0 and 2 swapped between its White and Black children. Any other pcolor builds
	/// nothing, and the positioning line then needs an existing entry at that key.
	/// </summary>
	public void BuildPieces(System.Collections.Generic.Dictionary<int, GameObject> pieces, int posx, int posy, int pcolor){
			switch(pcolor){
					case 0: print("PIECEID = " +pieceID);
		// A nonzero pieceID takes prefab set 0 with jump factor 8; zero takes set 1 with jump
		// factor 4.
		if (pieceID != 0) {
				pieces[pieceidx (posx, posy)] = Instantiate (prefabList [0].damablack);
				pieces[pieceidx (posx, posy)].GetComponent<PieceDamaBehaviourScript> ().jumpFactor = 8f;
				pieces[pieceidx (posx, posy)].GetComponent<PieceDamaBehaviourScript> ().timeFactor = 0.3f;
		} else {
				pieces[pieceidx (posx, posy)] = Instantiate (prefabList [1].damablack);
				pieces[pieceidx (posx, posy)].GetComponent<PieceDamaBehaviourScript>().jumpFactor = 4f;
				pieces[pieceidx (posx, posy)].GetComponent<PieceDamaBehaviourScript> ().timeFactor = 0.3f;
		}
					pieces[pieceidx (posx, posy)].tag = "pieces";
					pieces[pieceidx (posx, posy)].layer = 30;
					pieces[pieceidx (posx, posy)].transform.FindChild("White").GetComponent<Renderer>().sharedMaterial = materialList[2];
					pieces[pieceidx (posx, posy)].transform.FindChild("Black").GetComponent<Renderer>().sharedMaterial = materialList[0];
							break;
					case 1: if (pieceID != 0) {
								pieces[pieceidx (posx, posy)] = Instantiate (prefabList [0].damawhite);
								pieces[pieceidx (posx, posy)].GetComponent<PieceDamaBehaviourScript> ().jumpFactor = 8f;
								pieces[pieceidx (posx, posy)].GetComponent<PieceDamaBehaviourScript> ().timeFactor= 0.3f;
							} else {
								pieces[pieceidx (posx, posy)] = Instantiate (prefabList [1].damawhite);
								pieces[pieceidx (posx, posy)].GetComponent<PieceDamaBehaviourScript>().jumpFactor = 4f;
								pieces[pieceidx (posx, posy)].GetComponent<PieceDamaBehaviourScript> ().timeFactor = 0.3f;
							}
							pieces[pieceidx (posx, posy)].tag = "pieces";
							pieces[pieceidx (posx, posy)].layer = 31;
							pieces[pieceidx (posx, posy)].transform.FindChild("White").GetComponent<Renderer>().sharedMaterial = materialList[0];
							pieces[pieceidx (posx, posy)].transform.FindChild("Black").GetComponent<Renderer>().sharedMaterial = materialList[2];
						break;
			}
				// posy sets world x and posx sets world z: (0, 0) lands at (-7, 0, 7) and (7, 7)
				// at (7, 0, -7).
				pieces[pieceidx (posx, posy)].transform.position = new Vector3 (postoposx(posy), 0f, postoposz (posx));
	}

	public void ChangeAllPieces(){
			GameObject[] P = GameObject.FindGameObjectsWithTag ("pieces");
			foreach (GameObject p in P) {
			}
	}


	/// <summary>
	/// Row-major over eight columns: (2, 3) gives 19. Keys are unique only for values 0 to 7.
	/// </summary>
	public int pieceidx(int x , int y){
			return x * 8 + y;
	}
	/// <summary>
	/// Equals 7 - 2 * posx, so rows step 2 units toward negative z. Indices outside 0 to 7 give 0.
	/// </summary>
	public float postoposz(int posx){
			float i = 0;
		switch(posx){
			case 0: i = 7.0f; break;
			case 1: i = 5.0f; break;
			case 2: i = 3.0f; break;
			case 3: i = 1.0f; break;
			case 4: i = -1.0f; break;
			case 5: i = -3.0f; break;
			case 6: i = -5.0f; break;
			case 7: i = -7.0f; break;
		}
			return i;
	}

	/// <summary>
	/// Equals 2 * posy - 7, the mirror of postoposz along x. Out-of-range input gives 0.
	/// </summary>
	public float postoposx(int posy){
			float i = 0;
		switch(posy){
			case 0: i = -7.0f; break;
			case 1: i = -5.0f; break;
			case 2: i = -3.0f; break;
			case 3: i = -1.0f; break;
			case 4: i = 1.0f; break;
			case 5: i = 3.0f; break;
			case 6: i = 5.0f; break;
			case 7: i = 7.0f; break;
		}
			return i;
	}

	/// <summary>
	/// Wraps to 0 after the last mesh set.
	/// </summary>
	public void NextMesh(){
		SetMesh((meshID + 1) < meshs.Length ? meshID + 1 : 0);
	}

	/// <summary>
	/// Flips pieceID between 0 and 1. Any value of 1 or more becomes 0, and anything below 1 goes
	/// up by one, so -1 becomes 0.
	/// </summary>
	public void NextMeshRev (System.Collections.Generic.Dictionary<int, GameObject> pieces){
		if(pieceID<1){
			pieceID = pieceID+1;
		}
		else{
			pieceID = 0;
		}
		SetPrefabRev (pieceID, pieces);
	}

	/// <summary>
	/// Re-meshes every tagged piece in the scene to match pieceID, with the same jump factors
	/// BuildPieces uses, so pieces built before a switch follow it.
	/// </summary>
	public void SetPrefabRev(int id, System.Collections.Generic.Dictionary<int, GameObject> pieces){
		GameObject[] P = GameObject.FindGameObjectsWithTag ("pieces");
					foreach (GameObject p in P) {
						if (pieceID != 0) {
							p.transform.FindChild ("White").GetComponent<MeshFilter> ().mesh = meshs [0].pawn;
							p.transform.FindChild ("Black").GetComponent<MeshFilter>().mesh = meshs [0].pawn;
							p.gameObject.GetComponent<PieceDamaBehaviourScript>().jumpFactor = 8f;
							p.gameObject.GetComponent<PieceDamaBehaviourScript>().timeFactor = 0.3f;
						} else {
							p.transform.FindChild ("White").GetComponent<MeshFilter> ().mesh = meshs [1].pawn;
							p.transform.FindChild ("Black").GetComponent<MeshFilter>().mesh = meshs [1].pawn;
							p.gameObject.GetComponent<PieceDamaBehaviourScript>().jumpFactor = 4f;
							p.gameObject.GetComponent<PieceDamaBehaviourScript>().timeFactor = 0.3f;
						}
					}
	}

	/// <summary>
	/// Out-of-range ids fall back to 0: with five mesh sets, 7 and -1 both select 0.
	/// </summary>
	public void SwitchMesh(int id){
			SetMesh (id < meshs.Length && id >= 0 ? id : 0);
	}

	public void SetMesh(int id){
			meshID = id;
			int from, to;

			if (white) {
					from = 0;
					to = 16;
			} else {
					from = 16;
					to = 32;
			}

			for(int i = from; i < to; i++){
					if (i < 8 || (i > 15 && i < 24)){
							switch (i) {
									case 0:
									case 7:
									case 16:
									case 23: break;
									case 1:
									case 6:
									case 17:
									case 22: break;
									case 2:
									case 5:
									case 18:
									case 21: break;
									case 3:
									case 19: break;
									case 4:
									case 20: break;
							}
					} else {
					
					}

					if (meshID == 4) continue;
			}

			// Mesh set 4 leaves isAlreadyAdjusted false; any other set makes it true.
			if (meshID == 4) {
					isAlreadyAdjusted = false;
			} else {
					isAlreadyAdjusted = true;
			}
	}

	public CameraBehaviourScript.CameraNames CurrentCamera {
			get {
					return currentCamera;
			}
			set {
					// AdjustRotation runs only when the old and new camera values differ by an odd
					// amount: 0 to 1 calls it, 0 to 2 does not.
					if (System.Math.Abs((int) currentCamera - (int)value) % 2 == 1) {
							AdjustRotation();
					}
					currentCamera = value;
			}
	}

	/// <summary>
	/// Sets the camera without the parity check that the property setter makes.
	/// </summary>
	public void SetCurrentCamera(CameraBehaviourScript.CameraNames value) {
			currentCamera = value;
	}

	private void AdjustRotation() {
	}
}
