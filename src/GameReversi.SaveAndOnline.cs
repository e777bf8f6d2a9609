/*
 * Converts a clicked square name into board coordinates and checks it against the engine's legal
 * moves. It also saves and loads a game as one XML element, shows interstitial ads after a delay,
 * and runs Google Play Games real-time multiplayer. The multiplayer path runs from sign-in to
 * StartMatchMaking, which registers this object as the room listener, and then through the room
 * callbacks. On connection, networkreversi starts a network game. Humani and Humanj hold the
 * chosen square, and both local clicks and received network messages write them.
 * nbRoomConnectionError is 0 after a successful connection, counts failed attempts, and is set to
 * -1 when the user cancels, which stops automatic retries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GeneralReversi;
using GoogleMobileAds.Api;

public partial class GameReversi : MonoBehaviour, RealTimeMultiplayerListener
{
    /// <summary>
    /// Returns true when the named square is among Engine.movablePositions. As a side effect, it
    /// writes the square into Humani and Humanj for the caller to use.
    /// </summary>
    public bool HumanChosen(String obj)
    {
        bool coupfound = false;

        // Rank 8 maps to row 0 and rank 1 to row 7, while files a to h map to columns 0 to 7; for
        // example, "c3" gives Humani 5 and Humanj 2. A name that matches none of these lines
        // leaves Humani and Humanj at their previous values.
        if (obj == "a8") { Humani = 0; Humanj = 0; }
        if (obj == "b8") { Humani = 0; Humanj = 1; }
        if (obj == "c8") { Humani = 0; Humanj = 2; }
        if (obj == "d8") { Humani = 0; Humanj = 3; }
        if (obj == "e8") { Humani = 0; Humanj = 4; }
        if (obj == "f8") { Humani = 0; Humanj = 5; }
        if (obj == "g8") { Humani = 0; Humanj = 6; }
        if (obj == "h8") { Humani = 0; Humanj = 7; }
        if (obj == "a7") { Humani = 1; Humanj = 0; }
        if (obj == "b7") { Humani = 1; Humanj = 1; }
        if (obj == "c7") { Humani = 1; Humanj = 2; }
        if (obj == "d7") { Humani = 1; Humanj = 3; }
        if (obj == "e7") { Humani = 1; Humanj = 4; }
        if (obj == "f7") { Humani = 1; Humanj = 5; }
        if (obj == "g7") { Humani = 1; Humanj = 6; }
        if (obj == "h7") { Humani = 1; Humanj = 7; }
        if (obj == "a6") { Humani = 2; Humanj = 0; }
        if (obj == "b6") { Humani = 2; Humanj = 1; }
        if (obj == "c6") { Humani = 2; Humanj = 2; }
        if (obj == "d6") { Humani = 2; Humanj = 3; }
        if (obj == "e6") { Humani = 2; Humanj = 4; }
        if (obj == "f6") { Humani = 2; Humanj = 5; }
        if (obj == "g6") { Humani = 2; Humanj = 6; }
        if (obj == "h6") { Humani = 2; Humanj = 7; }
        if (obj == "a5") { Humani = 3; Humanj = 0; }
        if (obj == "b5") { Humani = 3; Humanj = 1; }
        if (obj == "c5") { Humani = 3; Humanj = 2; }
        if (obj == "d5") { Humani = 3; Humanj = 3; }
        if (obj == "e5") { Humani = 3; Humanj = 4; }
        if (obj == "f5") { Humani = 3; Humanj = 5; }
        if (obj == "g5") { Humani = 3; Humanj = 6; }
        if (obj == "h5") { Humani = 3; Humanj = 7; }
        if (obj == "a4") { Humani = 4; Humanj = 0; }
        if (obj == "b4") { Humani = 4; Humanj = 1; }
        if (obj == "c4") { Humani = 4; Humanj = 2; }
        if (obj == "d4") { Humani = 4; Humanj = 3; }
        if (obj == "e4") { Humani = 4; Humanj = 4; }
        if (obj == "f4") { Humani = 4; Humanj = 5; }
        if (obj == "g4") { Humani = 4; Humanj = 6; }
        if (obj == "h4") { Humani = 4; Humanj = 7; }
        if (obj == "a3") { Humani = 5; Humanj = 0; }
        if (obj == "b3") { Humani = 5; Humanj = 1; }
        if (obj == "c3") { Humani = 5; Humanj = 2; }
        if (obj == "d3") { Humani = 5; Humanj = 3; }
        if (obj == "e3") { Humani = 5; Humanj = 4; }
        if (obj == "f3") { Humani = 5; Humanj = 5; }
        if (obj == "g3") { Humani = 5; Humanj = 6; }
        if (obj == "h3") { Humani = 5; Humanj = 7; }
        if (obj == "a2") { Humani = 6; Humanj = 0; }
        if (obj == "b2") { Humani = 6; Humanj = 1; }
        if (obj == "c2") { Humani = 6; Humanj = 2; }
        if (obj == "d2") { Humani = 6; Humanj = 3; }
        if (obj == "e2") { Humani = 6; Humanj = 4; }
        if (obj == "f2") { Humani = 6; Humanj = 5; }
        if (obj == "g2") { Humani = 6; Humanj = 6; }
        if (obj == "h2") { Humani = 6; Humanj = 7; }
        if (obj == "a1") { Humani = 7; Humanj = 0; }
        if (obj == "b1") { Humani = 7; Humanj = 1; }
        if (obj == "c1") { Humani = 7; Humanj = 2; }
        if (obj == "d1") { Humani = 7; Humanj = 3; }
        if (obj == "e1") { Humani = 7; Humanj = 4; }
        if (obj == "f1") { Humani = 7; Humanj = 5; }
        if (obj == "g1") { Humani = 7; Humanj = 6; }
        if (obj == "h1") { Humani = 7; Humanj = 7; }



        // Engine positions use a row stride of size + 1 with a one-cell border, so one is
        // subtracted from both parts. With size 8, position 48 decodes to 48 / 9 - 1 = 4 and 48 %
        // 9 - 1 = 2, which is row 4, column 2.
        for (int i = 0; i < Engine.movablePositions.Length; i++)
        {
            print("Movable Positions yo : " + Engine.movablePositions[i].position);
            int a = (Engine.movablePositions[i].position / (size + 1) - 1);
            int b = (Engine.movablePositions[i].position % (size + 1) - 1);

            // The loop does not stop at a match; one matching legal move is enough for the result
            // to be true.
            if ((Humani == a) && (Humanj == b))
                coupfound = true;
        }
        return coupfound;
    }

    /// <summary>
    /// Writes the whole game as attributes of a single root Game element. Booleans are stored as
    /// the strings "true" and "false", and LoadGame reads these back.
    /// </summary>
    void SaveGame(String fileName)
    {
        int i = 0;
        XmlDocument doc = new XmlDocument();
        XmlElement gameNode = doc.CreateElement("Game");
        doc.AppendChild(gameNode);
        gameNode.SetAttribute("Level", level.ToString());
        if (options.isBlackComputerSelected == true)
            gameNode.SetAttribute("complayerb", "true");
        else
            gameNode.SetAttribute("complayerb", "false");
        if (options.isBlackHumanSelected == true)
            gameNode.SetAttribute("humanplayerb", "true");
        else
            gameNode.SetAttribute("humanplayerb", "false");
        if (options.isWhiteComputerSelected == true)
            gameNode.SetAttribute("complayerw", "true");
        else
            gameNode.SetAttribute("complayerw", "false");
        if (options.isWhiteHumanSelected == true)
            gameNode.SetAttribute("humanplayerw", "true");
        else
            gameNode.SetAttribute("humanplayerw", "false");
        // This attribute holds the number of recorded moves, not the board size. LoadGame reads it
        // back as the loop count for the move attributes.
        gameNode.SetAttribute("size", listemoves.Count.ToString());
        if (doTimer == true)
            gameNode.SetAttribute("dotimer", "true");
        else
            gameNode.SetAttribute("dotimer", "false");
        if (doTimerB == true)
            gameNode.SetAttribute("dotimerb", "true");
        else
            gameNode.SetAttribute("dotimerb", "false");
        if (doTimerW == true)
            gameNode.SetAttribute("dotimerw", "true");
        else
            gameNode.SetAttribute("dotimerw", "false");
        gameNode.SetAttribute("timer", timer.ToString());
        gameNode.SetAttribute("whitetimer", whiteTimer.ToString());
        gameNode.SetAttribute("blacktimer", blackTimer.ToString());
        if (endofg == true)
            gameNode.SetAttribute("endofg", "true");
        else
            gameNode.SetAttribute("endofg", "false");
        gameNode.SetAttribute("pieceid", piecesFactory.pieceID.ToString());
        // Moves are stored in list order as move0, move1 and so on, so the numbering matches the
        // "size" count written above.
        foreach (int nummove in listemoves)
        {
            gameNode.SetAttribute("move" + i.ToString(), nummove.ToString());
            i++;
        }
        
        // A failed save is only logged, so the caller gets no signal that the file was not
        // written.
        try
        {
            doc.Save(fileName);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Returns false when the file cannot be loaded or has no root Game element. Otherwise, each
    /// attribute that is absent or empty leaves the current field value unchanged.
    /// </summary>
    bool LoadGame(String strFileName)
    {


        XmlDocument doc = new XmlDocument();
        // With no resolver, external resources referenced by the document, such as a DTD, are not
        // fetched during Load.
        doc.XmlResolver = null;
        try
        {
            doc.Load(strFileName);
        }
        catch
        {
            return false;
        }
        XmlElement gameNode = (XmlElement)doc.SelectSingleNode("/Game");

        if (gameNode == null)
            return false;
  
        if (gameNode.GetAttribute("Level") != String.Empty)
        {
            level = int.Parse(gameNode.GetAttribute("Level"));
        }

        if (gameNode.GetAttribute("complayerb") != String.Empty)
        {
            // Any non-empty value other than "true" is read as false, which matches the two
            // strings SaveGame writes.
            if (gameNode.GetAttribute("complayerb") == "true")
                options.isBlackComputerSelected = true;
            else
                options.isBlackComputerSelected = false;
        }

        if (gameNode.GetAttribute("humanplayerb") != String.Empty)
        {
            if (gameNode.GetAttribute("humanplayerb") == "true")
                options.isBlackHumanSelected = true;
            else
                options.isBlackHumanSelected = false;
        }

        if (gameNode.GetAttribute("complayerw") != String.Empty)
        {
            if (gameNode.GetAttribute("complayerw") == "true")
                options.isWhiteComputerSelected = true;
            else
                options.isWhiteComputerSelected = false;
        }

        if (gameNode.GetAttribute("humanplayerw") != String.Empty)
        {
            if (gameNode.GetAttribute("humanplayerw") == "true")
                options.isWhiteHumanSelected = true;
            else
                options.isWhiteHumanSelected = false;
        }

        if (gameNode.GetAttribute("size") != String.Empty)
        {
            listesize = int.Parse(gameNode.GetAttribute("size"));
        }

        if (gameNode.GetAttribute("dotimer") != String.Empty)
        {
            if (gameNode.GetAttribute("dotimer") == "true")
                doTimer = true;
            else
                doTimer = false;
        }

        if (gameNode.GetAttribute("dotimerb") != String.Empty)
        {
            if (gameNode.GetAttribute("dotimerb") == "true")
                doTimerB = true;
            else
                doTimerB = false;
        }

        if (gameNode.GetAttribute("dotimerw") != String.Empty)
        {
            if (gameNode.GetAttribute("dotimerw") == "true")
                doTimerW = true;
            else
                doTimerW = false;
        }

        if (gameNode.GetAttribute("endofg") != String.Empty)
        {
            if (gameNode.GetAttribute("endofg") == "true")
                endofg = true;
            else
                endofg = false;
        }
        if (gameNode.GetAttribute("timer") != String.Empty)
        {
            timer = int.Parse(gameNode.GetAttribute("timer"));
        }
        if (gameNode.GetAttribute("blacktimer") != String.Empty)
        {
            blackTimer = int.Parse(gameNode.GetAttribute("blacktimer"));
        }
        if (gameNode.GetAttribute("whitetimer") != String.Empty)
        {
            whiteTimer = int.Parse(gameNode.GetAttribute("whitetimer"));
        }
        if (gameNode.GetAttribute("pieceid") != String.Empty)
        {
            piecesFactory.pieceID = int.Parse(gameNode.GetAttribute("pieceid"));
        }
        // If the "size" attribute was missing, listesize keeps whatever value it held before this
        // call.
        if (listesize != 0)
        {
            string strmove;
            int move;
            for (int i = 0; i < listesize; i++)
            {
                // Moves are appended to listemoves in the same order SaveGame wrote them, after
                // any entries the list already holds.
                strmove = gameNode.GetAttribute("move" + i.ToString());
                move = int.Parse(strmove);
                print("coup " + i.ToString() + " " + move);
                listemoves.Add(move);
                print("list count = " + listemoves.Count);
            }
        }
        return true;
    }

    /// <summary>
    /// Coroutine that sets unpaused after the given delay in seconds, so code that waits on the
    /// flag resumes then.
    /// </summary>
    IEnumerator WaitForComp(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        unpaused = true;
    }
    /// <summary>
    /// After a two-second wait, shows the interstitial only if one has finished loading. Otherwise
    /// it starts a new load, so an ad can appear on a later call but not on this one.
    /// </summary>
    IEnumerator ShowInterstitial()
    {
        yield return new WaitForSeconds(2f);
        if (Interstitial != null && Interstitial.IsLoaded())
        {
            Interstitial.Show();
        }
        else
        {
            RequestInterstitial();
        }
    }
    /// <summary>
    /// Replaces the Interstitial field with a new ad object and starts loading it. Loading finishes
    /// later, which is why ShowInterstitial checks IsLoaded before showing.
    /// </summary>
    void RequestInterstitial()
    {
        // Initialize an InterstitialAd.
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        this.Interstitial = new InterstitialAd(adUnitId);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        Interstitial.LoadAd(request);
    }

    /// <summary>
    /// The true argument to Authenticate asks for silent sign-in. Both outcomes update the lobby
    /// text and the menu's authenticated state.
    /// </summary>
    public void TrySilentSignIn()
    {

        if (!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.Authenticate((bool success) =>
            {
                if (success)
                {
                    menuManager.SetLobbyMessage("You are signed in.\nWelcome " + PlayGamesPlatform.Instance.localUser.userName);
                    menuManager.IsAuthenticated(true);
                }
                else
                {
                    menuManager.SetLobbyMessage("You are not signed in.");
                    menuManager.IsAuthenticated(false);
                }
            }, true);
        }
        else
        {
            menuManager.SetLobbyMessage("You are already signed in.");
            menuManager.IsAuthenticated(true);
        }
    }

    /// <summary>
    /// OnAuthentication(true) marks sign-in as in progress, and both callback branches clear it.
    /// Matchmaking starts only when sign-in succeeds or the user is already signed in.
    /// </summary>
    public void SignInAndStartMPGame()
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            menuManager.OnAuthentication(true);
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    menuManager.OnAuthentication(false);
                    menuManager.SetLobbyMessage("You are signed in.\nWelcome "+ PlayGamesPlatform.Instance.localUser.userName);
                    menuManager.IsAuthenticated(true);
                    StartMatchMaking();
                }
                else
                {
                    menuManager.OnAuthentication(false);
                    menuManager.SetLobbyMessage("You are not signed in.\nYou may have an Internet connexion.");
                    menuManager.IsAuthenticated(false);
                }
            });
        }
        else
        {
            menuManager.OnAuthentication(false);
            menuManager.SetLobbyMessage("You are already signed in.");
            menuManager.IsAuthenticated(true);
            StartMatchMaking();
        }
    }

    /// <summary>
    /// Resets every sign-in and authentication indicator in the menu so it matches the signed-out
    /// platform state.
    /// </summary>
    public void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        menuManager.SetLobbyMessage("You are not signed in.");
        menuManager.IsAuthenticated(false);
        menuManager.OnAuthentication(false);
    }

    public bool IsAuthenticated()
    {
        return PlayGamesPlatform.Instance.localUser.authenticated;
    }

    /// <summary>
    /// Passing this object as the listener routes the room callbacks below to this class.
    /// </summary>
    private void StartMatchMaking()
    {
        menuManager.SetLobbyMessage("Starting a multi-player game.");
        menuManager.IsInRoom(false);
        menuManager.OnMatchmaking(true);
        PlayGamesPlatform.Instance.RealTime.CreateQuickGame(minimumOpponents, maximumOpponents, this.gameVariation, this);
    }

    public List<Participant> GetAllPlayers()
    {
        return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
    }
    public void displayAllParticipants(List<Participant> playerList)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            string pid = playerList[i].ParticipantId;
            Debug.Log("Participants " + pid);
        }
    }

    /// <summary>
    /// Used by ispreminroom to tell the local player apart from the remote one in the participant
    /// list.
    /// </summary>
    public string GetMyParticipantId()
    {
        return PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId;
    }

    /// <summary>
    /// Setting the counter to -1 before leaving stops OnRoomConnected from retrying after a
    /// failure. It also skips the opponent message in OnLeftRoom, which shows only when the counter
    /// is 0.
    /// </summary>
    public void LeaveRoom()
    {
        menuManager.SetLobbyMessage("You have canceled the game.\nYou can start a new one.");
        nbRoomConnectionError = -1;
        PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        menuManager.IsInRoom(false);
        menuManager.OnMatchmaking(false);
    }

    // Implement RealTimeMultiplayerListener
    public void OnRoomSetupProgress(float percent)
    {
        string displayMessage = "Searching for an opponent...";
        menuManager.SetLobbyMessage(displayMessage);
    }

    //a room is created or our room was joined!
    public void OnRoomConnected(bool success)
    {
        // A success resets the failure count to 0 and starts the network game at the current
        // level.
        if (success)
        {
            showingWaitingRoom = false;
            nbRoomConnectionError = 0;
            menuManager.SetLobbyMessage("We found an opponent.\nThe multi-player game can start.");
            menuManager.IsInRoom(true);
            menuManager.OnMatchmaking(false);
            menuManager.ShowLobbyDialog();
            menuManager.ShowMainMenu();
            networkreversi(level);
        }
        else
        {
            menuManager.IsInRoom(false);
            // Starting from 0, the first and second failures retry matchmaking and the third gives
            // up and ends network mode. A value of -1 means the user cancelled, so no retry is
            // made.
            if (nbRoomConnectionError > -1)
            {
                nbRoomConnectionError++;
                if (nbRoomConnectionError < 3)
                {
                    StartMatchMaking();
                }
                else
                {
                    menuManager.SetLobbyMessage("Something goes wrong.\nYou may have an Internet connexion.");
                    menuManager.OnMatchmaking(false);
                    networkgame = false;
                }
            }
            else
            {
                menuManager.OnMatchmaking(false);
            }
        }
    }

    /// <summary>
    /// Needs at least two connected participants. The player whose id matches the first entry in
    /// the list becomes white and has the first turn, while the other becomes black and waits.
    /// </summary>
    public void ispreminroom()
    {
        string strSituation = string.Empty;
        ListPlayers = GetAllPlayers();
        strSituation = ListPlayers[0].DisplayName + " " + ListPlayers[1].DisplayName;
        menuManager.SetLobbyMessage(strSituation);
        myPid = this.GetMyParticipantId();
        if (myPid == ListPlayers[0].ParticipantId)
        {
            remPid = ListPlayers[1].ParticipantId;
            iamwhite = true;
            montour = true;
        }
        else
        {
            remPid = ListPlayers[0].ParticipantId;
            iamwhite = false;
            montour = false;
        }
    }
    public void OnLeftRoom()
    {
        // The opponent's name is shown only after a successful connection, when the counter is 0.
        // White reads displayNames[1] and black reads displayNames[0].
        if (nbRoomConnectionError > -2)
        {
            if (nbRoomConnectionError == 0)
            {
                menuManager.SetLobbyMessage("You have left the game against\n" + displayNames[(iamwhite) ? 1 : 0]);
            }
            menuManager.OnMatchmaking(false);
            menuManager.IsInRoom(false);


            // When no result is pending, network mode is dropped and HumanToComp is called with
            // the local colour. The game is marked over if the settings now pit the local human
            // against a computer.
            if (!sendResult)
            {
                menuManager.SetLevelCaption("Level " + level);
                connected = false;
                networkgame = false;
                menuManager.UnsetMultiplayer();

                ReversiGame.HumanToComp(iamwhite);
                if ((iamwhite) && (options.isWhiteHumanSelected) && (options.isBlackComputerSelected))
                {
                    endofg = true;
                }
                if ((!iamwhite) && (options.isBlackHumanSelected) && (options.isWhiteComputerSelected))
                {
                    endofg = true;
                }
            }
        }
    }

    /// <summary>
    /// Reopens the lobby dialog if it is hidden so the message is visible, then leaves the room.
    /// </summary>
    public void OnParticipantLeft(Participant participant)
    {
        if (!lobbyDialogWindow.show)
        {
            menuManager.ShowLobbyDialog();
        }
        menuManager.SetLobbyMessage("Player " + participant.ParticipantId + " has left.");
        PlayGamesPlatform.Instance.RealTime.LeaveRoom();
    }

    public void OnPeersConnected(string[] participantIds)
    {
        // Each id overwrites the lobby message, so only the last one stays visible.
        foreach (string participantId in participantIds)
        {
            menuManager.SetLobbyMessage("Player " + participantId + " has joined.");
        }
    }

    public void OnPeersDisconnected(string[] participantIds)
    {
        foreach (string participantId in participantIds)
        {
            menuManager.SetLobbyMessage("Player " + participantId + " has left.");
        }
        // Unlike OnLeftRoom, this fallback runs without checking sendResult or the connection
        // counter.
        PlayGamesPlatform.Instance.RealTime.LeaveRoom();

        ReversiGame.HumanToComp(iamwhite);
        connected = false;
        networkgame = false;
        if ((iamwhite) && (options.isWhiteHumanSelected) && (options.isBlackComputerSelected))
        {
            endofg = true;
        }
        if ((!iamwhite) && (options.isBlackHumanSelected) && (options.isWhiteComputerSelected))
        {
            endofg = true;
        }
    }

    // Send a message to a specific participant using their participant id
    public void SendMessageToPid(bool isReliable, string participantId, byte[] message)
    {
        PlayGamesPlatform.Instance.RealTime.SendMessage(isReliable, participantId, message);
    }

    // Send a message to all other participants, using reliable or unreliable delivery
    public void SendMessageToAll(bool isReliable, byte[] message)
    {
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(isReliable, message);
    }

    /// <summary>
    /// The first byte is a message tag and the remaining bytes are the payload, which is copied
    /// into contenu. A one-byte message gives an empty payload, and an empty array is ignored.
    /// </summary>
    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        if (data.Length > 0)
        {
            ArraySegment<byte> segment = new ArraySegment<byte>(data, 1, data.Length - 1);
            byte[] contenu = new byte[segment.Count];
            Array.Copy(segment.Array, segment.Offset, contenu, 0, segment.Count);
            switch (data[0])
            {
                case 0: // Opponent avatar
                    // The payload is passed as image file bytes, and the avatar is shown only if
                    // LoadImage reports success.
                    bool bResult = opponentAvatar.LoadImage(contenu);
                    if (bResult)
                        menuManager.SetOpponentAvatar(iamwhite, opponentAvatar);
                    break;
                case 1: // Opponent name
                    // The name is decoded as UTF-8, and an empty result changes nothing.
                    String opponentName = System.Text.Encoding.UTF8.GetString(contenu);
                    if (!String.IsNullOrEmpty(opponentName))
                    {
                        menuManager.SetOpponentName(iamwhite, opponentName);
                        menuManager.SetLobbyMessage("You are playing with\n" + opponentName);
                    }
                    break;
                // Any tag other than 0 or 1 is treated as a move, with byte 1 as the row and byte
                // 2 as the column. For example, {2, 3, 4} sets Humani to 3 and Humanj to 4. Values
                // outside 0 to size-1 are ignored.
                default: // piece position
                    if (data.Length < 3)
                        break;
                    int i = data[1];
                    int j = data[2];
                    if (i < 0 || i >= size || j < 0 || j >= size)
                        break;
                    Humani = i;
                    Humanj = j;
                    // This flag tells the game loop that Humani and Humanj now hold the opponent's
                    // move.
                    coupreceived = true;
                    break;
            }
        }
    }
}
