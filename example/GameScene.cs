// The level scene: the game's controllers, the board the player taps and its views; and the host's tap on a board cell and view of the board.
using System.Linq;
using System.Reflection;
using GameCore;
using GameCore.Objectives;
using GameCore.Tutorial;
using GameCore.Views;
using StandIn;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GameCore.BlastEngine;

public static partial class Scenes
{
    // The in-level boosters, in the order of GameSettings.boosterUnlocks (TutorialRunner.boosterLookups).
    static readonly (string name, EventInType type)[] boosters =
    {
        ("WreckingBall", EventInType.wrecking_ball), ("Drill", EventInType.drill), ("Katana", EventInType.katana),
        ("Shuriken", EventInType.shuriken), ("Shuffle", EventInType.shuffle), ("Undo", EventInType.undo)
    };

    // The level: GameStateController starts it on "SetLevel" with the chapter GameData has loaded.
    static void Game()
    {
        // Board cells sit at local (col, -row) (see Tap), so the board grows downward from its
        // origin; z -10 keeps the camera in front of the z 0 plane that the sprites use.
        var camera = MainCamera();
        camera.transform.position = new Vector3(0f, -5f, -10f);
        // The canvas buttons get pointer events only through a scene EventSystem, so it is made
        // before any UI.
        Make("EventSystem").AddComponent<EventSystem>();
        Chapter();
        // The InputManager is given an empty listener set created at runtime.
        Set(Make("InputManager").AddComponent<InputManager>(), "listeners", ScriptableObject.CreateInstance<InputListenerSet>());
        // Template objects (piece visuals, effects, the fly tile) are made under this root.
        // Switching it off keeps them out of the running scene while other code still holds
        // references to them.
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        var cache = PieceCache(prefabs.transform);

        // GameController is made first because the GameState controller and each later factory,
        // engine and view are wired onto it by field name.
        var game = Make("Game").AddComponent<GameController>();
        Set(Make("GameState").AddComponent<GameStateController>(), "game", game);
        var factory = Make("PieceFactory").AddComponent<PieceFactory>();
        Set(factory, "cache", cache);
        Set(factory, "piece", Make("Piece", prefabs.transform).AddComponent<Piece>());
        Set(game, "pieceFactory", factory);
        // The field name is used as it stands, since Set addresses the field by this exact string.
        Set(game, "verificationpieceFactory", Make("VerificationPieceFactory").AddComponent<VerificationPieceFactory>());
        Set(game, "blastEngine", Make("BlastEngine").AddComponent<BlastEngine>());
        game.objectives = Make("Objectives").AddComponent<ObjectivesController>();
        Set(game, "gameInput", Make("GameInput").AddComponent<GameInputType>());
        Set(game, "tutorial", Make("Tutorial").AddComponent<TutorialRunner>());
        var board = Make("GameBoard").AddComponent<GameBoard>();
        board.gameObject.AddComponent<BoxCollider2D>();
        Set(board, "animationData", AnimationData(prefabs.transform));
        // The board array keeps a fixed order: the shown board first, the second slot left null,
        // then the verification board.
        Set(game, "boards", new BoardView[] { board, null, Make("VerificationBoard").AddComponent<VerificationBoard>() });
        Set(camera.gameObject.AddComponent<BoardAdjustments>(), "gameBoard", board);

        var canvas = Canvas("GameUI").transform;
        var top = Strip("Top", canvas, 1f);
        var objectives = Objectives(top, cache, prefabs.transform);
        Set(Make("MoveCounter", top).AddComponent<MoveCounter>(), "turnsTMP", Text("Turns", top, ""));
        var stars = Make("StarScore", top).AddComponent<RectTransform>().gameObject.AddComponent<StarScoreView>();
        // Exactly three star views are made, Star0 to Star2, each a RectTransform child of the
        // star score.
        stars.starViews = Enumerable.Range(0, 3).Select(i => Make("Star" + i, stars.transform).AddComponent<RectTransform>().gameObject.AddComponent<SingleStarView>()).ToArray();
        var pause = Button("Pause", top, "Pause");
        pause.gameObject.AddComponent<PauseButton>().button = pause;
        var bottom = Strip("Bottom", canvas, 0f);
        // One button per entry of boosters, created in array order, so button i carries index i
        // and type boosters[i].type.
        for (int i = 0; i < boosters.Length; i++)
            Booster(i, bottom);
        // The booster buttons are direct children of the bottom strip and are found in hierarchy
        // order, so the rects come out in boosters order. Passing true also includes inactive
        // buttons.
        TutorialViews(board, objectives, bottom.GetComponentsInChildren<BoosterButton>(true).Select(b => (RectTransform)b.transform).ToArray());

        var logo = Make("Logo").AddComponent<LogoAnimationController>();
        var animator = logo.gameObject.AddComponent<Animator>();
        // Only the first state takes the "trigger" argument; the second is given a length of 1.5.
        animator.AddState("Base Layer.emojiblast_logo Hidden", 0f, "trigger");
        animator.AddState("Base Layer.emojiblast_logo", 1.5f);
        animator.AddState("Base Layer.emojiblast_logoDone");
        Set(logo, "anim", animator);
        var win = Make("WinAnimation").AddComponent<WinAnimationController>();
        var winCanvas = Make("WinCanvas", win.transform);
        // The win canvas starts inactive and is handed to the win controller through its canvas
        // field.
        winCanvas.SetActive(false);
        Set(win, "canvas", winCanvas);
        var squirrels = Make("Squirrels").AddComponent<Squirrels>();
        for (int i = 0; i < 3; i++)
        {
            // Each pass appends one Animator, so squirrels[i] is the object just added; the
            // Squirrel component goes on that same object.
            squirrels.squirrels.Add(Make("Squirrel" + i, squirrels.transform).AddComponent<Animator>());
            squirrels.squirrels[i].gameObject.AddComponent<Squirrel>();
            squirrels.squirrelPositions.Add(Make("SquirrelPosition" + i, squirrels.transform).transform);
        }
        var debug = Make("DebugViews");
        debug.AddComponent<DebugObjectivesView>();
        debug.AddComponent<DebugStarsView>();
        debug.AddComponent<DebugTurnsLeftView>();
    }

    // Touches the screen where the board shows cell (col, row); null when done, else why not.
    public static string Tap(int col, int row)
    {
        // Any of the board, its data or the main camera missing returns the reason instead of
        // touching the screen.
        var board = Object.FindObjectOfType<GameBoard>();
        if (board == null || board.Board == null || Camera.main == null)
            return "No board is shown";
        // For example, cell (2, 3) is local (2, -3, 0). The board transform turns it into world
        // space and the camera turns that into the screen point that Host touches.
        Host.Touch(Camera.main.WorldToScreenPoint(board.transform.TransformPoint(new Vector3(col, -row, 0f))));
        return null;
    }

    // The board as shown, a row a line under the column numbers (the spawner row 0 is hidden):
    // . empty, # gap, 1-6 colours, - | horizontal and vertical rockets, * bomb, @k acorn of colour k, other tiles by number,
    // followed by o on a bubble.
    public static string[] Board()
    {
        var board = Object.FindObjectOfType<GameBoard>();
        if (board == null || board.Board == null)
            return new string[0];
        // Cell (x, y) is stored at y * width + x in the flat cells, tiles and overlays arrays.
        // With width 9, x 2 and y 3, that is index 29.
        var data = board.Board;
        int width = data.level.width;
        // Header: three spaces for the row-number column, then each column index padded to four
        // characters, so width 3 gives "      0   1   2".
        var lines = new[] { "   " + string.Concat(Enumerable.Range(0, width).Select(x => x.ToString().PadLeft(4))) }.ToList();
        // The loop starts at 1, so row 0 never appears in the output.
        for (int y = 1; y < data.level.height; y++)
            lines.Add(y.ToString().PadLeft(3) + string.Concat(Enumerable.Range(0, width).Select(x =>
                (Token(data.cells[y * width + x].Type, data.tiles[y * width + x] == null ? 0 : data.tiles[y * width + x].Type)
                + (data.cellOverlays[y * width + x].Type > 0 ? "o" : "")).PadLeft(4))));
        // Each cell's token, with any bubble "o" appended, is padded to four characters. For
        // example, tile 12 with a bubble gives " @3o".
        return lines.ToArray();
    }

    static string Token(int cell, int tile)
    {
        // The cell type is tested first, so a gap shows "#" whatever tile value it holds.
        if (cell == CellType.Empty)
            return "#";
        if (tile == 0)
            return ".";
        if (tile <= 6)
            return tile.ToString();
        // Values 7, 8 and 9 pick one character each: tile 8 is Substring(1, 1), which is "|".
        if (tile <= 9)
            return "-|*".Substring(tile - 7, 1);
        // Values 10 to 15 become "@1" to "@6", so tile 12 gives "@3". Anything above 15 is printed
        // as its number.
        return tile <= 15 ? "@" + (tile - 9) : tile.ToString();
    }

    // The lookup tables of the pieces' visuals: a tile visual for every tile value (rockets with two halves), a bubble overlay.
    static GamePieceCache PieceCache(Transform prefabs)
    {
        var cache = ScriptableObject.CreateInstance<GamePieceCache>();
        // Enumerable.Range(1, n) yields 1 to n, so every tile value up to and including UNKNOWN
        // gets a visual. The two rocket values are named with the "PowerTile_Arrow_" prefix, which
        // Category checks to add arrow halves.
        var tiles = Category(PieceType.Tile, prefabs, Enumerable.Range(1, (int)TileType.UNKNOWN).Select(t => (TileType)t == TileType.rocket_horizontal || (TileType)t == TileType.rocket_vertical
            ? "PowerTile_Arrow_" + (TileType)t : ((TileType)t).ToString()).ToArray());
        tiles.start_t = TileType.color_0;
        tiles.end_t = TileType.UNKNOWN;
        var overlays = Category(PieceType.CellOverlay, prefabs, CellOverlays.bubble.ToString());
        // The overlay category covers a single value, so it starts and ends at bubble.
        overlays.start_c = overlays.end_c = CellOverlays.bubble;
        cache.Lookup = ScriptableObject.CreateInstance<LookupTable>();
        cache.Lookup.categories = new[] { tiles };
        cache.CellOverlayLookup = ScriptableObject.CreateInstance<LookupTable>();
        cache.CellOverlayLookup.categories = new[] { overlays };
        return cache;
    }

    static LookUpCategory Category(PieceType type, Transform prefabs, params string[] names)
    {
        var category = ScriptableObject.CreateInstance<LookUpCategory>();
        // The category name is the piece type plus "s", for example "Tiles".
        category.name = type + "s";
        category.pieceType = type;
        category.Items = names.Select(name =>
        {
            var visual = Make(name, prefabs);
            visual.AddComponent<SpriteRenderer>();
            visual.AddComponent<Animator>();
            // Rocket visuals get an Arrow child with two halves, Half0 and Half1.
            if (name.StartsWith("PowerTile_Arrow"))
            {
                var arrow = Make("Arrow", visual.transform);
                Make("Half0", arrow.transform);
                Make("Half1", arrow.transform);
            }
            // Every item gets a 1-by-1 sprite from the built-in black texture, pivoted at its
            // corner.
            return new LookUpItem { prefab = visual, editorSprite = Sprite.Create(Texture2D.blackTexture, new Rect(0f, 0f, 1f, 1f), Vector2.zero) };
        }).ToArray();
        return category;
    }

    // The board's animation settings, each effect one particle prefab.
    static BoardAnimationData AnimationData(Transform prefabs)
    {
        var data = Make("BoardAnimationData").AddComponent<BoardAnimationData>();
        var effect = Make("Effect", prefabs);
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<Animator>();
        // Every public GameObject field of BoardAnimationData is pointed at the same effect
        // object, so new fields of that type are filled without further changes here.
        foreach (var field in typeof(BoardAnimationData).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            field.SetValue(data, effect);
        return data;
    }

    // The goals: three slots of a picture, the count left and a check mark, and the flying tiles and popcorn. Returns the
    // goals' rect, which the tutorial's overlay cuts out.
    static RectTransform Objectives(Transform parent, GamePieceCache cache, Transform prefabs)
    {
        var rect = Make("ObjectivesView", parent).AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(450f, 200f);
        var view = rect.gameObject.AddComponent<ObjectivesView>();
        view.cache = cache;
        // The four arrays are sized 3 and filled by slot index in the loop, so entry i of each
        // belongs to Objective i.
        view.currentObjectives = new GameObject[3];
        view.ObjectiveImages = new Image[3];
        view.ObjectiveCount = new TextMeshProUGUI[3];
        view.ObjectiveCheckMarks = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            var slot = Make("Objective" + i, view.transform);
            view.currentObjectives[i] = slot;
            view.ObjectiveImages[i] = slot.AddComponent<Image>();
            view.ObjectiveCount[i] = Text("Objective" + i + "Count", slot.transform, "");
            view.ObjectiveCheckMarks[i] = Make("Objective" + i + "Done", slot.transform).AddComponent<Image>();
        }
        var fly = Make("FlyTile", prefabs);
        fly.AddComponent<SpriteRenderer>();
        fly.AddComponent<MovingAnimation>();
        // One inactive template serves as all three fly objects.
        view.tempTile = view.ghostFlyTile = view.poopFlyTile = fly;
        view.popcornController = Make("PopCorn", prefabs);
        view.popcornController.AddComponent<PopCornController>();
        return rect;
    }

    // A booster button: its backgrounds (normal, chosen, locked), the buy overlay, its picture and how many the player has.
    static void Booster(int index, Transform parent)
    {
        var (name, type) = boosters[index];
        var button = Button(name, parent, "").gameObject.AddComponent<BoosterButton>();
        button.index = index;
        Set(button, "BoosterType", type);
        foreach (var part in new[] { "ButtonBGActive", "ButtonBGNormal", "ButtonBGLocked", "ButtonBuyOverlay" })
        {
            // Substring(6) drops the "Button" prefix, so "ButtonBGNormal" on WreckingBall becomes
            // "WreckingBallBGNormal" and "ButtonBuyOverlay" becomes "WreckingBallBuyOverlay".
            var background = Make(name + part.Substring(6), button.transform);
            // Only the normal background starts visible; active, locked and buy overlay start
            // hidden.
            background.SetActive(part == "ButtonBGNormal");
            Set(button, part, background);
        }
        Set(button, "boosterImage", button.GetComponent<Image>());
        Set(button, "nrOfBoosters", Text(name + "Count", button.transform, ""));
    }

    // A band across the top (y 1) or bottom (y 0) of the screen, clear of the board.
    static Transform Strip(string name, Transform canvas, float y)
    {
        var strip = Make(name, canvas).AddComponent<RectTransform>();
        // With anchors at (0, y) and (1, y), a sizeDelta x of 0 makes the strip exactly as wide as
        // the canvas. With y 1, the pivot sits on the top edge and the 300-unit height hangs down
        // from it.
        strip.anchorMin = new Vector2(0f, y);
        strip.anchorMax = new Vector2(1f, y);
        strip.pivot = new Vector2(0.5f, y);
        strip.sizeDelta = new Vector2(0f, 300f);
        return strip;
    }
}
