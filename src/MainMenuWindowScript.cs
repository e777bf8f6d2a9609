/*
 * Draws the main menu window from an Inspector-filled list of entries, each a labelled button that
 * sends its function name as a message to its script object. Before drawing, each GUI pass
 * rewrites the first two entries from the GameReversi player flags. With both sides human, the
 * first entry starts a new game and the second is hidden; otherwise the first opens level
 * selection and the second restarts the current level. Close and the title-bar X both call
 * ShowMainMenu.
 */
using UnityEngine;
using System;
using System.Xml.Linq;
using static ChessEngine.Model.Player;

public class MainMenuWindowScript : MenuWindowScript
{
    [Serializable]
    public class MenuElement
    {
        public Texture icon;
        public string label;
        public bool locked;
        /// <summary>
        /// This is the receiver of the SendMessage call. An entry whose script is null is drawn but
        /// does nothing when clicked.
        /// </summary>
        public GameObject script;
        public string function;
        public string[] parameters;
    }
    public MenuElement[] menuElements;

    private GUIStyle myButtonStyle;
    private GUIStyle myOtherButtonStyle;
    private GameReversi gameReversi;
	void Awake()
	{
		
		this.gameReversi = GameObject.Find("Chess").GetComponent<GameReversi>();
		
	}

    public PlayerIntellegenceNames PlayerWhiteIntellegence { get; set; }

    public PlayerIntellegenceNames PlayerBlackIntellegence { get; set; }

    protected override void Start()
    {
        base.Start();

        this.speed                  = 40;
        this.currentSize            = this.size;
        this.position               = new Vector2((this.aspect.x - this.size.x) / 2, -this.size.y);
        this.currentPosition        = this.position;

        this.myButtonStyle          = new GUIStyle(this.skin.button);
        this.myButtonStyle.fontSize = 18;
        this.myButtonStyle.alignment = TextAnchor.MiddleLeft;

        this.myOtherButtonStyle          = new GUIStyle(this.skin.button);
        this.myOtherButtonStyle.fontSize = 18;
    }

    protected override void Update()
    {
        base.Update();
    }


    protected override void WindowFunction(int windowID)
    {
		// Index 1 is written below, so menuElements needs at least two entries.
		if (this.gameReversi.human && this.gameReversi.humanW)
		{
			this.menuElements[0].label = "New Game\n<size=11>Human vs Human</size>";
			this.menuElements[0].function = "NewGame";
		}
		else
		{
			this.menuElements[0].label = "Start a Level\n<size=11>" + (this.gameReversi.human ? "Human" : "Computer") + " vs " + (this.gameReversi.humanW ? "Human" : "Computer")  + "</size>";
			this.menuElements[0].function = "ShowSelectLevel";
			this.menuElements[1].locked = false;
		}

		if (this.gameReversi.human && this.gameReversi.humanW)
		{
			this.menuElements[1].locked = true;
			// The height grows 60 pixels per visible button. With four entries it is 275 when
			// entry 1 is hidden and 335 otherwise.
			this.size.y = 95 + 60 * (this.menuElements.Length - 1);
		}
		else
		{
			this.menuElements[1].locked = false;
			this.size.y = 95 + 60 * this.menuElements.Length;
			this.menuElements[1].label = "Restart Level " + this.gameReversi.level.ToString() + "\n<size=11>" + (this.gameReversi.human ? "Human" : "Computer") + " vs " + (this.gameReversi.humanW ? "Human" : "Computer")  + "</size>";
		}
		
        GUI.Box(new Rect(10, 22, this.size.x - 20, this.size.y - 87), string.Empty);
        
        int o;
        for (int i = o = 0; i < this.menuElements.Length; i++)
            if (!this.menuElements[i].locked)
        {
            // o counts only unlocked entries, so a hidden entry leaves no gap, and each button's y
            // is 30 plus 60 for every earlier visible button.
            if (GUI.Button(new Rect((this.size.x - 200) / 2, 30 + o++ * 60, 200, 50), new GUIContent(this.menuElements[i].label, this.menuElements[i].icon), this.myButtonStyle) && this.menuElements[i].script != null)
            {
				if (i == 1)
				{
					if (!this.gameReversi.human || !this.gameReversi.humanW)
					{
						// Restarting with a computer player calls ShowMainMenu before the message
						// is sent.
						this.Manager.ShowMainMenu();
					}
				}
                this.menuElements[i].script.SendMessage(this.menuElements[i].function);
                this.Audio.Play ();
            }
		}

        GUI.Box(new Rect(this.size.x - 110, this.size.y - 60, 100, 50), string.Empty);
        if (GUI.Button(new Rect(this.size.x - 110, this.size.y - 60, 100, 50), "Close", this.myOtherButtonStyle))
        {
            this.Manager.ShowMainMenu();
            this.Audio.Play ();
        }

        GUI.Box(new Rect(this.size.x - 33, 3, 30, 20), string.Empty);
 
        if (GUI.Button(new Rect(this.size.x - 33, 3, 30, 20), ". X .."))
        {
            this.Manager.ShowMainMenu();
            this.Audio.Play ();
        }
    }
}
