/*
 * Player panel that shows a computer, human or downloaded avatar icon, plus the player's name in
 * multiplayer and the live piece count for its colour, read from the GameReversi component. Avatar
 * downloads are queued and started from LateUpdate as coroutines, one per frame. A finished
 * download may send the encoded image to all real-time match participants.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Multiplayer;
using System;

public class PiecesCapturedWindowScript : MenuWindowScript {
    GameReversi gameReversi;
    public bool isComputer = true;
    public Texture2D computerIcon;
    public Texture2D humanIcon;
    public Texture2D avatarIcon;
    public Texture2D defaultIcon;
    public string displayName;
    public PieceCaptured[] pieceIcon;
    [System.Serializable]
    public class PieceCaptured
    {
        public Texture icon;
        public bool captured;
    }
    public bool isMultiplayer;
    public bool whitepiece;
    public GUIStyle styletxt;
    public GUIStyle stylename;
    /// <summary>
    /// Static, so a single queue serves every instance. Each queued lambda captures the instance
    /// that queued it, so the coroutine runs on that instance whichever one dequeues it.
    /// </summary>
    private static readonly Queue<Action> executeOnLateUpdate = new Queue<Action>();
    // Use this for initialization
    protected override void Start () {
        base.Start();
        currentSize = size;
        position = new Vector2(position.x, -size.y);
        currentPosition = position;        
         // Requires a GameObject named Chess that carries a GameReversi component, which
         // WindowFunction reads for the counts.
         gameReversi = GameObject.Find("Chess").GetComponent<GameReversi>();
    }
	
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
		
	}

	void LateUpdate()
	{
		// At most one queued action runs per frame.
		if (executeOnLateUpdate.Count > 0)
			executeOnLateUpdate.Dequeue() ();
	}
	public void SetAvatar (Texture2D avatar)
	{
		avatarIcon = avatar;
	}
	public void LoadImage (string  AvatarURL, bool toSend)
	{		
		executeOnLateUpdate.Enqueue(() =>
		{
		StartCoroutine(LoadAvatarImage(AvatarURL, toSend));
		});
	}	
	IEnumerator LoadAvatarImage(string  AvatarURL, bool toSend)
	{
		
		// A null or empty URL, or a download error, falls back to defaultIcon.
		if (!string.IsNullOrEmpty(AvatarURL)) 
		{

			WWW www = new WWW (AvatarURL);
			// Polls the request on each frame until it finishes.
			while (!www.isDone) 
			{
				
				yield return null;
			}

			if (www.error == null)
			{
				avatarIcon = www.texture;
				if (toSend) 
				{
					List<byte> data = new List<byte>();
					// The PNG bytes follow a leading 0 byte and are sent reliably to all
					// participants.
					data.Add(0);
					data.AddRange(avatarIcon.EncodeToPNG());
					GooglePlayGames.PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, data.ToArray());
				}
				
			}
			else
			{
				avatarIcon = defaultIcon;
			}
		} 

		else 
		{
			avatarIcon = defaultIcon;			
		}			

	}


    protected override void WindowFunction(int windowID)
    {
       
        // In multiplayer both branches show the avatar and the name; otherwise the icon follows
        // isComputer.
        if (isComputer)
        {
            if (!isMultiplayer)
            {
                GUI.Label(new Rect(88, 94, 64, 64), computerIcon);
            }
            else
            {
                GUI.Label(new Rect(5, 94, 64, 64), avatarIcon);
            }
            if (isMultiplayer)
            {
                GUI.Label(new Rect( 80, 120 , 64, 64), displayName ,stylename);
            }
        }
        else
        {
            if (!isMultiplayer)
            {
                GUI.Label(new Rect(88, 94, 64, 64), humanIcon);
            }
            else
            {
                GUI.Label(new Rect(5, 94, 64, 64), avatarIcon);
            }
            if (isMultiplayer)
            {
                GUI.Label(new Rect( 80, 120, 64, 64), displayName ,stylename);
            }
        }

        // whitepiece chooses which colour's count is shown.
        if (whitepiece)
			GUI.Label(new Rect(170, 50, 64, 64), gameReversi.CountWhite.ToString(),styletxt);
		else
			GUI.Label(new Rect(170, 50, 64, 64), gameReversi.CountBlack.ToString(),styletxt);

        // pieceIcon must have at least one element.
        GUI.Label(new Rect(25, 17, 96, 96), pieceIcon[0].icon);
    }
}
