// Unity's part for this game: each scene's objects, names, tags and links as the Inspector would
// set them, one builder a scene. Sprites and materials are blank placeholders.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Position in this array is the build index: Host loads index 0, so Login is built first, and
    /// any scene loaded by number depends on this order.
    /// </summary>
    public static readonly string[] buildOrder = {
        "Login", "GameConfiguration", "GamePlay", "OnlineWelcomeScene",
        "1On1GameConfiguration", "4PlayerGameConfiguration", "Modified1On1", "Modified4Player" };

    /// <summary>
    /// Read by TestDice while a scene is being built, so Register has to set it before any scene
    /// loads.
    /// </summary>
    static bool withTestPanel;

    /// <summary>Registers the builders with the scene manager, in build order.</summary>
    public static void Register(bool testPanel)
    {
        withTestPanel = testPanel;
        SceneManager.Register(buildOrder, Build);
    }

    static void Build(string scene)
    {
        // Each build prints its scene name, which marks every scene change in the console output.
        Console.WriteLine("scene: " + scene);
        switch (scene)
        {
            case "Login": Login(); break;
            case "GameConfiguration": Configuration(true); break;
            // The two online configuration scenes share the offline layout but stop before its
            // mode and player-count controllers.
            case "1On1GameConfiguration": case "4PlayerGameConfiguration": Configuration(false); break;
            case "GamePlay": GamePlay(); break;
            case "OnlineWelcomeScene": Welcome(); break;
            // Only Modified4Player gets four seats; Modified1On1, and any name not matched above,
            // builds a two-seat online scene.
            default: Online(scene == "Modified4Player" ? 4 : 2); break;
        }
    }

    // ---------------------------------------------------------------- helpers

    static GameObject Obj(string name, Transform parent = null, string tag = null, bool active = true)
    {
        var go = new GameObject(name);
        // worldPositionStays is false, so positions set after this are local to the parent.
        if (parent != null)
            go.transform.SetParent(parent, false);
        if (tag != null)
            go.tag = tag;
        // SetActive sets activeSelf only: an object made under an inactive parent stays inactive
        // in the hierarchy and hidden from GameObject.Find.
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent = null, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A panel that scripts grow in with a tween: closed, it is inactive at scale 0.</summary>
    static GameObject Panel(string name, Transform parent = null, bool active = false)
    {
        GameObject go = Obj(name, parent, null, active);
        // Even panels created active, as Config and LeaguePanel, start at scale 0 here.
        go.transform.localScale = Vector3.zero;
        return go;
    }

    static Toggle MakeToggle(string name, Transform parent, bool isOn)
    {
        Toggle t = Obj(name, parent).AddComponent<Toggle>();
        t.isOn = isOn;
        return t;
    }

    static Sprite[] Sprites(string prefix, int count)
    {
        var sprites = new Sprite[count];
        // Names count from 1, so Sprites("Dice", 6) gives Dice1 to Dice6.
        for (int i = 0; i < count; i++)
            sprites[i] = new Sprite { name = prefix + (i + 1) };
        return sprites;
    }

    static Text TestDice()
    {
        if (!withTestPanel)
            return null;
        // The label, text "1", sits under a new root TestPanel, which GamePlay and Online take
        // back as testPanel through its parent; without the flag both come out null.
        return Label("TestDice", Obj("TestPanel").transform, "1");
    }

    // ---------------------------------------------------------------- scenes

    static void Login()
    {
        FacebookScript fb = Obj("FacebookScript").AddComponent<FacebookScript>();
        fb.loginResult = Label("LoginResult", null, "Login with Facebook");
        fb.buttonText = Label("LoginButtonText", null, "Login with Facebook");
        fb.feedback = Label("Feedback");
        // ComingSoon and BlockingPanel start inactive, so host commands cannot find them until a
        // script turns them on.
        fb.comingSoon = Obj("ComingSoon", null, null, false);
        fb.blockingPanel = Obj("BlockingPanel", null, null, false);
    }

    static void Welcome()
    {
        GameObject go = Obj("EventHandler");
        EventHandler eh = go.AddComponent<EventHandler>();
        eh.aniTime = 0.5f;
        eh.CoinStore = Panel("CoinStore");
        eh.TicketStore = Panel("TicketStore");
        eh.friendsPanel = Panel("FriendsPanel");
        eh.settings = Panel("Settings");
        eh.exitPanel = Panel("ExitPanel");
        eh.profileInfo = Panel("ProfileInfo");
        eh.nameText = Label("Name");
        eh.currentGoldText = Label("Gold");
        eh.currentDiamondText = Label("Diamonds");
        // The profile labels live under ProfileInfo, which starts inactive, so tap, set and show
        // cannot reach them by name until that panel is activated.
        Transform info = eh.profileInfo.transform;
        eh.profileNameText = Label("ProfileName", info);
        eh.idText = Label("Id", info);
        eh.levelText = Label("Level", info);
        eh.totalEarningsText = Label("TotalEarnings", info);
        eh.profileCurrentGoldText = Label("ProfileGold", info);
        eh.totalWonText = Label("TotalWon", info);
        eh.twoPlayerGamesText = Label("TwoPlayerGames", info);
        eh.fourPlayerGamesText = Label("FourPlayerGames", info);
        eh.winRateText = Label("WinRate", info);
        Transform settings = eh.settings.transform;
        // All four settings toggles start on.
        eh.soundToggle = MakeToggle("SoundToggle", settings, true);
        eh.vibToggle = MakeToggle("VibrationToggle", settings, true);
        eh.chatToggle = MakeToggle("ChatToggle", settings, true);
        eh.notiToggle = MakeToggle("NotificationToggle", settings, true);
        LeagueController league = Obj("LeagueController").AddComponent<LeagueController>();
        league.leaguePanel = Panel("LeaguePanel", null, true);
    }

    static void Configuration(bool offline)
    {
        ConfigEventHandler ch = Obj("ConfigEventHandler").AddComponent<ConfigEventHandler>();
        ch.aniTime = 0.5f;
        ch.CoinStore = Panel("CoinStore");
        ch.TicketStore = Panel("TicketStore");
        ch.friendsPanel = Panel("FriendsPanel");
        ch.settings = Panel("Settings");
        ch.exitPanel = Panel("ExitPanel");
        ch.profileInfo = Panel("ProfileInfo");
        ch.betButton = Obj("BetButton");
        // Config is created active but at scale 0, and no field set here refers to it.
        Panel("Config", null, true);
        Label("GameTypeText", Obj("GameType").transform, "1 vs 1");
        // This order also names the mode panels and toggles built below, ClassicPanel, MasterPanel
        // and QuickPanel, and makes Classic, index 0, the one toggle switched on.
        ch.gameModes = new[] { "Classic", "Master", "Quick" };
        ch.modeIndicator = Label("ModeIndicator", null, "0");
        ch.modeText = Label("ModeText", null, "Classic");
        ch.betText = Label("Bet", null, "0");
        ch.players = new GameObject[4];
        ch.playerNames = new Text[4];
        string[] names = { "Blue", "Green", "Red", "Yellow" };
        for (int i = 0; i < 4; i++)
        {
            // Only slots 1 and 2 start active; the name labels under slots 3 and 4 cannot be found
            // by name until those slots are turned on.
            ch.players[i] = Obj("PlayerSlot" + (i + 1), null, null, i < 2);
            ch.playerNames[i] = Label("PlayerName" + (i + 1), ch.players[i].transform, names[i]);
        }
        // Only the offline GameConfiguration scene goes on to the mode and player-count
        // controllers.
        if (!offline)
            return;
        ModeToggelController modes = Obj("ModeToggelController").AddComponent<ModeToggelController>();
        modes.modes = new Toggle[3];
        modes.panel = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            modes.panel[i] = Obj(ch.gameModes[i] + "Panel");
            modes.panel[i].AddComponent<Image>();
            modes.modes[i] = MakeToggle(ch.gameModes[i] + "Toggle", modes.panel[i].transform, i == 0);
        }
        modes.active = Color.white;
        // A selected mode's colour is white; the other is a mid grey, 0.5 in each channel with
        // full alpha.
        modes.notActive = new Color(0.5f, 0.5f, 0.5f, 1);
        PlayerToggleController counts = Obj("PlayerToggleController").AddComponent<PlayerToggleController>();
        // Both controllers hold the same array object, so an element changed through one is the
        // element the other sees.
        counts.players = ch.players;
        counts.toggles = new Toggle[3];
        // Toggles for 2, 3 and 4 players are named 2PlayersToggle to 4PlayersToggle, at the root,
        // with the two-player one on, matching the two active slots.
        for (int i = 0; i < 3; i++)
            counts.toggles[i] = MakeToggle((i + 2) + "PlayersToggle", null, i == 0);
        Obj("ConfigController").AddComponent<ConfigController>();
    }

    // ---------------------------------------------------------------- the board

    /// <summary>Each colour's start square, path entry 1, and the corner of its yard.</summary>
    static readonly string[] colours = { "Blue", "Green", "Red", "Yellow" };
    /// <summary>
    /// Blue's and Green's starts mirror each other through the board's centre, as do Red's and
    /// Yellow's; the yards below pair up the same way.
    /// </summary>
    static readonly Vector3[] starts = { new Vector3(-1.318f, -7.908f), new Vector3(1.318f, 7.908f), new Vector3(-7.908f, 1.318f), new Vector3(7.908f, -1.318f) };
    static readonly Vector3[] yards = { new Vector3(-5.272f, -5.272f), new Vector3(5.272f, 5.272f), new Vector3(-5.272f, 5.272f), new Vector3(5.272f, -5.272f) };
    /// <summary>
    /// One shared array of named materials, in colour order, is handed to every piece's option
    /// controller.
    /// </summary>
    static readonly Material[] materials = { new Material { name = "Blue" }, new Material { name = "Green" }, new Material { name = "Red" }, new Material { name = "Yellow" } };

    /// <summary>
    /// Returns -1 for a name outside colours, which would make the yards and starts lookups throw
    /// IndexOutOfRangeException.
    /// </summary>
    static int ColourIndex(string colour)
    {
        return Array.IndexOf(colours, colour);
    }

    static string PieceTag(string colour)
    {
        // "Blue" gives "bluepiece"; the same tag marks a player object and all its pieces.
        return colour.ToLower() + "piece";
    }

    /// <summary>A piece in its yard with its options child; the script comes from the caller.</summary>
    static GameObject Piece(string colour, int id, Transform parent, bool online)
    {
        int c = ColourIndex(colour);
        GameObject go = Obj(colour + "Piece" + (id + 1), parent, PieceTag(colour));
        // Ids 0 to 3 take the four spots around the yard's corner: id 0 at (-1, 1), 1 at (1, 1), 2
        // at (-1, -1), 3 at (1, -1); Blue's first piece lands at (-6.272, -4.272), local to its
        // parent.
        go.transform.localPosition = yards[c] + new Vector3(id % 2 == 0 ? -1 : 1, id < 2 ? 1 : -1);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<CircleCollider2D>();
        // Only entry 1 of the 58-entry path, the start square, is filled; every other entry stays
        // Vector3.zero.
        var path = new Vector3[58];
        path[1] = starts[c];
        if (online)
        {
            PieceHandlerOnline ph = go.AddComponent<PieceHandlerOnline>();
            ph.path = path;
            ph.speed = 0.1f;
        }
        else
        {
            // Only the offline handler gets a pieceId; both kinds move at speed 0.1.
            PieceHandler ph = go.AddComponent<PieceHandler>();
            ph.path = path;
            ph.pieceId = id;
            ph.speed = 0.1f;
        }
        // The options child, tagged options, takes the piece's name, e.g. BluePiece1Options, with
        // renderers BluePiece1Option1 to BluePiece1Option3 under it.
        GameObject options = Obj(go.name + "Options", go.transform, "options");
        options.AddComponent<SpriteRenderer>();
        DiceOptionController oc = options.AddComponent<DiceOptionController>();
        oc.options = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++)
            oc.options[i] = Obj(go.name + "Option" + (i + 1), options.transform).AddComponent<SpriteRenderer>();
        oc.faces = Sprites("Face", 6);
        oc.colorMaterials = materials;
        // Local spots for two or three options: two sit 1.4 apart, three sit 1 apart around the
        // centre.
        oc.two = new[] { new Vector3(-0.7f, 0), new Vector3(0.7f, 0) };
        oc.three = new[] { new Vector3(-1, 0), new Vector3(0, 0), new Vector3(1, 0) };
        return go;
    }

    /// <summary>A player's dice: its parent, the 2D die, three previous turns and the 3D die.</summary>
    static GameObject Dice(string colour, Transform player, bool online, Text testDice)
    {
        // Hierarchy built: player, then colourDiceParent, then colourDice with the collider, then
        // colourDice3D at scale 190; the three previous-turn markers are further children of the
        // parent, at scale 0.15.
        GameObject parent = Obj(colour + "DiceParent", player);
        parent.AddComponent<SpriteRenderer>();
        GameObject dice = Obj(colour + "Dice", parent.transform);
        dice.AddComponent<SpriteRenderer>();
        dice.AddComponent<CircleCollider2D>();
        GameObject dice3D = Obj(colour + "Dice3D", dice.transform);
        dice3D.transform.localScale = new Vector3(190, 190, 190);
        dice3D.AddComponent<Dice3DController>();
        var previous = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            previous[i] = Obj(colour + "PreviousTurn" + (i + 1), parent.transform);
            previous[i].transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
            previous[i].AddComponent<SpriteRenderer>();
        }
        // The online controller gets no test label; the offline one gets whatever TestDice
        // returned, which may be null.
        if (online)
        {
            DiceControllerOnline dc = dice.AddComponent<DiceControllerOnline>();
            dc.diceSides = Sprites("Dice", 6);
            dc.diceParent = parent;
            dc.dice3D = dice3D;
            dc.previousTurns = previous;
        }
        else
        {
            DiceController dc = dice.AddComponent<DiceController>();
            dc.diceSides = Sprites("Dice", 6);
            dc.diceParent = parent;
            dc.dice3D = dice3D;
            dc.previousTurns = previous;
            dc.testDice = testDice;
        }
        // The returned object carries the dice controller and becomes the player's diceButton in
        // GamePlay; Online discards it.
        return dice;
    }

    static Text[] Winners(GameObject panel, int count)
    {
        var texts = new Text[count];
        // Labels Winner1 onward, one per place, under a game-over panel that starts inactive.
        for (int i = 0; i < count; i++)
            texts[i] = Label("Winner" + (i + 1), panel.transform);
        return texts;
    }

    static void GamePlay()
    {
        Text testDice = TestDice();
        GameObject go = Obj("GameController");
        GameContoller gc = go.AddComponent<GameContoller>();
        gc.testDice = testDice;
        gc.testPanel = testDice == null ? null : testDice.transform.parent.gameObject;
        gc.aniTime = 0.5f;
        gc.ExitPanel = Panel("ExitPanel");
        // The game-over panel is a plain inactive object, not a Panel, so its scale stays 1.
        gc.gameOverPanel = Obj("GameOverPanel", null, null, false);
        gc.gameOverText = Label("GameOverText", gc.gameOverPanel.transform, "Game Over");
        gc.winnerNames = Winners(gc.gameOverPanel, 4);
        gc.players = new GameObject[4];
        for (int p = 0; p < 4; p++)
        {
            // Each player object carries its colour's piece tag; only Blue and Green start active.
            GameObject player = Obj(colours[p] + "Player", null, PieceTag(colours[p]), p < 2);
            PlayerController pc = player.AddComponent<PlayerController>();
            pc.name = colours[p];
            pc.diceButton = Dice(colours[p], player.transform, false, testDice);
            var pieces = new GameObject[4];
            for (int i = 0; i < 4; i++)
                pieces[i] = Piece(colours[p], i, player.transform, false);
            // pieces is non-public on PlayerController, so it is filled by reflection; if that
            // field were renamed, GetField would return null and SetValue would throw
            // NullReferenceException.
            typeof(PlayerController).GetField("pieces", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(pc, pieces);
            gc.players[p] = player;
        }
    }

    static void Online(int seats)
    {
        Text testDice = TestDice();
        // The MainCamera tag is what lets Camera.main find this camera, and it has to exist before
        // the canvas reads Camera.main two lines down.
        Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
        Canvas canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        canvas.worldCamera = Camera.main;
        Obj("Board").AddComponent<SpriteRenderer>();
        Label("ProcessingText", Obj("Processing").transform, "Waiting for other players...");
        // Prefabs is inactive, so the player prefabs, message template and piece sets placed under
        // it are all inactive in the hierarchy and hidden from GameObject.Find.
        GameObject prefabs = Obj("Prefabs", null, null, false);

        // Seats in the order OnServerAddPlayer fills them.
        string[] seated = seats == 2 ? new[] { "Blue", "Green" } : new[] { "Blue", "Yellow", "Green", "Red" };
        GameContollerOnline gc = Obj("GameController").AddComponent<GameContollerOnline>();
        gc.testDice = testDice;
        gc.testPanel = testDice == null ? null : testDice.transform.parent.gameObject;
        gc.can = canvas;
        gc.aniTime = 0.5f;
        gc.undoCost = 10;
        gc.counterImage = Obj("Counter", canvas.transform).AddComponent<Image>();
        // Both images are Filled; the undo image starts empty at fillAmount 0.
        gc.counterImage.type = Image.Type.Filled;
        gc.undoImage = Obj("Undo", canvas.transform).AddComponent<Image>();
        gc.undoImage.type = Image.Type.Filled;
        gc.undoImage.fillAmount = 0;
        gc.chatButton = Obj("ChatButton", canvas.transform);
        gc.inputPanel = Obj("InputPanel", canvas.transform, null, false);
        gc.inputText = Label("InputText", gc.inputPanel.transform);
        // One inactive message panel with a Text per seat, so a two-seat scene gets two.
        gc.messagePanels = new GameObject[seats];
        for (int i = 0; i < seats; i++)
        {
            gc.messagePanels[i] = Obj("MessagePanel" + (i + 1), canvas.transform, null, false);
            gc.messagePanels[i].AddComponent<Text>();
        }
        gc.messageListView = Obj("MessageList", canvas.transform);
        // The message template, with Sender and Text labels, is kept under the inactive Prefabs
        // holder.
        gc.messageTemplate = Obj("MessageTemplate", prefabs.transform);
        Label("Sender", gc.messageTemplate.transform);
        Label("Text", gc.messageTemplate.transform);
        gc.ExitPanel = Panel("ExitPanel", canvas.transform);
        gc.gameOverPanel = Obj("GameOverPanel", canvas.transform, null, false);
        gc.gameOverText = Label("GameOverText", gc.gameOverPanel.transform, "Game Over");
        gc.winnerNames = Winners(gc.gameOverPanel, seats);
        gc.players = new GameObject[seats];
        for (int p = 0; p < seats; p++)
        {
            GameObject player = Obj(seated[p] + "PlayerPrefab", prefabs.transform, PieceTag(seated[p]));
            // name here is PlayerControllerOnline's own field declared with new, so the colour
            // goes to the script while the object keeps the name BluePlayerPrefab.
            player.AddComponent<PlayerControllerOnline>().name = seated[p];
            Dice(seated[p], player.transform, true, null);
            // The player's profile, beside its yard, which SetOrientation finds by its tag.
            Vector3 yard = yards[ColourIndex(seated[p])];
            // Blue's yard (-5.272, -5.272) puts its profile at (-5.272, -8.4352); the tag is the
            // lower-case colour followed by profile.
            Obj(seated[p] + "Profile", player.transform, seated[p].ToLower() + "profile").transform.localPosition = new Vector3(yard.x, yard.y * 1.6f);
            gc.players[p] = player;
        }

        GameObject manager = Obj("NetworkManager");
        NetworkManagerChild nm = manager.AddComponent<NetworkManagerChild>();
        manager.AddComponent<MatchMaker>();
        // All four colours get piece sets, even when only two seats are built.
        nm.bluePieces = PiecePrefabs("Blue", prefabs.transform);
        nm.greenPieces = PiecePrefabs("Green", prefabs.transform);
        nm.redPieces = PiecePrefabs("Red", prefabs.transform);
        nm.yellowPieces = PiecePrefabs("Yellow", prefabs.transform);
    }

    /// <summary>
    /// Builds four online pieces of one colour, e.g. RedPiece1 to RedPiece4 tagged redpiece, placed
    /// around their yard under holder.
    /// </summary>
    static GameObject[] PiecePrefabs(string colour, Transform holder)
    {
        var pieces = new GameObject[4];
        for (int i = 0; i < 4; i++)
            pieces[i] = Piece(colour, i, holder, true);
        return pieces;
    }
}
