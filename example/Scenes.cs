/*
 * Builds the three scenes in code and registers each under its name with UnityHost; Program loads
 * Title first. Small helpers create named objects, UI nodes, text labels, placeholder assets and
 * sounds. The three scene methods compose these helpers and wire the components' fields to one
 * another. RaceTrack lays out eight lanes from Lane and places the racers, cameras, finish line
 * and rail to fit those coordinates. The racer names and the race orderings are shared between
 * scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's three scenes in code, as the Unity editor would hold them: the project's own
/// components with the values an Inspector would set, and blank placeholders for art and sound.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// RacerSelect offers the first four names as the stable's horses, and RaceTrack gives
    /// main.horseNames a copy of all eight, one per racer.
    /// </summary>
    public static readonly string[] Roster = { "SNICKERDOODLE", "GOLDENFOOT", "LIGHTNING", "ROSIE", "BOTTLE ROCKET", "RICHARD MUFFIN", "TEXAS RANGER", "TROTTY SPOT" };

    public static void Register()
    {
        // These names are the keys that LoadScene takes; Program loads "Title" by that literal
        // string.
        UnityHost.RegisterScene("Title", Title);
        UnityHost.RegisterScene("RacerSelect", RacerSelect);
        UnityHost.RegisterScene("RaceTrack", RaceTrack);
    }

    // Helpers for the repeated objects.
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        // With worldPositionStays false, the parent is set without recomputing the child's local
        // values.
        if (parent != null) g.transform.SetParent(parent.transform, false);
        // Activation is set after parenting. An object made inactive here hides itself, and
        // everything later made under it, from Program's show and from presses.
        g.SetActive(active);
        return g;
    }

    static GameObject Ui(string name, GameObject parent, bool active = true)
    {
        GameObject g = Obj(name, parent, active);
        // Every UI node gets a RectTransform; the racer markers in RaceTrack read it back for
        // ScaleZoom.
        g.AddComponent<RectTransform>();
        return g;
    }

    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        Text t = Ui(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A panel carries a Text naming it, so that the screen shows which panels are open.
    static GameObject Panel(string name, GameObject parent, bool active = false)
    {
        // The label's text is the panel's own name. Unlike the other helpers, a panel starts
        // inactive unless true is passed.
        return Label(name, parent, name, active).gameObject;
    }

    static Image Img(string name, GameObject parent, bool active = true)
    {
        Image image = Ui(name, parent, active).AddComponent<Image>();
        // The placeholder sprite takes the image object's name, so Reel 0 gets a sprite named Reel
        // 0.
        image.sprite = Art<Sprite>(name);
        return image;
    }

    static T Art<T>(string name) where T : Object, new()
    {
        // Only the name is set. The new() constraint lets this build any Object type that has a
        // parameterless constructor.
        return new T { name = name };
    }

    static T[] Arts<T>(string name, int count) where T : Object, new()
    {
        T[] all = new T[count];
        // The index is appended directly: ("race header ", 3) gives race header 0 to race header
        // 2, and ("stable", 3) gives stable0 to stable2.
        for (int i = 0; i < count; i++) all[i] = Art<T>(name + i);
        return all;
    }

    static AudioSource Sound(GameObject g, string clip = null)
    {
        AudioSource source = g.AddComponent<AudioSource>();
        // Without a clip name the source has no clip, as for the randomizers and vocals, whose
        // clips are given in their own arrays.
        if (clip != null) source.clip = Art<AudioClip>(clip);
        return source;
    }

    static Camera MainCamera(Vector3 position)
    {
        GameObject g = Obj("Main Camera");
        // Unity's Camera.main looks for this tag, and Program's show reports the camera position
        // through it.
        g.tag = "MainCamera";
        g.transform.position = position;
        return g.AddComponent<Camera>();
    }

    static GameObject Canvas(string name)
    {
        // With a null parent every canvas becomes a root object of its scene.
        GameObject g = Ui(name, null);
        g.AddComponent<Canvas>();
        return g;
    }

    static LerpAndFade Fade(string name, GameObject parent)
    {
        LerpAndFade fade = Ui(name, parent).AddComponent<LerpAndFade>();
        // The Text sits on the fade's own object and no images are given; every fade made here has
        // duration 1 and a delta of 50 along up.
        fade.targetText = fade.gameObject.AddComponent<Text>();
        fade.targetImages = new Image[0];
        fade.duration = 1f;
        fade.delta = Vector3.up * 50;
        return fade;
    }

    static GameObject Prefab(string name, System.Action<GameObject> fill = null)
    {
        GameObject g = Obj(name);
        // The callback fills the template before MakePrefab receives it, and callers store
        // MakePrefab's return value, not g.
        if (fill != null) fill(g);
        return UnityHost.MakePrefab(g);
    }

    static GameObject[] Panels(string name, GameObject parent, int count)
    {
        GameObject[] all = new GameObject[count];
        // The names are the prefix, a space and the index: ("Tutorial", canvas, 5) gives Tutorial
        // 0 to Tutorial 4, all inactive.
        for (int i = 0; i < count; i++) all[i] = Panel(name + " " + i, parent);
        return all;
    }

    static void Title()
    {
        // The first scene loaded: a camera at the origin, the title label and one object per
        // controller.
        MainCamera(Vector3.zero);
        Label("Title Text", Canvas("Canvas"), "HORSE RACING");
        Obj("Title").AddComponent<RACING_Title>();
        Obj("Analytics").AddComponent<RACING_AnalyticsController>();
        RACING_CreateOddsTable odds = Obj("Odds Table").AddComponent<RACING_CreateOddsTable>();
        odds.symbolCount = 5;
        // Both weight arrays hold five entries, matching symbolCount, and each sums to 100
        // (30+25+20+15+10 and 40+30+15+10+5).
        odds.symbolWeight = new int[] { 30, 25, 20, 15, 10 };
        odds.comboWeight = new int[] { 40, 30, 15, 10, 5 };
        Obj("Social").AddComponent<SocialController>();
        Obj("Leaderboard").AddComponent<LeaderboardController>();
    }

    static void RacerSelect()
    {
        MainCamera(new Vector3(0, 2, -6));
        GameObject canvas = Canvas("Canvas");

        // The top GUI: carrots and the free-carrot timer.
        GameObject topGUI = Ui("Top GUI", canvas);
        // All four timer fields point into Top GUI. RaceTrack builds the same group under a Top
        // GUI that starts inactive.
        RACING_CarrotTimer timer = topGUI.AddComponent<RACING_CarrotTimer>();
        timer.carrotTime = Label("Carrot Timer", topGUI);
        timer.carrotAmount = Label("Carrots", topGUI, "0");
        timer.secondaryCarrotAmount = Label("Carrots Counter", topGUI, "0");
        timer.carrotButton = Panel("Free Carrots Button", topGUI);

        // The stable's four horses.
        Transform[] horsePos = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject horse = Obj("Stable Horse " + i);
            // The horses stand at x -4 for indices 0 and 1 and at x 4 for 2 and 3, with odd
            // indices 4 further along z: (-4,0,0), (-4,0,4), (4,0,0), (4,0,4).
            horse.transform.position = new Vector3(i < 2 ? -4 : 4, 0, i % 2 * 4);
            // The Animator is added to the same horse object and handed to its controller.
            horse.AddComponent<RACING_StableAnimationController>().controller = horse.AddComponent<Animator>();
            horsePos[i] = horse.transform;
        }
        SoundRandomizer ambient = Obj("Stable Ambience").AddComponent<SoundRandomizer>();
        ambient.thisAudio = Sound(ambient.gameObject);
        ambient.clips = Arts<AudioClip>("stable", 3);
        // These delays lie between 3 and 8, against 2 and 6 for the crowd in RaceTrack.
        ambient.clipMinDelay = 3;
        ambient.clipMaxDelay = 8;

        // Store and economy on one object.
        GameObject store = Obj("Store");
        RACING_StoreController storeController = store.AddComponent<RACING_StoreController>();
        RACING_EconomyController economy = store.AddComponent<RACING_EconomyController>();
        // The chained assignment gives the store and the economy one shared panel object; the pack
        // and price labels below live under it and are hidden while it is inactive.
        storeController.storePanel = economy.storePanel = Panel("Store Panel", canvas);
        storeController.item1AmountText = Label("Pack 1", storeController.storePanel);
        storeController.item2AmountText = Label("Pack 2", storeController.storePanel);
        storeController.item3AmountText = Label("Pack 3", storeController.storePanel);
        storeController.item1CostText = Label("Price 1", storeController.storePanel);
        storeController.item2CostText = Label("Price 2", storeController.storePanel);
        storeController.item3CostText = Label("Price 3", storeController.storePanel);
        economy.confirmationPanel = Panel("Confirmation Panel", canvas);
        economy.confirmAmountText = Label("Amount", economy.confirmationPanel);

        // The horse picker and the track panel share one object.
        GameObject select = Obj("Racer Select");
        RacerSelectScreen racers = select.AddComponent<RacerSelectScreen>();
        RACING_TrackSelect tracks = select.AddComponent<RACING_TrackSelect>();
        // The picker and the track panel point at each other: here through trackSelect, and below
        // through racerSelected.
        racers.trackSelect = tracks;
        racers.horsePos = horsePos;
        racers.names = new string[] { Roster[0], Roster[1], Roster[2], Roster[3] };
        // Every per-horse array has four entries indexed by horse; horse 0 costs nothing, the
        // others 500, 2000 and 5000.
        racers.horseCosts = new int[] { 0, 500, 2000, 5000 };
        racers.skinIndex = new int[] { 0, 1, 2, 3 };
        racers.buttons = new GameObject[4];
        racers.goldButtons = new GameObject[4];
        racers.topPrizeIcons = new GameObject[4];
        racers.buyIcons = new GameObject[4];
        racers.buttonHeader = new Image[4];
        GameObject buttons = Ui("Horse Buttons", canvas);
        for (int i = 0; i < 4; i++)
        {
            // Each button is a label showing the horse's name, with an Image header on the same
            // object and inactive Gold and Buy panels under it. The top prize icons go straight on
            // the canvas.
            racers.buttons[i] = Label("Horse Button " + i, buttons, racers.names[i]).gameObject;
            racers.buttonHeader[i] = racers.buttons[i].AddComponent<Image>();
            racers.goldButtons[i] = Panel("Gold", racers.buttons[i]);
            racers.buyIcons[i] = Panel("Buy", racers.buttons[i]);
            racers.topPrizeIcons[i] = Panel("Top Prize " + i, canvas);
        }
        // Child 0 is Horse Button 0, the first one added under Horse Buttons.
        buttons.transform.GetChild(0).gameObject.AddComponent<PulseGuiObjectScript>();
        racers.horseOwned = Art<Sprite>("owned");
        racers.horseLocked = Art<Sprite>("locked");
        racers.emptySprite = Art<Sprite>("empty");
        racers.bankAmountText = Label("Bank", canvas);
        racers.selectorPanelAnim = Ui("Selector Panel", canvas).AddComponent<Animation>();
        racers.statBoard = Panel("Stat Board", canvas);
        racers.nameHeader = Label("Name", racers.statBoard);
        racers.horseCostText = Label("Cost", racers.statBoard);
        racers.winCountText = Label("Wins", racers.statBoard);
        racers.placeCountText = Label("Places", racers.statBoard);
        racers.showCountText = Label("Shows", racers.statBoard);
        racers.prizeText = Label("Prize", racers.statBoard);
        racers.startRaceButton = Panel("Race Button", racers.statBoard);
        racers.buyHorseButton = Panel("Buy Button", racers.statBoard);
        racers.cashLerp = Fade("Cash Lerp", canvas);
        racers.source = Sound(select);
        racers.successClip = Art<AudioClip>("success");
        racers.failureClip = Art<AudioClip>("failure");

        tracks.storeController = storeController;
        tracks.racerSelected = racers;
        // For race 1 each horse pays double the one before (1000, 2000, 4000, 8000); races 2 and 3
        // pay two and three times race 1.
        tracks.horse1RacePrize = new int[] { 1000, 2000, 3000 };
        tracks.horse2RacePrize = new int[] { 2000, 4000, 6000 };
        tracks.horse3RacePrize = new int[] { 4000, 8000, 12000 };
        tracks.horse4RacePrize = new int[] { 8000, 16000, 24000 };
        // The chained assignment makes the Names and Image fields one array per horse, so a change
        // through either shows through the other. Each row orders the race indices 0 to 2;
        // TrackMaker in RaceTrack holds the same four orderings.
        tracks.horse1RaceNames = tracks.horse1RaceImage = new int[] { 0, 1, 2 };
        tracks.horse2RaceNames = tracks.horse2RaceImage = new int[] { 1, 2, 0 };
        tracks.horse3RaceNames = tracks.horse3RaceImage = new int[] { 2, 0, 1 };
        tracks.horse4RaceNames = tracks.horse4RaceImage = new int[] { 0, 2, 1 };
        // Three headers and three images, so every race index 0 to 2 used above has a sprite.
        tracks.raceHeaders = Arts<Sprite>("race header ", 3);
        tracks.raceImages = Arts<Sprite>("race image ", 3);
        tracks.selectorPanel = Panel("Track Panel", canvas);
        tracks.race1Header = Img("Race 1", tracks.selectorPanel);
        tracks.race1Image = Img("Race 1 Image", tracks.selectorPanel);
        tracks.race2Header = Img("Race 2", tracks.selectorPanel);
        tracks.race2Image = Img("Race 2 Image", tracks.selectorPanel);
        tracks.race3Header = Img("Race 3", tracks.selectorPanel);
        tracks.race3Image = Img("Race 3 Image", tracks.selectorPanel);
        tracks.race1Prize = Label("Race 1 Prize", tracks.selectorPanel);
        tracks.race2Prize = Label("Race 2 Prize", tracks.selectorPanel);
        tracks.race3Prize = Label("Race 3 Prize", tracks.selectorPanel);
        tracks.race1CostText = Label("Race 1 Cost", tracks.selectorPanel);
        tracks.race2CostText = Label("Race 2 Cost", tracks.selectorPanel);
        tracks.race3CostText = Label("Race 3 Cost", tracks.selectorPanel);
        tracks.carrotText = Label("Carrots", tracks.selectorPanel);
        tracks.carrotText2 = Label("Carrots 2", tracks.selectorPanel);
        // Both components hold the picker's one Bank label rather than two separate Texts.
        tracks.bankText = racers.bankAmountText;
        tracks.jockeyNumberPanel = Panel("Jockey Number Panel", canvas);
        tracks.topGUI = topGUI;
        tracks.selectFX = Sound(Obj("Select FX"), "select");
        // These are the very clip objects given to the picker, not new placeholders.
        tracks.successClip = racers.successClip;
        tracks.failureClip = racers.failureClip;

        FUE_Controller fue = Obj("FUE").AddComponent<FUE_Controller>();
        fue.fuePanels = Panels("Tutorial", canvas, 5);
        fue.clickSFX = Sound(fue.gameObject, "click");
        // Only this scene's tutorial controller is linked to the horse picker; the one in
        // RaceTrack gets no racerSelect.
        fue.racerSelect = racers;
        fue.splashScreen = Panel("Splash Screen", canvas);

        Image fadeIn = Img("Sprite Fade", canvas);
        // FadeInSprite is placed on the image's own object and handed that image.
        fadeIn.gameObject.AddComponent<FadeInSprite>().image = fadeIn;
        TextLerp count = Label("Stable Count", canvas, "0").gameObject.AddComponent<TextLerp>();
        count.finishValue = 8;
    }

    // One lane: a closed loop of cubic Bezier segments. Node 0 starts the home straight (towards -z),
    // nodes 1 to 3 take the first bend, 4 to 6 the second, and 6 to 0 leads back onto the straight.
    static AirplanePath.PathNode[] Lane(int lane)
    {
        // Lanes are 2 apart: lane 0 has r = 20 and lane 7 has r = 34. The bend handle k is 0.5523
        // times r, about 11.05 for lane 0.
        float r = 20 + 2 * lane, k = 0.5523f * r;
        // For lane 0 the nodes are (20,0,0), (20,0,-120), (0,0,-140), (-20,0,-120), (-20,0,20),
        // (0,0,40), (20,0,20). The straights lie on x = ±r, and the bends are centred on z = -120
        // and z = 20.
        Vector3[] at = { new Vector3(r, 0, 0), new Vector3(r, 0, -120), new Vector3(0, 0, -120 - r), new Vector3(-r, 0, -120), new Vector3(-r, 0, 20), new Vector3(0, 0, 20 + r), new Vector3(r, 0, 20) };
        Vector3[] dir = { Vector3.back, Vector3.back, Vector3.left, Vector3.forward, Vector3.forward, Vector3.right, Vector3.back };
        // handle[i] sets both handles of the segment from node i to node i+1. Straights use a
        // third of their length (40 of 120, 140/3 of 140, 20/3 of 20); bends use k.
        float[] handle = { 40, k, k, 140 / 3f, k, k, 20 / 3f };
        // The values 3, 0, 1 and 2 fall on nodes 0, 1, 2 and 4, with -1 elsewhere; turnExit marks
        // nodes 3 and 6, where the two bends end.
        int[] turn = { 3, 0, 1, -1, 2, -1, -1 };
        AirplanePath.PathNode[] nodes = new AirplanePath.PathNode[at.Length];
        for (int i = 0; i < at.Length; i++)
        {
            nodes[i] = new AirplanePath.PathNode { Position = at[i], turnCase = turn[i], turnExit = i == 3 || i == 6 };
            // The incoming handle points back along dir with the previous node's length; the
            // modulo wraps node 0 round to node 6. The outgoing handle uses this node's length.
            // Lane 0, node 1: (20,0,-80) and about (20,0,-131.05).
            nodes[i].controlPoints = new Vector3[] { at[i] - dir[i] * handle[(i + at.Length - 1) % at.Length], at[i] + dir[i] * handle[i] };
        }
        return nodes;
    }

    static void RaceTrack()
    {
        // This camera's transform later becomes the selector's only start camera position.
        Camera camera = MainCamera(new Vector3(60, 12, 20));

        // The GUI canvas and everything on it.
        GameObject canvas = Canvas("Canvas");
        GameObject fxCanvas = Canvas("FX Canvas");
        GameObject rootWhip = Ui("Root Whip", canvas);
        GameObject reelRoot = Ui("ReelRoot", rootWhip);
        // Five reels, each with Above and Below images 150 units up and down. The reel controller
        // gets these transforms, and combo glow i is built under reel i.
        Transform[] reels = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            Image reel = Img("Reel " + i, reelRoot);
            Img("Above", reel.gameObject).transform.localPosition = Vector3.up * 150;
            Img("Below", reel.gameObject).transform.localPosition = Vector3.down * 150;
            reels[i] = reel.transform;
        }
        Ui("PayoffRoot", canvas);
        GameObject spatter = Ui("Mud Spatter", canvas);
        // The three spatter images start inactive; their root is handed to the event controller.
        for (int i = 0; i < 3; i++) Img("Spatter " + i, spatter, false);
        Image bonusButton = Img("Boost Button", rootWhip);
        GameObject boostIcon = Panel("Boost Icon", rootWhip, true);
        Slider slider = Ui("Speed Slider", rootWhip).AddComponent<Slider>();
        Image[] glows = new Image[5];
        GameObject[] sequence = new GameObject[5], sequenceParticles = new GameObject[5], firePrefabs = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            glows[i] = Img("Combo Glow " + i, reels[i].gameObject, false);
            sequence[i] = Ui("Sequence " + i, rootWhip);
            sequenceParticles[i] = Ui("Sequence Particles " + i, rootWhip);
            sequenceParticles[i].AddComponent<ParticleSystem>();
            // The prefab names are Fire, Fire1, Fire2, Fire3 and Fire4; only the first has no
            // digit.
            firePrefabs[i] = Prefab(i == 0 ? "Fire" : "Fire" + i, g => g.AddComponent<ParticleSystem>());
        }

        DialFillMeter dial = Ui("Whip Meter", rootWhip).AddComponent<DialFillMeter>();
        dial.dialRotate = Ui("Dial", dial.gameObject).transform;
        // The dial and the radial meter get the same whip cost, quick-stop cost and refill rate.
        dial.whipCost = 0.2f;
        dial.quickStopCost = 0.4f;
        dial.refillRate = 0.005f;
        dial.enginePlayer = Sound(dial.gameObject, "engine");
        RadialFillMeter radial = Ui("Radial Meter", rootWhip).AddComponent<RadialFillMeter>();
        radial.radialFill = Img("Radial Fill", radial.gameObject);
        radial.whipCost = 0.2f;
        radial.quickStopCost = 0.4f;
        radial.refillRate = 0.005f;
        RACING_GearShifter gears = Ui("Gear Shifter", rootWhip).AddComponent<RACING_GearShifter>();
        gears.enginePlayer = Sound(gears.gameObject, "engine");
        gears.shiftKnob = Ui("Shift Knob", gears.gameObject);
        // Six knob positions on a three-by-two grid: x at -20, 0 and 20, each at y 20 and then y
        // -20.
        gears.gearKnobPos = new Vector3[] { new Vector3(-20, 20, 0), new Vector3(-20, -20, 0), Vector3.up * 20, Vector3.down * 20, new Vector3(20, 20, 0), new Vector3(20, -20, 0) };

        // The pre-race panels, HUD markers and minimap.
        GameObject raceSelect = Panel("Race Select", canvas, true);
        GameObject modeSelector = Panel("Mode Selector", raceSelect);
        GameObject slotPlay = Panel("Slot Play Panel", raceSelect);
        GameObject multiBet = Panel("Multi Bet Panel", raceSelect);
        GameObject[] racerButtons = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            racerButtons[i] = Label("Racer Button " + i, slotPlay, "" + (i + 1)).gameObject;
            // Each racer button, labelled 1 to 8, gets an active Number panel and inactive
            // Selected 1 to Selected 3 panels.
            for (int c = 0; c < 4; c++) Panel(c == 0 ? "Number" : "Selected " + c, racerButtons[i], c == 0);
        }
        GameObject preRace = Panel("Pre Race Panel", canvas, true);
        GameObject sidePanel = Panel("Side Panel", preRace, true);
        GameObject hud = Panel("HUD Markers", canvas);
        GameObject minimap = Ui("Minimap", canvas);

        GameObject guiObject = Obj("GUI");
        RACING_GUIController gui = guiObject.AddComponent<RACING_GUIController>();
        gui.guiCanvas = canvas.GetComponent<Canvas>();
        gui.fxCanvas = fxCanvas.GetComponent<Canvas>();
        gui.GameCamera = camera;
        gui.ModeSelectorPanel = modeSelector;
        gui.SlotPlayPanel = slotPlay;
        gui.MultiBetPanel = multiBet;
        gui.raceSelect = raceSelect;
        gui.raceSelectAnimation = raceSelect.AddComponent<Animation>();
        gui.preRacePanel = preRace;
        gui.preRaceSidePanel = sidePanel;
        gui.raceHeader = Img("Race Header", preRace);
        gui.preRaceTitles = Arts<Sprite>("race title ", 3);
        gui.winText = Label("Win Prize", sidePanel);
        gui.placeText = Label("Place Prize", sidePanel);
        gui.showText = Label("Show Prize", sidePanel);
        gui.countDownText = Label("Countdown", preRace);
        gui.arrowFollowers = hud;
        gui.rootWhipPanel = rootWhip;
        gui.reelRoot = reelRoot;
        gui.bankText = Label("Bank", canvas);
        gui.potText = Label("Pot", canvas);
        gui.carrotAmount = Label("Carrots", canvas);
        gui.whipCountText = Label("Whip Count", rootWhip);
        gui.concedeButton = Panel("Concede Button", canvas, true);
        gui.RacerNumbers = new GameObject[8];
        // The labels read Horse #1 to Horse #8 and start inactive.
        for (int i = 0; i < 8; i++) gui.RacerNumbers[i] = Label("Racer Number " + i, canvas, "Horse #" + (i + 1), false).gameObject;
        gui.buyPanel = Panel("Buy Panel", canvas);
        gui.confirmEndPanel = Panel("End Race Confirm", canvas);
        gui.carrotReplayText2 = Label("Replay Cost", gui.confirmEndPanel);
        // This Top GUI starts inactive, so its timer and labels can't be pressed until something
        // activates it.
        gui.TopGUI = Ui("Top GUI", canvas, false);
        RACING_CarrotTimer timer = gui.TopGUI.AddComponent<RACING_CarrotTimer>();
        timer.carrotTime = Label("Carrot Timer", gui.TopGUI);
        timer.carrotAmount = Label("Carrots", gui.TopGUI, "0");
        timer.secondaryCarrotAmount = Label("Carrots Counter", gui.TopGUI, "0");
        timer.carrotButton = Panel("Free Carrots Button", gui.TopGUI);

        // The post-race panels.
        GameObject post = Panel("Post Race", canvas);
        gui.postRaceRoot = post;
        gui.winPanel = Panel("Win Panel", post);
        gui.placePanel = Panel("Place Panel", post);
        gui.showPanel = Panel("Show Panel", post);
        gui.triplePanel = Panel("Triple Panel", post);
        gui.loserPanel = Panel("Loser Panel", canvas);
        gui.loserTrophyImage = Img("Loser Trophy", gui.loserPanel);
        gui.loserTrophies = Arts<Sprite>("trophy place ", 5);
        gui.prizeText = Label("Prize", post);
        gui.cashTable = Panel("Cash Table", post);
        CashStackController stacks = gui.cashTable.AddComponent<CashStackController>();
        stacks.lerpToTransform = gui.bankText.transform;
        stacks.cashStacks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            LerpCash cash = Img("Cash Stack " + i, gui.cashTable).gameObject.AddComponent<LerpCash>();
            // The stacks sit at x -100, 0 and 100 below the table, with delayTime 0, 1 and 2, and
            // all aim at the bank label.
            cash.transform.localPosition = new Vector3(100 * i - 100, -100, 0);
            cash.endPos = stacks.lerpToTransform;
            cash.delayTime = i;
            stacks.cashStacks[i] = cash.gameObject;
        }
        gui.carrotReplayObj = Panel("Carrot Replay", canvas);
        gui.carrotReplayText = Label("Replay Cost", gui.carrotReplayObj);
        gui.carrotRedeemImage = Img("Carrot Redeem", gui.carrotReplayObj);
        gui.carrotRedeemGreen = Art<Sprite>("carrot green");
        LerpCarrot carrot = Img("Carrot", gui.carrotReplayObj).gameObject.AddComponent<LerpCarrot>();
        carrot.startPos = gui.carrotReplayText.transform;
        // The carrot runs from the replay cost label to the carrot amount label.
        carrot.endPos = gui.carrotAmount.transform;
        gui.scoreCanvas = Panel("Score Canvas", canvas);
        gui.coinLoopSFX = Sound(guiObject, "coin loop");

        // The results board stands in the world, by the score camera.
        GameObject board = Canvas("Score World Canvas");
        board.transform.position = new Vector3(0, 5, 60);
        // The board stands at (0,5,60), ahead of the score cameras at z 30 and 45. It starts
        // inactive, hiding every placard and label under it from presses.
        board.SetActive(false);
        gui.scoreWorldCanvas = board;
        gui.resultPlacards = new Image[8];
        for (int i = 0; i < 8; i++) gui.resultPlacards[i] = Img("Placard " + (i + 1), board);
        gui.resultIcons = Arts<Sprite>("racer icon ", 8);
        gui.nameText = new Text[] { Label("First", board), Label("Second", board), Label("Third", board) };
        PayoffScreen payoff = Ui("Payoff Screen", board).AddComponent<PayoffScreen>();
        payoff.places = new List<Text>();
        for (int i = 0; i < 8; i++) payoff.places.Add(Label("Place " + (i + 1), payoff.gameObject));
        GameObject scoreHorse = Obj("Score Horse", board, false);
        gui.scoreHorse = scoreHorse;
        gui.horseMesh = Obj("Horse Mesh", scoreHorse).AddComponent<SkinnedMeshRenderer>();
        gui.jockeyMesh = Obj("Jockey Mesh", scoreHorse).AddComponent<SkinnedMeshRenderer>();
        gui.saddleMesh = Obj("Saddle Mesh", scoreHorse).AddComponent<SkinnedMeshRenderer>();
        // Four horse skins, eight silks and eight saddles; each racer below gets this same horse
        // skin array.
        gui.horseMaterials = Arts<Material>("horse skin ", 4);
        gui.jockeyMaterials = Arts<Material>("jockey silks ", 8);
        gui.saddleMaterials = Arts<Material>("saddle ", 8);

        // The horses: camera selector, betting logic and the eight racers under one object.
        GameObject horses = Obj("Horses");
        RACING_CameraSelector cameras = horses.AddComponent<RACING_CameraSelector>();
        RACING_BettingLogic betting = horses.AddComponent<RACING_BettingLogic>();
        // Sound is called only for its effect. GetComponent then finds this source, the only one
        // on Horses, and disables it.
        Sound(horses, "gallop");
        horses.GetComponent<AudioSource>().enabled = false;
        cameras.bettingLogic = betting;
        cameras.bonusButton = bonusButton.gameObject;
        cameras.boostIcon = boostIcon;
        cameras.whipSFX = Sound(Obj("Whip SFX"), "whip");
        cameras.cameraFollow = true;
        cameras.cameraPositions = new Transform[0];
        cameras.cameraOffset = new Vector3[] { new Vector3(0, 3, -8), new Vector3(5, 3, -6), new Vector3(-5, 3, -6) };
        // Each bonus offset sits further back and higher than the matching follow offset: (0,3,-8)
        // against (0,6,-16).
        cameras.bonusCameraOffset = new Vector3[] { new Vector3(0, 6, -16), new Vector3(9, 5, -12), new Vector3(-9, 5, -12) };
        Vector3[] turnAt = { new Vector3(50, 8, -130), new Vector3(0, 10, -175), new Vector3(-50, 8, -110), new Vector3(50, 8, -60) };
        cameras.turnPositions = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            cameras.turnPositions[i] = Obj("Turn Camera " + i).transform;
            cameras.turnPositions[i].position = turnAt[i];
        }
        cameras.startCameraPos = new Transform[] { camera.transform };
        cameras.endPos = Obj("Finish Camera").transform;
        // The finish camera shares the finish line's z of -100.
        cameras.endPos.position = new Vector3(60, 4, -100);
        cameras.startScorePos = Obj("Score Camera Start").transform;
        cameras.startScorePos.position = new Vector3(0, 6, 30);
        cameras.endScorePos = Obj("Score Camera End").transform;
        cameras.endScorePos.position = new Vector3(0, 6, 45);

        betting.guiController = gui;
        betting.racerButtons = racerButtons;
        // Eight ratios, one per place; only the first three are nonzero.
        betting.payoutRatios = new float[] { 1f, 0.5f, 0.1f, 0, 0, 0, 0, 0 };
        betting.boostSFX = Sound(Obj("Boost SFX"), "boost");
        betting.bonusPoolText = Label("Boost Pool", rootWhip);
        betting.boostIconFX = Prefab("Boost Icon FX", g => g.AddComponent<DestroyAfterDelay>());
        betting.boostFXtransform = boostIcon.transform;

        // A single Boost FX prefab serves all eight racers, with a delay of 2; the boost icon
        // prefab leaves delay unset.
        GameObject boostFX = Prefab("Boost FX", g => { g.AddComponent<ParticleSystem>(); g.AddComponent<DestroyAfterDelay>().delay = 2; });
        cameras.racers = new GameObject[8];
        cameras.Racer = new RACING_Racer[8];
        for (int i = 0; i < 8; i++)
        {
            // Racer i is a child of Horses and runs on lane i.
            GameObject racerObject = Obj("Racer " + i, horses);
            RACING_Racer racer = racerObject.AddComponent<RACING_Racer>();
            AirplanePath path = racerObject.AddComponent<AirplanePath>();
            racerObject.AddComponent<RACING_PhotoFinishTrigger>().index = i;
            racerObject.AddComponent<BoxCollider>().size = new Vector3(1, 2, 2);
            Obj("Dust", racerObject).AddComponent<ParticleSystem>();
            GameObject model = Obj("Model", racerObject);
            racer.parentNode = model.transform;
            racer.controller = model.AddComponent<Animator>();
            racer.jockeyController = Obj("Jockey", model).AddComponent<Animator>();
            racer.horseMesh = model.AddComponent<SkinnedMeshRenderer>();
            racer.horseMaterials = gui.horseMaterials;
            racer.positiveFeedbackParticle = Obj("Feedback", racerObject).AddComponent<ParticleSystem>();
            racer.positiveFeedbackParticle.enableEmission = false;
            racer.boostFX = boostFX;
            racer.boostFXtransform = Obj("Boost Point", racerObject).transform;
            // The whip labels sit under Root Whip and start inactive.
            racer.whipButtonText = Label("Whips " + i, rootWhip, "", false);
            racer.racerIndex = i;
            // All eight racers get the same speed values; only the lane and the index differ.
            racer.baseSpeed = 20;
            racer.maxSpeed = 24;
            racer.speedDecayFactor = 0.02f;
            racer.whipSymbolValueFactor = 1;
            racer.path = path;
            path.plane = racerObject.transform;
            path.racerIndex = i;
            path.nodes = Lane(i);
            // Each racer is put at its lane's node 0, (20 + 2i, 0, 0), so racer 3 starts at
            // (26,0,0).
            racerObject.transform.position = path.nodes[0].Position;
            cameras.racers[i] = racerObject;
            cameras.Racer[i] = racer;

            RACING_UIRacerFollow marker = Img("Marker " + i, hud).gameObject.AddComponent<ScaleZoom>().gameObject.AddComponent<RACING_UIRacerFollow>();
            // ScaleZoom and the follower share the marker object; rectTrans is the RectTransform
            // that Ui added there.
            marker.GetComponent<ScaleZoom>().rectTrans = marker.GetComponent<RectTransform>();
            marker.index = i;
            marker.racer = racerObject;
            marker.gameCamera = camera;
            Img("Minimap " + i, minimap).gameObject.AddComponent<RACING_RacerFollower>().racerToFollow = racerObject.transform;
        }

        // The finish line on the home straight, armed after the second bend.
        GameObject finish = Obj("Finish Line", null, false);
        finish.tag = "Finish";
        // Centred at x 27 and 20 wide, the line spans x 17 to 37, so it crosses every lane (x 20
        // to 34) at z -100.
        finish.transform.position = new Vector3(27, 0, -100);
        BoxCollider line = finish.AddComponent<BoxCollider>();
        line.size = new Vector3(20, 4, 1);
        line.isTrigger = true;

        RACING_EventController events = Obj("Event Controller").AddComponent<RACING_EventController>();
        events.spatterRoot = spatter;
        events.photoFinishTriggerbox = finish;

        RACING_ReelController reelController = Obj("Reel Controller").AddComponent<RACING_ReelController>();
        reelController.reels = reels;
        reelController.goodRoll = Arts<Sprite>("good ", 4);
        reelController.badRoll = Arts<Sprite>("mud ", 2);
        reelController.bonusRoll = Arts<Sprite>("bonus ", 1);
        reelController.rollTable = new rollOdds[5];
        // Five roll entries, all with the sequence 1 to 5.
        for (int i = 0; i < 5; i++) reelController.rollTable[i] = new rollOdds { sequence = new int[] { 1, 2, 3, 4, 5 } };
        reelController.comboGlows = glows;
        reelController.sequenceObjects = sequence;
        reelController.sequenceParticles = sequenceParticles;
        reelController.sequencePrefabs = firePrefabs;
        reelController.bonusPos = bonusButton.transform;
        reelController.bonusParticles = Prefab("Bonus Particles", g => g.AddComponent<ParticleSystem>());
        reelController.canvas = canvas.transform;
        reelController.deltaPayoffSlide = slider;
        reelController.sliderLerpValue = 0.02f;
        reelController.reelSource = Sound(reelController.gameObject);
        reelController.succesClips = Arts<AudioClip>("combo ", 4);
        reelController.bonusClip = Art<AudioClip>("bonus");

        GameObject gate = Obj("StartingGate");
        gate.AddComponent<GateController>();
        for (int i = 0; i < 8; i++)
        {
            GameObject stall = Obj("Stall " + i, gate);
            Obj("Door L", stall);
            Obj("Door R", stall);
        }

        VocalController vocals = Obj("Vocals").AddComponent<VocalController>();
        vocals.audioSource = Sound(vocals.gameObject);
        // Both fields hold the one AudioSource; there are 6 position calls and 8 number calls.
        vocals.vocalAudio = vocals.audioSource;
        vocals.position = Arts<AudioClip>("call position ", 6);
        vocals.numbers = Arts<AudioClip>("call number ", 8);

        GameObject mainObject = Obj("Main Game");
        RACING_MainGame main = mainObject.AddComponent<RACING_MainGame>();
        Sound(mainObject, "ambient").enabled = false;
        main.racers = horses;
        main.guiController = gui;
        main.vocalController = vocals;
        // Clone gives main its own array, so changes to it leave Roster as it is.
        main.horseNames = (string[])Roster.Clone();
        main.buttonSFX = Sound(Obj("Button SFX"), "button");
        main.gunShotSFX = Sound(Obj("Gunshot SFX"), "gunshot");
        main.beepSFX = Sound(Obj("Beep SFX"), "beep");
        main.clickSFX = Sound(Obj("Click SFX"), "click");
        main.successfulClip = Art<AudioClip>("success");
        main.failureClip = Art<AudioClip>("failure");
        main.concedeFade = Fade("Concede Fade", canvas);
        main.restartFade = Fade("Restart Fade", canvas);
        main.carrotLerp = carrot.gameObject;
        // These back-references can only be set here, once main exists.
        gui.mainGame = main;
        cameras.mainGame = main;

        TrackMaker tracks = Obj("Track Maker").AddComponent<TrackMaker>();
        tracks.guiController = gui;
        tracks.allTracks = new GameObject[3];
        tracks.scoreBoards = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            tracks.allTracks[i] = Panel("Track " + i, canvas);
            tracks.scoreBoards[i] = Panel("Scoreboard " + i, board);
        }
        // The same four orderings as the race arrays in RacerSelect.
        tracks.horse1RaceTracks = new int[] { 0, 1, 2 };
        tracks.horse2RaceTracks = new int[] { 1, 2, 0 };
        tracks.horse3RaceTracks = new int[] { 2, 0, 1 };
        tracks.horse4RaceTracks = new int[] { 0, 2, 1 };

        FUE_Controller fue = Obj("FUE").AddComponent<FUE_Controller>();
        fue.fuePanels = Panels("Tutorial", canvas, 5);
        fue.clickSFX = Sound(fue.gameObject, "click");
        fue.splashScreen = Panel("Splash Screen", canvas);

        // Small effects where they belong.
        GameObject rail = Obj("Rail");
        // The rail spans x 18.5 to 19.5 and z -75 to -45, just inside lane 0 at x 20.
        rail.transform.position = new Vector3(19, 0, -60);
        rail.AddComponent<BoxCollider>().size = new Vector3(1, 4, 30);
        rail.GetComponent<BoxCollider>().isTrigger = true;
        rail.AddComponent<RACING_SparkCollider>().particles = Obj("Sparks", rail).AddComponent<ParticleSystem>();
        // Only racer 0 gets this tagged box. At x 20 it reaches down to x 19, inside the rail's
        // span.
        GameObject rubbing = Obj("Rail Rub", cameras.racers[0]);
        rubbing.tag = "SparkCollider";
        rubbing.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        SoundRandomizer crowd = Obj("Crowd").AddComponent<SoundRandomizer>();
        crowd.thisAudio = Sound(crowd.gameObject);
        crowd.clips = Arts<AudioClip>("crowd ", 3);
        crowd.clipMinDelay = 2;
        crowd.clipMaxDelay = 6;
        Img("Go Flash", canvas).gameObject.AddComponent<FadeOut>().initialDelay = 5;
        FadeScaleUp go = Label("Go Text", canvas, "GO!").gameObject.AddComponent<FadeScaleUp>();
        // The text starts as GO!, with NICE! and MUD! given as the alternatives.
        go.success = "NICE!";
        go.failure = "MUD!";
        go.startOnSpawn = true;
        Ui("Snap Back", rootWhip).AddComponent<SnapBack>().transform.localPosition = new Vector3(40, 0, 0);
        GameObject menu = Canvas("Menu Canvas");
        // StartMenu and RestartGameBehaviour share the menu canvas, and StartMenu holds the game
        // canvas.
        menu.AddComponent<StartMenu>().gameCanvas = canvas.GetComponent<Canvas>();
        menu.AddComponent<RestartGameBehaviour>();
    }
}
