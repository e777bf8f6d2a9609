// The start's scene: builds, through the engine stand-in, the objects that the scripts look up by
// name, with the inspector values that they read. Art (meshes, materials, textures, sprites,
// sounds) is a blank placeholder with a name.
using UnityEngine;
using UnityEngine.StandIn;

public static class Scene
{
    public static void Build()
    {
        // Nothing in Build runs a frame. Program calls Loop.StartScene and Loop.Frame only after
        // Build returns, so the scripts see the finished scene.
        Loop.Reset();
        GameObject prefabs = new GameObject("Prefabs");
        // Deactivated before anything is parented under it. The square and disc templates made by
        // Square and Disc live here, apart from the playing objects.
        prefabs.SetActive(false);

        GameObject chess = new GameObject("Chess");
        // The chess manager's scripts run first, so the reversi game has the last word at start.
        chess.AddComponent<GameManager>();
        ChessManager chessManager = chess.AddComponent<ChessManager>();
        GameReversi reversi = chess.AddComponent<GameReversi>();
        reversi.Audio = chess.AddComponent<AudioSource>();
        reversi.MatNormal = Mat("Normal");
        reversi.MatRed = Mat("Red");
        // One Material instance fills both reversi fields, so a change made through either field
        // is seen through the other.
        reversi.MatHiglighted = reversi.materialHiglight = Mat("Highlight");
        reversi.textHighlighted = Tex("Highlight");
        chessManager.meshQueen = Mesh("Queen");
        chessManager.meshBishop = Mesh("Bishop");
        chessManager.meshKnight = Mesh("Knight");
        chessManager.meshRook = Mesh("Rook");
        chessManager.meshPawn = Mesh("Pawn");

        // The board and its 64 squares (SquaresFactory.Awake builds them from the prefabs).
        GameObject board = Child("Board", chess);
        SquaresFactory squares = board.AddComponent<SquaresFactory>();
        SquaresBehaviourScript squaresBehaviour = board.AddComponent<SquaresBehaviourScript>();
        // Both square templates sit under the inactive Prefabs object, and each carries only a
        // Renderer and a MeshCollider, with no material set.
        squares.squarePrefabs = new SquaresFactory.SquarePrefabs { White = Square("WhiteSquare", prefabs), Black = Square("BlackSquare", prefabs) };
        squares.squareMaterials = new SquaresFactory.SquareMaterials { White = Mat("WhiteSquare"), Black = Mat("BlackSquare"), WhiteSelected = Mat("WhiteSelected"), BlackSelected = Mat("BlackSelected") };
        // One texture set and three board textures, so these arrays have lengths 1 and 3.
        squares.squareTextures = new[] { new SquaresFactory.SquareTextures { White = Tex("White"), Black = Tex("Black"), WhiteBase = Tex("WhiteBase"), BlackBase = Tex("BlackBase") } };
        squares.boardTextures = new[] { Tex("Board0"), Tex("Board1"), Tex("Board2") };
        squares.board = Child("BoardMesh", board);
        squares.board.AddComponent<Renderer>().sharedMaterial = Mat("Board");
        // These are the same two Material instances as in squareMaterials, not new ones, so the
        // factory and the board script share them.
        squaresBehaviour.matWhiteSelected = squares.squareMaterials.WhiteSelected;
        squaresBehaviour.matBlackSelected = squares.squareMaterials.BlackSelected;

        // The reversi discs: material[0] is materialList[0] (black face), material[1] materialList[2] (white face).
        GameObject playerPieces = Child("PlayerPieces", chess);
        PiecesFactory discs = playerPieces.AddComponent<PiecesFactory>();
        Material blackFace = Mat("BlackFace"), whiteFace = Mat("WhiteFace");
        discs.materialList = new[] { blackFace, Mat("Grey"), whiteFace };
        discs.material = new[] { blackFace, whiteFace };
        discs.prefabList = new[] { Discs("Disc", prefabs), Discs("Dama", prefabs) };
        // piecePrefabs is the first entry of prefabList, the Disc pair; the Dama pair is reachable
        // only through prefabList[1].
        discs.piecePrefabs = discs.prefabList[0];
        discs.meshs = new PiecesFactory.PieceMeshs[5];
        // Five mesh sets, i from 0 to 4, each with names ending in i (Pawn0 to King4) and its own
        // two materials, White i then Black i.
        for (int i = 0; i < 5; i++)
        {
            discs.meshs[i] = new PiecesFactory.PieceMeshs { pawn = Mesh("Pawn" + i), rook = Mesh("Rook" + i), knight = Mesh("Knight" + i), bishop = Mesh("Bishop" + i), queen = Mesh("Queen" + i), king = Mesh("King" + i), materials = new[] { Mat("White" + i), Mat("Black" + i) } };
        }

        // The chess pieces, in ChessManager.FindPiece's names, on their start squares.
        string[] back = { "Rook_B", "Knight_W", "Bishop_B", "Queen_W", "King_B", "Bishop_W", "Knight_B", "Rook_W" };
        // backBlack is back with the last letter of each entry swapped between W and B. The
        // entries go into the object names as written, and ChessPieces strips their last two
        // characters to get a kind.
        string[] backBlack = { "Rook_W", "Knight_B", "Bishop_W", "Queen_B", "King_W", "Bishop_B", "Knight_W", "Rook_B" };
        // White's back rank is 1 with pawns on 2, and black's is 8 with pawns on 7. Rank r goes to
        // z = -7 + 2(r - 1), which gives -7, -5, 7 and 5.
        ChessPieces("WhitePieces", "White_", back, 1, 2, chess);
        ChessPieces("BlackPieces", "Black_", backBlack, 8, 7, chess);

        // The cameras: eight views, the first one enabled.
        GameObject cameras = new GameObject("Cameras");
        CameraBehaviourScript cameraBehaviour = cameras.AddComponent<CameraBehaviourScript>();
        cameraBehaviour.views = new CameraBehaviourScript.ViewProperty[8];
        for (int i = 0; i < 8; i++)
        {
            // Even views sit at z = -20 facing 0 degrees, and odd ones at z = 20 turned 180. Views
            // 2 and 3 are orthographic, and only view 0 starts enabled. All views share zoom 20 to
            // 60, clip planes 0.3 to 1000 and the same two pan corners.
            cameraBehaviour.views[i] = new CameraBehaviourScript.ViewProperty
            {
                enabled = i == 0, position = new Vector3(0, 20, i % 2 == 0 ? -20 : 20), rotation = new Vector3(45, i % 2 == 0 ? 0 : 180, 0),
                orthographic = i == 2 || i == 3, zoomMinMax = new Vector2(20, 60), near = 0.3f, far = 1000,
                pan = new[] { new Vector2(-10, 10), new Vector2(10, -10) }
            };
        }
        GameObject mainCamera = Child("Main Camera", cameras);
        // MainCamera is the tag under which Unity's Camera.main finds a camera.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();

        // The menus; their manager is added after the windows, so that the windows start first and
        // the manager's Start moves them from where they start.
        GameObject menus = new GameObject("Menus");

        // Window makes a named root object holding the script, caption, size and a skin, so only
        // the fields set after the call differ between windows.
        MenuBarScript menuBar = Window<MenuBarScript>("MenuBar", "", 80, 664);
        string[] barFunctions = { "ShowMainMenu", "ShowMoveHistory", "ShowCapturedPieces", "UndoMove", "Switch2D3D", "ShowCustomView", "ShowCustomChess", "SetAudioVolume" };
        string[] barIcons = { "Menu", "History", "Discs", "Undo", "3D", "View", "Custom", "Sound" };
        menuBar.menuElements = new MenuBarScript.MenuElement[barFunctions.Length];
        for (int i = 0; i < barFunctions.Length; i++)
        {
            // Each bar element names its method by string, with no parameters, and points script
            // at the Menus object. barIcons pairs with barFunctions by index, so the two arrays
            // must keep the same length and order.
            menuBar.menuElements[i] = new MenuBarScript.MenuElement { icon = Tex(barIcons[i]), script = menus, function = barFunctions[i], parameters = new string[0] };
        }
        menuBar.sliderIcon = Tex("Slider");

        MainMenuWindowScript mainMenu = Window<MainMenuWindowScript>("MainMenu", "Main Menu", 300, 395);
        string[] mainFunctions = { "ShowSelectLevel", "RestartLevel", "ShowOptions", "ShowLobbyDialog", "ShowExitDialog" };
        string[] mainLabels = { "Start a Level", "Restart Level", "Options", "Online Game", "Exit" };
        mainMenu.menuElements = new MainMenuWindowScript.MenuElement[mainFunctions.Length];
        for (int i = 0; i < mainFunctions.Length; i++)
        {
            mainMenu.menuElements[i] = new MainMenuWindowScript.MenuElement { label = mainLabels[i], script = menus, function = mainFunctions[i], parameters = new string[0] };
        }

        Window<SelectLevelWindowScript>("SelectLevel", "Select Level", 300, 430);
        // The options window is the only one that gets isCapturedWindowShown set.
        Window<OptionsWindowScript>("Options", "Options", 400, 440).isCapturedWindowShown = true;
        Window<GameResultWindowScript>("GameResult", "Game Result", 420, 200);
        Window<ExitWindowScript>("ExitDialog", "Exit", 300, 160);
        Window<LobbyWindowScript>("LobbyDialog", "Online Game", 300, 160);

        // 4 * 64 + 2 gives a width of 258, the same as CustomView; both windows get four menu
        // elements.
        CustomChessWindowScript customChess = Window<CustomChessWindowScript>("CustomChess", "Custom", 4 * 64 + 2, 90);
        string[] chessFunctions = { "NextEnv", "NextPieces", "NextSquares", "NextBoards" };
        customChess.menuElements = new CustomChessWindowScript.MenuElement[chessFunctions.Length];
        for (int i = 0; i < chessFunctions.Length; i++)
        {
            customChess.menuElements[i] = new CustomChessWindowScript.MenuElement { icon = Tex(chessFunctions[i]), script = menus, function = chessFunctions[i], parameters = new string[0] };
        }

        CustomViewWindowScript customView = Window<CustomViewWindowScript>("CustomView", "View", 4 * 64 + 2, 90);
        // NextCamera has four icons and Switch2D3D has two, while the others have one each.
        // Switch2D3D also appears on the menu bar.
        customView.menuElements = new[]
        {
            new CustomViewWindowScript.MenuElement { icon = new[] { Tex("Camera1"), Tex("Camera2"), Tex("Camera3"), Tex("Camera4") }, script = menus, function = "NextCamera", parameters = new string[0] },
            new CustomViewWindowScript.MenuElement { icon = new[] { Tex("SwitchView") }, script = menus, function = "SwitchPlayerView", parameters = new string[0] },
            new CustomViewWindowScript.MenuElement { icon = new[] { Tex("PlayerPosition") }, script = menus, function = "SwitchPlayerPosition", parameters = new string[0] },
            new CustomViewWindowScript.MenuElement { icon = new[] { Tex("2D"), Tex("3D") }, script = menus, function = "Switch2D3D", parameters = new string[0] },
        };

        Window<OpponentsWindow>("Opponents", "Opponents", 300, 60);
        MoveHistoryWindowScript history = Window<MoveHistoryWindowScript>("MovesHistory", "Level", 200, 230);
        // The history window starts at (0, 200), below the two 170-high count windows that sit at
        // y 0.
        history.position = new Vector2(0, 200);
        // The game keeps the first mover's (black discs') count in WhitePiecesCaptured.
        Counts("WhitePiecesCaptured", false, 200);
        // Black's window goes at x 200 and white's at x 620, so with width 240 they span 200 to
        // 440 and 620 to 860.
        Counts("BlackPiecesCaptured", true, 620);

        MenuManagerScript menuManager = menus.AddComponent<MenuManagerScript>();
        menus.AddComponent<AudioSource>();
        menuManager.envMaterial = Mat("Environment");
        // Two environment textures go with one Environment material.
        menuManager.envTextures = new[] { Tex("Environment0"), Tex("Environment1") };
    }

    /// <summary>
    /// The constraint lets this one helper set the MenuWindowScript fields on any window type. The
    /// skin gets four empty custom styles, so customStyles has entries 0 to 3.
    /// </summary>
    static T Window<T>(string name, string caption, float width, float height) where T : MenuWindowScript
    {
        T window = new GameObject(name).AddComponent<T>();
        window.caption = caption;
        window.size = new Vector2(width, height);
        window.skin = new GUISkin();
        window.skin.customStyles = new[] { new GUIStyle(), new GUIStyle(), new GUIStyle(), new GUIStyle() };
        return window;
    }

    /// <summary>
    /// white picks the caption (true gives White) and is kept in whitepiece; x is the only position
    /// value that differs between calls. There are sixteen captured-piece icons, Piece0 to Piece15,
    /// and one Avatar texture shared by defaultIcon and avatarIcon.
    /// </summary>
    static void Counts(string name, bool white, float x)
    {
        PiecesCapturedWindowScript window = Window<PiecesCapturedWindowScript>(name, white ? "White" : "Black", 240, 170);
        window.position = new Vector2(x, 0);
        window.whitepiece = white;
        window.computerIcon = Tex("Computer");
        window.humanIcon = Tex("Human");
        window.defaultIcon = window.avatarIcon = Tex("Avatar");
        window.styletxt = new GUIStyle();
        window.stylename = new GUIStyle();
        window.pieceIcon = new PiecesCapturedWindowScript.PieceCaptured[16];
        for (int i = 0; i < 16; i++)
        {
            window.pieceIcon[i] = new PiecesCapturedWindowScript.PieceCaptured { icon = Tex("Piece" + i) };
        }
    }

    /// <summary>
    /// Makes the group under Chess with its script, sound source, materials and clips. It then adds
    /// the eight back pieces on backRank, files 0 to 7 in array order, followed by the eight pawns
    /// on pawnRank, named a to h, e.g. White_Pawn_a.
    /// </summary>
    static void ChessPieces(string group, string side, string[] back, int backRank, int pawnRank, GameObject chess)
    {
        GameObject pieces = Child(group, chess);
        PiecesBehaviourScript behaviour = pieces.AddComponent<PiecesBehaviourScript>();
        pieces.AddComponent<AudioSource>();
        behaviour.matSelected = Mat("Selected");
        behaviour.matCheck = Mat("Check");
        behaviour.matCapturable = Mat("Capturable");
        behaviour.moveAudio = new AudioClip { name = "Move" };
        behaviour.checkAudio = new AudioClip { name = "Check" };
        for (int i = 0; i < 8; i++)
        {
            // The kind drops the two-character suffix, so Queen_W gives Queen, which becomes the
            // tag and the mesh name. The full name is side plus the entry, e.g. White_Queen_W.
            ChessPiece(side + back[i], back[i].Substring(0, back[i].Length - 2), i, backRank, pieces);
        }
        for (int i = 0; i < 8; i++)
        {
            ChessPiece(side + "Pawn_" + (char)('a' + i), "Pawn", i, pawnRank, pieces);
        }
    }

    /// <summary>
    /// Each piece gets its own material named after it and a new Mesh named after its kind. File 0
    /// to 7 maps to x -7 to 7 in steps of 2. For example, White_Queen_W at file 3, rank 1 lands at
    /// (-1, 0, -7), and a black pawn at file 7, rank 7 lands at (7, 0, 5).
    /// </summary>
    static void ChessPiece(string name, string kind, int file, int rank, GameObject parent)
    {
        GameObject piece = Child(name, parent);
        piece.tag = kind;
        piece.AddComponent<Renderer>().sharedMaterial = Mat(name);
        piece.AddComponent<MeshFilter>().mesh = Mesh(kind);
        piece.AddComponent<MeshCollider>();
        piece.AddComponent<PieceBehaviourScript>();
        piece.transform.position = new Vector3(-7 + 2 * file, 0, -7 + 2 * (rank - 1));
    }

    static GameObject Square(string name, GameObject prefabs)
    {
        GameObject square = Child(name, prefabs);
        square.AddComponent<Renderer>();
        square.AddComponent<MeshCollider>();
        return square;
    }

    static PiecesFactory.PiecePrefabs Discs(string name, GameObject prefabs)
    {
        // Each call makes two names: Disc gives DiscWhite and DiscBlack, and Dama gives DamaWhite
        // and DamaBlack.
        return new PiecesFactory.PiecePrefabs { damawhite = Disc(name + "White", prefabs), damablack = Disc(name + "Black", prefabs) };
    }

    /// <summary>
    /// Each disc template has the dama script and two children, White and Black, each with a
    /// Renderer and an empty MeshFilter.
    /// </summary>
    static GameObject Disc(string name, GameObject prefabs)
    {
        GameObject disc = Child(name, prefabs);
        disc.AddComponent<PieceDamaBehaviourScript>();
        foreach (string face in new[] { "White", "Black" })
        {
            GameObject child = Child(face, disc);
            child.AddComponent<Renderer>();
            child.AddComponent<MeshFilter>();
        }
        return disc;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Mat, Tex and Mesh make a new object on every call, so two calls with one name give different
    /// objects. Objects are shared only where a result is stored and reused, as with blackFace and
    /// whiteFace.
    /// </summary>
    static Material Mat(string name) { return new Material { name = name }; }

    /// <summary>
    /// Textures are 2 by 2 placeholders.
    /// </summary>
    static Texture2D Tex(string name) { return new Texture2D(2, 2) { name = name }; }

    static Mesh Mesh(string name) { return new Mesh { name = name }; }
}
