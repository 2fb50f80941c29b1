// The engine's part for the game's scenes: builds each scene's objects and prefabs as the scene
// files would hold them, fields set, buttons named after what they do, and the animation events.
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Each scene builder runs while Engine is loading, so the objects it makes belong to the scene and
/// are awoken once the builder returns; prefab builders run inside Engine.Prefab and stay out of
/// the scene until they are instantiated.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One placeholder sprite is shared by many objects, so code that compares sprites, as
    /// Player.View does for stars, can tell states apart only where a distinct named sprite is set
    /// instead.
    /// </summary>
    static readonly Sprite blank = Sprite.Blank("blank");

    public static void Register()
    {
        // The number design path holds three sprites, and LoadingCanvas is registered as a prefab,
        // so loading it does not put it into the current scene.
        Resources.Register("NumberDesign/panel_0", Sprite.Blank("panel_0_a"), Sprite.Blank("panel_0_b"), Sprite.Blank("panel_0_c"));
        Resources.Register("LoadingCanvas", Engine.Prefab(() => Go("LoadingCanvas")));
        // These keys are the names the game's scripts load; Engine matches them without regard to
        // case.
        Engine.Scenes["init"] = Init;
        Engine.Scenes["title"] = Title;
        Engine.Scenes["map"] = Map;
        // Endless play and mission stages share one builder, and the flag tells them apart.
        Engine.Scenes["main"] = () => Game(false);
        Engine.Scenes["stageMain"] = () => Game(true);
        Engine.Scenes["tutorial"] = Tutorial;
        Engine.Scenes["MakeStage"] = () => Go("MakeStage").AddComponent<MakeStage>();
    }

    /// <summary>
    /// The position is set as local after parenting without keeping the world position, so x and y
    /// are offsets from the parent, and for a root object they are world coordinates.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        if (!active) go.SetActive(false);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Go(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent, bool active = true)
    {
        var i = Go(name, parent, active).AddComponent<Image>();
        i.sprite = blank;
        return i;
    }

    /// <summary>
    /// The Image goes on before the Button. With no target the button gets no listener and the
    /// caller adds one, as the undo and reward buttons do when the listener is a component on the
    /// button itself.
    /// </summary>
    static Button Btn(string name, Transform parent, Object target, string method, params object[] args)
    {
        var go = Go(name, parent);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        if (target) b.onClick.AddListener(target, method, args);
        return b;
    }

    /// <summary>
    /// Each event runs its method after its delay once its trigger fires; Engine fires the empty
    /// trigger when an object holding the animator is activated, so ("", "ClearPlayAnim", 1f) runs
    /// a second after the clear panel is shown.
    /// </summary>
    static Animator Anim(GameObject go, params (string trigger, string method, float delay)[] events)
    {
        var a = go.AddComponent<Animator>();
        foreach (var e in events) a.events[e.trigger] = (e.method, e.delay);
        return a;
    }

    static T Part<T>(string name) where T : Component => Go(name).AddComponent<T>();

    /// <summary>
    /// Each loader is its own root object named after its scene, so every button that changes scene
    /// gets a separate LoadScene with its sceneName set.
    /// </summary>
    static LoadScene Loader(string scene)
    {
        var l = Part<LoadScene>("LoadScene_" + scene);
        l.sceneName = scene;
        return l;
    }

    /// <summary>
    /// The dialog starts hidden; ok calls Refresh, which hides it and then runs refreshEvent, while
    /// cancel only hides it. In the game scenes Home and Help share one dialog.
    /// </summary>
    static RefreshController Confirm(Transform ui)
    {
        var panel = Go("confirmPanel", ui, false);
        var rc = panel.AddComponent<RefreshController>();
        rc.messageText = Label("confirmMessage", panel.transform, "Are you sure?");
        Btn("ok", panel.transform, rc, "Refresh");
        Btn("cancel", panel.transform, rc, "Close");
        return rc;
    }

    /// <summary>The objects every scene holds; their own code drops the copies of SeController and ItemMaster.</summary>
    static Transform Common(bool camera = true)
    {
        var se = Go("SeController");
        se.AddComponent<AudioSource>();
        se.AddComponent<SeController>();
        Part<ItemMaster>("ItemMaster");
        // The init scene passes false and so gets no camera object; every other scene gets one
        // tagged MainCamera that carries GAManager and FaceBookController.
        if (camera)
        {
            var cam = Go("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<GAManager>();
            cam.AddComponent<FaceBookController>();
        }
        // The Canvas returned here is the parent for the scene's UI, while the objects above stay
        // root objects.
        return Go("Canvas").transform;
    }

    static void Init()
    {
        Common(false);
        Part<InitializeMaster>("InitializeMaster");
        Part<ApplovinController>("ApplovinController");
    }

    static void Title()
    {
        var ui = Common();
        // The options are 4, 5 and 7, and value 1 makes 5 the one selected before StartController
        // reads dd.
        var dd = Go("boardSize", ui).AddComponent<Dropdown>();
        dd.options.AddRange(new[] { "4", "5", "7" });
        dd.value = 1;
        var start = Part<StartController>("StartController");
        start.dd = dd;
        Btn("start", ui, start, "GameStart");
        Btn("ranking", ui, Part<RankingController>("RankingController"), "Ranking");
        var help = Part<HelpController>("HelpController");
        // On the title screen Help opens through a confirm dialog of its own.
        help.rc = Confirm(ui);
        Btn("help", ui, help, "Help");
        var lang = Go("LanguageController");
        lang.AddComponent<AudioSource>();
        Btn("language", ui, lang.AddComponent<LanguageController>(), "ChangeLanguage");
        Btn("studio", ui, Part<JalratecHpViewer>("JalratecHpViewer"), "AdClick");
        Btn("map", ui, Loader("map"), "Load");
    }

    static void Map()
    {
        var ui = Common();
        // The node prefab is built once per map scene, and MapStageController instantiates it once
        // per stage under content.
        var node = Engine.Prefab(() =>
        {
            var n = Go("stageNode");
            var sn = n.AddComponent<StageNode>();
            sn.btnImage = n.AddComponent<Image>();
            // The click listener points at this StageNode; when the prefab is instantiated, Engine
            // remaps it so that each copy's button calls its own node.
            n.AddComponent<Button>().onClick.AddListener(sn, "OnClick");
            sn.stageNoText = Label("stageNo", n.transform);
            // Stars start hidden with the blank sprite, so Player.View counts a star only once the
            // game gives it getStarSp.
            sn.starImg = new[] { Img("star1", n.transform, false), Img("star2", n.transform, false), Img("star3", n.transform, false) };
            sn.getStarSp = Sprite.Blank("getStar");
            return n;
        });
        var map = Part<MapStageController>("MapStageController");
        map.stageNode = node;
        map.content = Go("stages", ui).transform;
        map.nodeSprite = blank;
        var stars = Part<DispStarController>("DispStarController");
        stars.totalStar = Label("totalStar", ui);
        stars.getStar = Label("getStar", ui);
        Btn("home", ui, Part<Home>("Home"), "LoadHome");
    }

    static void Tutorial()
    {
        var ui = Common();
        Label("tutorialText", ui, "How to play: drag a panel onto the board; adjacent panels that add up to the target are erased.");
        Btn("home", ui, Part<Home>("Home"), "LoadHome");
    }

    /// <summary>
    /// Square prefabs are tagged Square and carry a sprite and a collider; move and fall squares
    /// also get an arrow child as moveImage, and Player.Cell reads its z rotation as the direction.
    /// </summary>
    static GameObject SquarePrefab<T>(string name) where T : SquareController => Engine.Prefab(() =>
    {
        var g = Go(name);
        g.tag = "Square";
        g.AddComponent<SpriteRenderer>().sprite = blank;
        g.AddComponent<BoxCollider2D>();
        var sc = g.AddComponent<T>();
        if (sc is MoveSquareController move) move.moveImage = Go("arrow", g.transform).transform;
        if (sc is FallSquareController fall) fall.moveImage = Go("arrow", g.transform).transform;
        return g;
    });

    /// <summary>
    /// Every panel gets a numberText child with a TextMeshPro, a frame and a hidden target icon,
    /// and obstacles also get their own notBreak sprite.
    /// </summary>
    static GameObject PanelPrefab<T>(string name) where T : NumberController => Engine.Prefab(() =>
    {
        var g = Go(name);
        g.AddComponent<SpriteRenderer>().sprite = blank;
        g.AddComponent<BoxCollider2D>();
        g.AddComponent<Animator>();
        var nc = g.AddComponent<T>();
        var text = Go("numberText", g.transform);
        text.AddComponent<MeshRenderer>();
        nc.numberText = text.AddComponent<TextMeshPro>();
        nc.frameObj = Go("frame", g.transform);
        nc.frameObj.AddComponent<SpriteRenderer>().sprite = blank;
        nc.targetIcon = Go("targetIcon", g.transform, false);
        if (nc is ObstacleController oc) oc.notBreakSp = Sprite.Blank("notBreak");
        return g;
    });

    /// <summary>main (endless) and stageMain (mission stages): the board, reserve slots and their UI.</summary>
    static void Game(bool stage)
    {
        var ui = Common();
        var master = Go("GameMaster");
        // GimmickTutorial first, so its Start hides the panel before the board may show a tutorial.
        var gt = master.AddComponent<GimmickTutorial>();
        // Player prints stars and deletions only for a StageGameMaster, so this flag decides
        // whether those lines appear.
        GameMaster gm = stage ? master.AddComponent<StageGameMaster>() : master.AddComponent<GameMaster>();
        // Only stage play gets an AudioSource on the master object.
        if (stage) master.AddComponent<AudioSource>();

        var gPanel = Go("gimmickTutorialPanel", ui);
        gt.tutorialPanel = gPanel;
        gt.img = gPanel.AddComponent<Image>();
        gt.txt = Label("gimmickMessage", gPanel.transform);
        // There are seven gimmick images, and each gets a distinct sprite.
        gt.gimmickImages = new Sprite[7];
        for (int i = 0; i < 7; i++) gt.gimmickImages[i] = Sprite.Blank("gimmick" + i);
        // The close button calls SetActive(false) on the panel object itself, with no script in
        // between.
        Btn("closeTutorial", gPanel.transform, gPanel, "SetActive", false);

        gm.square = SquarePrefab<SquareController>("square");
        gm.number = PanelPrefab<NumberController>("number");
        gm.obstacle = PanelPrefab<ObstacleController>("obstacle");
        // The board has to stay active in the hierarchy for Player.View to print it.
        gm.board = Go("board");
        gm.board.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("board", 5, 5);
        gm.board.AddComponent<Animator>();
        gm.reserveSquare = new SquareController[3];
        for (int i = 0; i < 3; i++)
        {
            // The reserve slots sit in a row at x = -2, 0 and 2, y = -4, scaled to 0.72, and
            // Player.Drag presses on these positions.
            var r = Go("reserve" + i, null, true, -2 + 2 * i, -4);
            r.transform.localScale = new Vector3(0.72f, 0.72f, 1);
            gm.reserveSquare[i] = r.AddComponent<SquareController>();
            // X holds the slot index, and Y = -1 keeps the slot off every board row, since board
            // rows start at 0.
            gm.reserveSquare[i].X = i;
            gm.reserveSquare[i].Y = -1;
        }

        gm.timerBar = Img("timerBar", Go("timer", ui).transform);
        gm.normaTexts = new Text[5];
        for (int i = 0; i < 5; i++) gm.normaTexts[i] = Label("norma" + i, ui);
        gm.coinText = Label("coin", ui);
        gm.scoreText = Label("score", ui);
        gm.highScoreText = Label("highScore", ui);
        var finish = Go("finishPanel", ui, false);
        finish.AddComponent<Image>();
        gm.finishPanel = finish;
        gm.finishAnim = Anim(finish);
        gm.resultScoreText = Label("resultScore", finish.transform);
        gm.resultBestText = Label("resultBest", finish.transform);
        var combo = Go("combo", ui);
        gm.comboAnim = Anim(combo);
        gm.comboCountText = Label("comboCount", combo.transform);
        var cross = Go("cross", ui);
        gm.crossAnim = Anim(cross);
        gm.crossCountText = Label("crossCount", cross.transform);
        var norma = Go("normaAnim", ui);
        norma.AddComponent<NormaSum>().audioS = norma.AddComponent<AudioSource>();
        // The norma animator's Next trigger calls SetNextSum on NormaSum 0.3 seconds later.
        gm.normaAnim = Anim(norma, ("Next", "SetNextSum", 0.3f));
        // The hearts start inactive, so Player.View prints them only after the game activates
        // them; heartSprites[0] is the full heart it counts.
        var hearts = Go("hearts", ui, false).AddComponent<HeartController>();
        hearts.heartSprites = new[] { Sprite.Blank("heartFull"), Sprite.Blank("heartEmpty") };
        hearts.heartObjs = new[] { Img("heart1", hearts.transform).gameObject, Img("heart2", hearts.transform).gameObject, Img("heart3", hearts.transform).gameObject };
        gm.lifeSpeedControler = hearts;

        Part<NumberDesignMaster>("NumberDesignMaster");
        Part<CoinMaster>("CoinMaster");
        Part<MovieRewardController>("MovieRewardController");
        Part<MainController>("MainController");
        var pausePanel = Go("pausePanel", ui);
        var pc = Part<PauseController>("PauseController");
        pc.pausePanel = pausePanel;
        Btn("pause", ui, pc, "Pause");
        Btn("close", pausePanel.transform, pc, "Close");
        var rc = Confirm(ui);
        var home = Part<Home>("Home");
        home.rc = rc;
        Btn("home", ui, home, "LoadHome");
        var help = Part<HelpController>("HelpController");
        help.rc = rc;
        Btn("help", ui, help, "Help");
        // The undo listener's target is a RewardBackButton added to the button itself, so it is
        // wired only after the button exists.
        var undo = Btn("undo", ui, null, null);
        undo.onClick.AddListener(undo.gameObject.AddComponent<RewardBackButton>(), "PlayMovie");
        // Each reserve slot i gets one change button and one add button, named change0 through
        // add2; each points at its own slot, and addButton tells the two apart.
        for (int i = 0; i < 3; i++)
        {
            foreach (bool add in new[] { false, true })
            {
                var b = Btn((add ? "add" : "change") + i, ui, null, null);
                var rcb = b.gameObject.AddComponent<RewardChangeButton>();
                rcb.sc = gm.reserveSquare[i];
                rcb.addButton = add;
                b.onClick.AddListener(rcb, "PlayMovie");
            }
        }
        // Endless play stops here with a retry that reloads main, and everything below is for
        // mission stages only.
        if (!stage)
        {
            Btn("retry", finish.transform, Loader("main"), "Load");
            return;
        }

        var sgm = (StageGameMaster)gm;
        // These are the gimmick square prefabs and the dynamite prefab, which only stage play
        // places.
        sgm.randomChangeSquare = SquarePrefab<RandomChangeSquareController>("randomChangeSquare");
        sgm.moveSquare = SquarePrefab<MoveSquareController>("moveSquare");
        sgm.exchangeSquare = SquarePrefab<ExchangeWithNeighborSquareController>("exchangeSquare");
        sgm.fallSquare = SquarePrefab<FallSquareController>("fallSquare");
        sgm.dynamite = PanelPrefab<DynamiteController>("dynamite");
        sgm.goalText = Label("goal", ui);
        sgm.starBar = Img("starBar", ui);
        sgm.starBar.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 20);
        sgm.starSprite = Sprite.Blank("star");
        sgm.starSrs = new[] { Img("barStar1", ui), Img("barStar2", ui), Img("barStar3", ui) };
        sgm.starPos = new[] { Go("starPos1", ui), Go("starPos2", ui), Go("starPos3", ui) };
        sgm.stageNoText = Label("stageNo", ui);
        sgm.missionStageNoText = Label("missionStageNo", ui);
        sgm.missionMovesText = Label("missionMoves", ui);
        sgm.clearBall = Go("clearBall", ui, false);
        // The target count starts as the text 0.
        sgm.targetCountText = Label("targetCount", ui, "0");
        // Icons are instantiated from this prefab, so their names end in (Clone), and Player.Board
        // finds them as deleteCountIcon(Clone).
        sgm.deleteCountIcon = Engine.Prefab(() => Img("deleteCountIcon", null).gameObject);
        sgm.deleteCountContent = Go("deleteCounts", ui).transform;
        sgm.deleteCountSprite = Sprite.Blank("deleted");
        sgm.turnLimitTxt = Label("turnLimit", ui);
        sgm.turnLimitEffect = Go("turnLimitEffect", ui, false);

        var clear = Go("clearPanel", ui, false);
        var effect = clear.AddComponent<StageClearEffect>();
        // The clear panel plays ClearPlayAnim a second after it is shown, and it plays DispStar
        // half a second after its Clear trigger.
        effect.anim = Anim(clear, ("", "ClearPlayAnim", 1f), ("Clear", "DispStar", 0.5f));
        // The clear stars start hidden, and Player.Board counts the active ones as the clear stars
        // earned.
        effect.stars = new[] { Go("clearStar1", clear.transform, false), Go("clearStar2", clear.transform, false), Go("clearStar3", clear.transform, false) };
        effect.finishPanel = finish;
        sgm.clearPanel = clear;
        // The clear panel offers only map, while the game over panel offers a retry of stageMain
        // and map.
        Btn("map", clear.transform, Loader("map"), "Load");
        var over = Go("gameOverPanel", ui, false);
        Anim(over);
        sgm.gameOverPanel = over;
        Btn("retry", over.transform, Loader("stageMain"), "Load");
        Btn("map", over.transform, Loader("map"), "Load");

        var tut = Go("tutorialPanel", ui, false);
        var tc = tut.AddComponent<TutorialContents>();
        tc.tutorialContents = Label("tutorialContents", tut.transform);
        tc.tutorialContents2 = Label("tutorialContents2", tut.transform);
        tut.AddComponent<AudioSource>();
        tut.AddComponent<TutorialPanel>();
        // PlayTutorialSe has no delay, so it runs at the first timed-call pass after the tutorial
        // panel is shown.
        Anim(tut, ("", "PlayTutorialSe", 0f));
        sgm.tutorialPanel = tut;
    }
}
