// The game's start on the engine stand-in. Unity would load the scene from a scene file, which is
// not here: this program builds the same scene from the game's own classes and prefabs, then plays
// it from typed lines as a player's keys, mouse and finger, printing what the player would see.
// The commands are in README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using game;
using model;

public static class Program
{
    /// <summary>
    /// The three login collider objects, built in BuildScene and stacked from the top at x 5.6;
    /// PrintScreen finds each by these same names, so a name changed here changes both.
    /// </summary>
    private static readonly string[] LOGIN_BUTTONS = { "btnLogin", "PanelLoginBtnCancel", "PanelLoginBtnOk" };

    public static void Main()
    {
        // The scene is complete before the first frame, so that frame's Start calls reach every
        // script built here.
        BuildScene();

        // One frame runs before anything is printed, so each script's Start has run before the map
        // and positions are read.
        EngineHost.RunFrame();
        PrintMap();
        PrintScreen();
        PrintStatus();

        string line;
        // The quit flag is tested before each read, so no line is read once the game has called
        // Application.Quit.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces and tabs count as one separator, so "key D   30" gives three words; a
            // blank line gives none and runs no frame.
            string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            // A rejected line has run no frame and has set no input, so the status is not printed
            // again.
            if (!RunLine(words))
            {
                Console.WriteLine("unknown or malformed line: " + line.Trim());
                continue;
            }
            PrintStatus();
        }

        // After the last line the game runs on until what it has started is done, a quit under
        // way included.
        while (!Application.quitRequested && EngineHost.coroutineCount > 0)
        {
            // A pending WaitForSeconds only ends after enough frames, so this loop keeps stepping
            // frames until every coroutine has finished or a quit is requested.
            EngineHost.RunFrame();
        }
        if (Application.quitRequested)
        {
            Console.WriteLine("the game quits (frame " + EngineHost.frameCount + ")");
        }
    }

    // ****************** THE SCENE ****************** //

    private static void BuildScene()
    {
        GameObject gObjCamera = new GameObject("Main Camera");
        gObjCamera.tag = "MainCamera";
        Camera camera = gObjCamera.AddComponent<Camera>();
        // 100 pixels to the unit on the 720 pixel high screen, as the sprites are drawn.
        camera.orthographicSize = 3.6f;
        // The camera sits at the world origin, so world (0, 0) is the middle of the screen, and at
        // z -10 it lies in front of the models at 0 and the GUI at -5.
        gObjCamera.transform.position = new Vector3(0f, 0f, -10f);

        // Components are visited in the order their objects were made, so within a frame these
        // scripts get Start and Update in this order, before the models'.
        new GameObject("GameController", typeof(GameController));
        new GameObject("AssetManager", typeof(AssetManager));
        new GameObject("EventManager", typeof(EventManager));
        new GameObject("GameMap", typeof(GameMap));
        new GameObject("TouchScreenControls", typeof(TouchScreenControls));
        new GameObject("TouchScreenController", typeof(input.TouchScreenController));

        // The player walks right along the map's clear fourth row towards the enemy; the follower
        // starts behind it.
        GameObject gObjPlayer = ModelCreate("Player", new Vector3(-0.96f, -0.16f, 0f), "images/characterModels/char_03_m_v3");
        CharacterModel player = gObjPlayer.AddComponent<CharacterModel>();
        // GetMyTeamID answers with the team of this model, which sets which team panel the battle
        // actions lead up to.
        player._controlledByUser = true;
        // Only battle-ready models join a team or can be reached by an enemy's agro radius.
        player._battleReady = true;
        GameObject gObjHead = ChildCreate(gObjPlayer, "head", new Vector3(0f, 0.1f, 0f));
        GameObject gObjFace = ChildCreate(gObjHead, "FaceExpression", new Vector3());
        gObjFace.AddComponent<FaceExpression>();
        gObjFace.AddComponent<Animator>();
        // Activated only after its head and face children are in place.
        gObjPlayer.SetActive(true);

        GameObject gObjFollower = ModelCreate("Follower", new Vector3(-1.28f, -0.16f, 0f), "images/creatures/creature_001");
        CreatureModel follower = gObjFollower.AddComponent<CreatureModel>();
        follower._creatureType = 1;
        follower._followTarget = "Player";
        gObjFollower.SetActive(true);

        // Reached after about a second of walking right.
        GameObject gObjEnemy = ModelCreate("Enemy", new Vector3(0.96f, -0.16f, 0f), "images/creatures/creature_001");
        CreatureModel enemy = gObjEnemy.AddComponent<CreatureModel>();
        enemy._creatureType = 1;
        enemy._enemy = true;
        enemy._battleReady = true;
        enemy._agroRadius = 1f;
        gObjEnemy.SetActive(true);

        // The touch pad at the bottom left of the view.
        GameObject gObjPad = new GameObject("InputControllerPad");
        // Built inactive, like the models, so its collider and parts exist before
        // InputControllerPad comes alive.
        gObjPad.SetActive(false);
        gObjPad.transform.position = new Vector3(-5.5f, -2.7f, -5f);
        gObjPad.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
        Sprite[] padSprites = Resources.LoadAll<Sprite>("images/gui/controllerPadSphere");
        string[] padParts = { "Sphere", "ArrowLeft", "ArrowUp", "ArrowRight", "ArrowDown" };
        // Each arrow is 0.4 units, 40 pixels, from the sphere in the middle.
        float[,] padOffsets = { { 0f, 0f }, { -0.4f, 0f }, { 0f, 0.4f }, { 0.4f, 0f }, { 0f, -0.4f } };
        for (int i = 0; i < padParts.Length; i++)
        {
            GameObject gObjPart = ChildCreate(gObjPad, padParts[i], new Vector3(padOffsets[i, 0], padOffsets[i, 1], 0f));
            // The sphere takes the sheet's first sprite; every arrow takes its third.
            gObjPart.AddComponent<SpriteRenderer>().sprite = padSprites[i == 0 ? 0 : 2];
        }
        gObjPad.AddComponent<InputControllerPad>();
        gObjPad.SetActive(true);

        GameObject gObjFPSTool = new GameObject("FPSTool", typeof(RectTransform));
        ((RectTransform)gObjFPSTool.transform).sizeDelta = new Vector2(1f, 0.3f);
        gObjFPSTool.AddComponent<FPSTool>();

        GameObject gObjProgressBar = new GameObject("ProgressBar");
        gObjProgressBar.SetActive(false);
        gObjProgressBar.transform.position = new Vector3(-6f, 3.3f, -5f);
        Sprite[] barSprites = Resources.LoadAll<Sprite>("images/gui/progressBar");
        string[] barParts = { "left", "mid", "right" };
        for (int i = 0; i < barParts.Length; i++)
        {
            ChildCreate(gObjProgressBar, barParts[i], new Vector3()).AddComponent<SpriteRenderer>().sprite = barSprites[i];
        }
        // Set while the bar is inactive, so ProgressBar sees this maximum from its start.
        gObjProgressBar.AddComponent<ProgressBar>()._sizeMax = 4f;
        gObjProgressBar.SetActive(true);

        for (int i = 0; i < LOGIN_BUTTONS.Length; i++)
        {
            GameObject gObjButton = new GameObject(LOGIN_BUTTONS[i]);
            // The buttons stand at y 3, 2.6 and 2.2; their 0.3 unit high colliders leave a 0.1
            // unit gap between them, so a point hits at most one.
            gObjButton.transform.position = new Vector3(5.6f, 3f - i * 0.4f, -5f);
            gObjButton.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.3f);
        }
        // The login panel is not part of these scripts: its listeners only say what reached them.
        EventManager.StartListening(EventManager.PANEL_LOGIN_OPEN, () => Console.WriteLine("login panel: open"));
        EventManager.StartListening(EventManager.PANEL_LOGIN_CLOSE, () => Console.WriteLine("login panel: close"));
        EventManager.StartListening(EventManager.PANEL_LOGIN_OK, () => Console.WriteLine("login panel: ok"));
    }

    /// <summary>
    /// A model is built inactive, so that its fields are set before it comes alive.
    /// </summary>
    private static GameObject ModelCreate(string name, Vector3 position, string spriteSheet)
    {
        GameObject gObj = new GameObject(name);
        gObj.SetActive(false);
        gObj.transform.position = position;
        // The model shows the first sprite of its sheet.
        gObj.AddComponent<SpriteRenderer>().sprite = Resources.LoadAll<Sprite>(spriteSheet)[0];
        // A 0.28 unit square, 28 pixels, which is what a click or a touch must land in.
        gObj.AddComponent<BoxCollider2D>().size = new Vector2(0.28f, 0.28f);
        gObj.AddComponent<Animator>();
        return gObj;
    }

    private static GameObject ChildCreate(GameObject gObjParent, string name, Vector3 localPosition)
    {
        GameObject gObj = new GameObject(name);
        // The parent is set first so that the offset is taken from the parent; set before it, the
        // offset would be a world position that the parenting keeps.
        gObj.transform.parent = gObjParent.transform;
        gObj.transform.localPosition = localPosition;
        return gObj;
    }

    // ****************** THE PLAYER'S LINES ****************** //

    private static bool RunLine(string[] words)
    {
        int frames;
        float x;
        float y;
        switch (words[0])
        {
            case "key":
                KeyCode key;
                // Enum.TryParse also accepts numbers, so IsDefined turns away a number with no
                // KeyCode; the frame count must be positive.
                if (words.Length != 3 || !Enum.TryParse(words[1], out key) || !Enum.IsDefined(key) || !TryFrames(words[2], out frames))
                {
                    return false;
                }
                // The key is held for the given frames, then one more frame runs with it up, so
                // "key D 60" runs 61 frames and the scripts see the release.
                Input.SetKey(key, true);
                RunFrames(frames);
                Input.SetKey(key, false);
                RunFrames(1);
                return true;

            case "click":
                if (words.Length != 3 || !TryNumber(words[1], out x) || !TryNumber(words[2], out y))
                {
                    return false;
                }
                // The coordinates are screen pixels: SendMouseMessages turns them into a world
                // point through the main camera.
                Input.SetMousePosition(new Vector3(x, y, 0f));
                // Down for one frame, up on the next, so OnMouseDown and then OnMouseUp go to the
                // object under the pointer.
                Input.SetMouseButton(0, true);
                RunFrames(1);
                Input.SetMouseButton(0, false);
                RunFrames(1);
                return true;

            case "touch":
                float x2;
                float y2;
                if ((words.Length != 4 && words.Length != 6) || !TryNumber(words[1], out x) || !TryNumber(words[2], out y) || !TryFrames(words[3], out frames))
                {
                    return false;
                }
                // With four words the finger stays where it came down.
                x2 = x;
                y2 = y;
                if (words.Length == 6 && (!TryNumber(words[4], out x2) || !TryNumber(words[5], out y2)))
                {
                    return false;
                }
                Input.SetTouch(0, new Vector2(x, y));
                RunFrames(1);
                Input.SetTouch(0, new Vector2(x2, y2));
                // The first frame is spent at the start point, so "touch 100 100 30 400 100" rests
                // one frame at (100, 100) and 29 at (400, 100); with a count of 1 no frame runs
                // here.
                RunFrames(frames - 1);
                // The lift, then a frame with no finger down.
                Input.LiftTouch(0);
                RunFrames(2);
                return true;

            case "wait":
                if (words.Length != 2 || !TryFrames(words[1], out frames))
                {
                    return false;
                }
                RunFrames(frames);
                return true;

            case "animevent":
                if (words.Length != 2)
                {
                    return false;
                }
                // As the engine sends it when a model's clip ends.
                foreach (GameStageModel model in EngineHost.FindAll<GameStageModel>())
                {
                    // Every model gets the event with the name as typed, not only the one whose
                    // clip ended.
                    model.AnimatorAnimationComplete(words[1]);
                }
                return true;
        }
        return false;
    }

    private static void RunFrames(int frames)
    {
        // Stops early on a quit, so a line can run fewer frames than it asked for.
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            EngineHost.RunFrame();
        }
    }

    private static bool TryFrames(string word, out int frames)
    {
        // NumberStyles.None turns away signs, spaces and separators; "0" parses but fails the
        // test, and a number too large for an int fails to parse.
        return int.TryParse(word, NumberStyles.None, CultureInfo.InvariantCulture, out frames) && frames > 0;
    }

    private static bool TryNumber(string word, out float number)
    {
        // The invariant culture makes "1.5" a number and "1,5" not; a sign and an exponent are
        // allowed.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
    }

    // ****************** WHAT THE PLAYER SEES ****************** //

    /// <summary>
    /// The terrain a row a line from the top, each tile's sprite, "-" where nothing is drawn.
    /// </summary>
    private static void PrintMap()
    {
        // Rows and columns are both sorted by number, so the print does not depend on the order
        // the tiles were made; a second tile at the same row and column replaces the first.
        SortedDictionary<int, SortedDictionary<int, string>> rows = new SortedDictionary<int, SortedDictionary<int, string>>();
        foreach (TerrainTile tile in EngineHost.FindAll<TerrainTile>())
        {
            SpriteRenderer spriteRenderer = tile.GetComponent<SpriteRenderer>();
            if (!rows.ContainsKey(tile.row))
            {
                rows.Add(tile.row, new SortedDictionary<int, string>());
            }
            // Missing columns are not padded, so a row with gaps prints shorter.
            rows[tile.row][tile.col] = spriteRenderer.enabled && spriteRenderer.sprite != null ? spriteRenderer.sprite.name : "-";
        }
        Console.WriteLine("map:");
        foreach (SortedDictionary<int, string> row in rows.Values)
        {
            Console.WriteLine("  " + string.Join(" ", row.Values));
        }
    }

    private static void PrintScreen()
    {
        Console.WriteLine("on screen (pixels from the bottom left): touch pad " + ScreenPosition(GameObject.Find("InputControllerPad")));
        foreach (string name in LOGIN_BUTTONS)
        {
            Console.WriteLine("  " + name + " " + ScreenPosition(GameObject.Find(name)));
        }
    }

    private static void PrintStatus()
    {
        // Time.time is frameCount / 60, so frame 60 prints "1.00 s".
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "frame {0}, {1:F2} s", EngineHost.frameCount, Time.time));
        foreach (GameStageModel model in EngineHost.FindAll<GameStageModel>())
        {
            Animator animator = model.GetComponent<Animator>();
            // Names up to nine letters line up in one column.
            Console.WriteLine("  " + model.name.PadRight(9) + model.transform.position + "  animState " + animator.GetInteger(GameStageModel.ANIMATOR_VAR_STATE)
                + "  facing " + animator.GetInteger(GameStageModel.ANIMATOR_VAR_DIRECTION) + "  inBattle " + model.inBattle);
        }
        // The battle line appears only once BattleController has begun the battle, when its
        // interface has been built.
        if (!GameController.BattleController.inBattle)
        {
            return;
        }
        GameObject gObjBorder = GameObject.Find("SelectionBorderBox(Clone)");
        // The green arrow is looked for first; the red one only when there is no green.
        GameObject gObjArrow = GameObject.Find("GUIArrowGreen(Clone)") ?? GameObject.Find("GUIArrowRed(Clone)");
        Console.WriteLine("  battle: selection border on " + GUIButtonAt(gObjBorder) + ", team arrow " + (gObjArrow != null ? gObjArrow.name + " at " + ScreenPosition(gObjArrow) : "-"));
    }

    /// <summary>
    /// The name and screen position of the "GUIButton" object under a GUI object, or "-".
    /// </summary>
    private static string GUIButtonAt(GameObject gObj)
    {
        if (gObj == null)
        {
            return "-";
        }
        // The mask keeps only colliders on the GUIButton layer; when several lie under the point,
        // the first one found is named.
        Collider2D[] found = Physics2D.OverlapPointAll(gObj.transform.position, 1 << LayerMask.NameToLayer("GUIButton"));
        return found.Length > 0 ? found[0].name + " " + ScreenPosition(found[0].gameObject) : "-";
    }

    private static string ScreenPosition(GameObject gObj)
    {
        // Pixels counted from the bottom left: the pad at world y -2.7, with the camera at the
        // origin, 100 pixels to the unit and 720 pixels high, comes to 360 - 270 = 90.
        Vector3 screen = Camera.main.WorldToScreenPoint(gObj.transform.position);
        return string.Format(CultureInfo.InvariantCulture, "({0:F0}, {1:F0})", screen.x, screen.y);
    }
}
