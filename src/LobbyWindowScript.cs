/*
 * Draws the online lobby window and picks its buttons from four public flags, checked in a fixed
 * order: isAuthenticated first, then isInRoom before onMatchmaking, else onAuthentication, else a
 * sign-in prompt. Each button calls the GameReversi component found in Awake, the Manager's
 * ShowLobbyDialog, or both, and then plays the click sound. Start centres the window horizontally
 * and places it one window-height above the top edge.
 */
using UnityEngine;
using System.Xml.Linq;

public class LobbyWindowScript : MenuWindowScript
{

	public bool isAuthenticated;
	public bool isInRoom;
    public bool onAuthentication;
    public bool onMatchmaking;

    private GUIStyle myButtonStyle;
    private GUIStyle myBoxStyle;
    private GameReversi gameReversi;

    public string lobbyMessage = "You are not signed in.";

    void Awake()
    {

        // GameObject.Find returns null when no active object named Chess exists, and then
        // GetComponent throws here, so that object must carry GameReversi before the lobby wakes.
        this.gameReversi = GameObject.Find("Chess").GetComponent<GameReversi>();

    }

    protected override void Start()
    {
        base.Start();
        
        this.speed = 40;
        this.currentSize = this.size;
        // With aspect.x 800 and size.x 300, x is 250, which centres the window. y is minus the
        // height, so the window sits just above the top edge.
        this.position = new Vector2((this.aspect.x - this.size.x) / 2, -this.size.y);
        this.currentPosition = this.position;
        
        this.myButtonStyle = new GUIStyle(this.skin.button);
        this.myButtonStyle.fontSize = 18;

        this.myBoxStyle = new GUIStyle(this.skin.box);
        this.myBoxStyle.fontSize = 18;
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void WindowFunction(int windowID)
    {
        // Contents are drawn while shown. While hidden they are still drawn as long as
        // currentPosition or currentSize differs from position or size, so the window keeps its
        // contents until those values match.
        if (this.show || !this.show && (this.currentPosition.x != this.position.x || this.currentPosition.y != this.position.y || this.currentSize.x != this.size.x || this.currentSize.y != this.size.y))
        {
            GUI.Box(new Rect(10, 22, this.size.x - 20, this.size.y - 32), string.Empty);

            // The height leaves 75 pixels at the bottom for the button row. With size.y 170 the
            // message box spans y 32 to 95, where the buttons start.
            GUI.Box(new Rect(20, 32, this.size.x - 40, this.size.y - 107), this.lobbyMessage, this.myBoxStyle);

            if (this.isAuthenticated) // If user is signed in to a lobby...
            {
                if (this.isInRoom) // and is actually playing a game...
                {
                    if (GUI.Button(new Rect(25, 95, 150, 50), "Leave the game", this.myButtonStyle))
                    {
                        this.gameReversi.LeaveRoom();
                        this.gameReversi.networkgame = false;
                        this.Audio.Play ();
                    }

                    if (GUI.Button(new Rect(185, 95, 100, 50), "Close", this.myButtonStyle))
                    {
                        this.Manager.ShowLobbyDialog();
                        this.Audio.Play ();
                    }
                }
                else if (this.onMatchmaking) // or if user is searching a game with online users
                {
                    if (GUI.Button(new Rect(25, 95, 150, 50), "Sign out", this.myButtonStyle))
                    {
                        this.gameReversi.LeaveRoom();
                        this.gameReversi.networkgame = false;
                        // LeaveRoom runs before SignOut here, while the Cancel path below only
                        // leaves the room and keeps the sign-in.
                        this.gameReversi.SignOut();
                        this.Audio.Play ();
                    }

                    if (GUI.Button(new Rect(185, 95, 100, 50), "Cancel", this.myButtonStyle))
                    {
                        this.gameReversi.LeaveRoom();
                        this.gameReversi.networkgame = false;
                        this.Audio.Play ();
                    }
                }
                else // or just if user wants to start a online game
                {
                    if (GUI.Button(new Rect(25, 95, 150, 50), "Start an\nOnline Game", this.myButtonStyle))
                    {
                        this.gameReversi.SignInAndStartMPGame();
                        this.Audio.Play ();
                    }
                    
                    if (GUI.Button(new Rect(185, 95, 100, 50), "Close", this.myButtonStyle))
                    {
                        this.Manager.ShowLobbyDialog();
                        this.Audio.Play ();
                    }
                }
            }
            else if (this.onAuthentication) // if user is signing in
            {
                // Just wait for result...

                if (GUI.Button(new Rect(185, 95, 100, 50), "Cancel", this.myButtonStyle))
                {
                    this.gameReversi.SignOut();
                    this.gameReversi.networkgame = false;
                    this.Audio.Play ();
                }
            }
            else // if user is just not in playing online create signing in dialog.
            {
                if (GUI.Button(new Rect(25, 95, 150, 50), "Sign in", this.myButtonStyle))
                {
                    // networkgame is set before SignInAndStartMPGame is called, so it is already
                    // true while that call runs.
                    this.gameReversi.networkgame = true;
                    this.gameReversi.SignInAndStartMPGame();
                    this.Audio.Play ();
                }
                
                if (GUI.Button(new Rect(185, 95, 100, 50), "Close", this.myButtonStyle))
                {
                    this.Manager.ShowLobbyDialog();
                    this.Audio.Play ();
                }
            }

            GUI.Box(new Rect(this.size.x - 33, 3, 30, 20), string.Empty);

            if (GUI.Button(new Rect(this.size.x - 33, 3, 30, 20), ". X .."))
            {
                this.Manager.ShowLobbyDialog();
                this.Audio.Play ();
            }
        }
    }
}
