/*
 * Sets up and loads the GameScreen scene without editor data. Start registers the sprites, sound
 * clips and prefabs that the game loads by path, along with the scene builder, on its first call
 * only, and then loads the scene. Build is the function registered for the scene. It creates each
 * object at a world position on the 1080 x 1920 screen, then creates the GameManager last and
 * hands it the objects it drives. Make, MakeText, MakeButton and MakeBest create and size objects,
 * and Tween fills in an XTween's settings.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the GameScreen scene: registers the assets, and builds the scene's
/// objects in code, in the editor's order, on a 1080 x 1920 screen with its origin bottom left.
/// </summary>
public static class GameScreen
{
    /// <summary>
    /// Names of the sound effects. Each is registered as a clip at Sounds/ plus the name, and the
    /// clip's own name carries that same path.
    /// </summary>
    static readonly string[] Sounds =
    {
        "Rising Combo Hit 01", "Rising Combo Hit 02", "Rising Combo Hit 03", "Rising Combo Hit Bonus",
        "Rising Combo Hit 05", "Rising Combo Hit 06", "Rising Combo Hit 07", "Rising Combo Hit 08",
        "Rising Combo Hit Bonus_v2", "gameFinal_SFX", "button_SFX", "boxMoving2_SFX",
    };

    /// <summary>
    /// The Box of the tile prefab. Besides being handed to BoxCreator, its being non-null marks
    /// that Start has already registered everything.
    /// </summary>
    static Box TilePrefab;
    /// <summary>
    /// One texture shared by SecondCamera, which renders into it, and BlockImageShare on the result
    /// panel, which shows it.
    /// </summary>
    static RenderTexture ShareTexture;
    /// <summary>
    /// Light first, then dark, the same order as StyleManager.StyleModes, since ChangeStyleMode
    /// picks an entry by the style's index.
    /// </summary>
    static Sprite[] Backgrounds;

    /// <summary>Registers the assets once and the scene's builder, then loads the scene.</summary>
    public static void Start()
    {
        // Later calls skip straight to loading the scene, so assets, prefabs and the builder are
        // never registered twice.
        if (TilePrefab == null)
        {
            Screen.width = 1080;
            Screen.height = 1920;
            // Doubling from 2 up to 4194304 registers 22 tile sprites, each named by its number,
            // such as Images/Types/8 with the sprite name 8.
            for (int value = 2; value <= 4194304; value *= 2)
            {
                Engine.Asset("Images/Types/" + value, new Sprite { name = value.ToString() });
            }
            Engine.Asset("Images/SoundOnButton", new Sprite { name = "SoundOnButton" });
            Engine.Asset("Images/SoundOffButton", new Sprite { name = "SoundOffButton" });
            foreach (string sound in Sounds)
            {
                Engine.Asset("Sounds/" + sound, new AudioClip { name = "Sounds/" + sound });
            }
            Backgrounds = new[] { new Sprite { name = "BackgroundLight" }, new Sprite { name = "BackgroundDark" } };
            ShareTexture = new RenderTexture(540, 540);

            // The tile prefab is 240 x 250, the same size as the board's cells and their grid cell
            // size, so a tile fills a cell.
            GameObject tile = Make("Box", null, 0, 0, 240, 250);
            tile.AddComponent<Image>();
            tile.AddComponent<CanvasGroup>();
            tile.AddComponent<LayoutElement>();
            TilePrefab = tile.AddComponent<Box>();
            tile.AddComponent<Draggable>();
            Engine.Asset("Prefabs/Box", tile);

            GameObject tempBox = Make("TempBox", null, 0, 0, 240, 250);
            // Its image ignores raycasts, so the pointer passes through it to whatever lies
            // beneath.
            tempBox.AddComponent<Image>().raycastTarget = false;
            Engine.Asset("Prefabs/TempBox", tempBox);

            GameObject coinEffect = Make("TextCoinPlusEffect", null, 0, 0, 80, 60);
            coinEffect.AddComponent<Text>().text = "+1";
            // The +1 rises from 960,1780, beside the coin counter, to 960,1860 in 0.3 s. This
            // tween and the fade start disabled, so each plays from its From when enabled and
            // turns itself off at its end.
            Tween(coinEffect.AddComponent<XTweenPosition>(), new Vector3(960, 1780), new Vector3(960, 1860), 0.3f, false).enabled = false;
            // XTweenAlpha reads only x, so this fades alpha from 1 to 0.
            Tween(coinEffect.AddComponent<XTweenAlpha>(), new Vector3(1, 0), new Vector3(0, 0), 0.3f, false).enabled = false;
            Engine.Asset("Prefabs/TextCoinPlusEffect", coinEffect);

            // Registers Build as the function that creates the objects of the scene named
            // GameScreen.
            SceneManager.Register("GameScreen", Build);
        }
        Engine.Load("GameScreen");
    }

    static void Build()
    {
        Make("EventSystem", null, 0, 0, 0, 0).AddComponent<EventSystem>();
        GameObject mainCamera = Make("Main Camera", null, 540, 960, 1080, 1920);
        mainCamera.AddComponent<Camera>();
        // Light then dark, in the same order as Backgrounds.
        mainCamera.AddComponent<ChangeStyleMode>().StyleColors = new[] { new Color(0.95f, 0.95f, 0.9f), new Color(0.1f, 0.1f, 0.15f) };
        // Renders into ShareTexture, giving the picture shown on the result panel. GameManager
        // receives this camera by a lookup of its name at the end of Build, so the name must stay
        // unique.
        Make("SecondCamera", null, 540, 960, 540, 540).AddComponent<Camera>().targetTexture = ShareTexture;
        GameObject audio = Make("AudioManager", null, 0, 0, 0, 0);
        audio.AddComponent<Renlaro.AudioManager>();
        audio.AddComponent<AudioSource>();
        Make("StyleManager", null, 0, 0, 0, 0).AddComponent<StyleManager>();
        Make("AdManager", null, 0, 0, 0, 0).AddComponent<AdManager>();
        Make("AnalyticsManager", null, 0, 0, 0, 0).AddComponent<AnalyticsManager>();
        GameObject background = Make("BG_GameScreen", null, 540, 960, 1080, 1920);
        background.AddComponent<Image>();
        background.AddComponent<ChangeStyleMode>().StyleSprites = Backgrounds;

        Transform gamePanel = Make("GamePanel", null, 540, 960, 1080, 1920).transform;
        GameObject board = Make("Board", gamePanel, 540, 1025, 960, 1000);
        Board currentBoard = board.AddComponent<Board>();
        board.AddComponent<GridLayoutGroup>().cellSize = new Vector2(240, 250);
        // Sixteen cells, four by four, row by row from the top left, centred in 240 x 250 slots of
        // the board's 960 x 1000 rect. For cell 5, n % 4 = 1 and n / 4 = 1, which gives 420,1150.
        for (int n = 0; n < 16; n++)
        {
            GameObject cell = Make("Cell" + n, board.transform, 180 + 240 * (n % 4), 1400 - 250 * (n / 4), 240, 250);
            cell.AddComponent<Image>();
            cell.AddComponent<DropZone>();
            // Each cell lays out the tile dropped into it at the full cell size.
            cell.AddComponent<GridLayoutGroup>().cellSize = new Vector2(240, 250);
        }
        GameObject newBoxHolder = Make("NewBoxHolder", gamePanel, 540, 300, 240, 250);
        // BoxCreator sits inside NewBoxHolder, where the next tile appears. Program.Show skips
        // everything under that holder and reads the tile through BoxCreator.
        GameObject creator = Make("BoxCreator", newBoxHolder.transform, 540, 300, 240, 250);
        BoxCreator boxCreator = creator.AddComponent<BoxCreator>();
        boxCreator.NewBox = TilePrefab;
        creator.AddComponent<GridLayoutGroup>().cellSize = new Vector2(240, 250);
        GameObject newBoxHolderSolids = Make("NewBoxHolderSolids", gamePanel, 540, 300, 240, 250);

        // The button actions below capture this variable, not its value, so they call the
        // GameManager assigned at the end of Build. A click reaches it only once Build has
        // finished.
        GameManager gm = null;
        GameObject textPoint = MakeText("TextLevelTotalPoint", null, 540, 1800, "0");
        GameObject textCoin = MakeText("TextLevelTotalCoin", null, 900, 1780, "000");
        GameObject textCoinLimit = MakeText("TextCoinLimit", null, 860, 180, "150");
        GameObject buttonBonus = MakeButton("ButtonBonus", null, 860, 300, () => gm.GiveBonus());
        // Ping-pongs between scale 1 and 1.1, so the bonus button keeps pulsing, 0.5 s each way.
        // This tween stays enabled.
        Tween(buttonBonus.AddComponent<XTweenScale>(), new Vector3(1, 1, 1), new Vector3(1.1f, 1.1f, 1), 0.5f, true);
        GameObject bonusCoinLimit = Make("TextBonusCoinLimit", buttonBonus.transform, 840, 300, 80, 60);
        bonusCoinLimit.AddComponent<Button>();
        GameObject trashCoinIcon = Make("ImageTrashCoinIcon", buttonBonus.transform, 900, 300, 40, 40);
        trashCoinIcon.AddComponent<Button>();
        // The best tile of the level sits at x 120 and that of the game at x 260, each with its
        // icon 80 units higher at y 1860.
        GameObject imageBestLevel = MakeBest("ImageBestLevel", 120);
        GameObject imageIconBestLevel = Make("ImageIconBestLevel", null, 120, 1860, 40, 40);
        GameObject imageBestGame = MakeBest("ImageBestGame", 260);
        GameObject imageIconBestGame = Make("ImageIconBestGame", null, 260, 1860, 40, 40);
        GameObject buttonSound = MakeButton("ButtonSound", null, 120, 100, () => gm.ChangeSound());
        MakeButton("ButtonPause", null, 960, 100, () => gm.Pause());
        // The TextMode label is a child of ButtonMode, so the label and the button share the spot
        // 400,100.
        MakeText("TextMode", MakeButton("ButtonMode", null, 400, 100, () => gm.ChangeControlMode()).transform, 400, 100, "Change Control Mode\nMODE A");
        MakeButton("ButtonStyle", null, 680, 100, () => gm.ChangeStyle());

        GameObject panelPause = Make("PanelPause", null, 540, 960, 1080, 1920);
        MakeButton("ButtonResume", panelPause.transform, 540, 1000, () => gm.Resume());
        MakeButton("ButtonHome", panelPause.transform, 540, 800, () => gm.ReturnToHome());
        panelPause.SetActive(false);

        GameObject panelResult = Make("PanelResult", null, 540, 960, 1080, 1920);
        Transform result = panelResult.transform;
        GameObject textPoint2 = MakeText("TextLevelTotalPoint2", result, 540, 1400, "0");
        GameObject textPointRecord = MakeText("TextPointRecord", result, 540, 1300, "0");
        GameObject textPointLabelRecord = MakeText("TextPointLabelRecord", result, 540, 1250, "New record!");
        GameObject textFinalLabel = MakeText("TextFinalLabel", result, 540, 1500, "Game over");
        GameObject iconPointRecord = Make("IconPointRecord", result, 380, 1300, 40, 40);
        GameObject resultDialog = Make("ResultDialog", result, 540, 1100, 900, 900);
        GameObject blockImageShare = Make("BlockImageShare", result, 540, 900, 540, 540);
        blockImageShare.AddComponent<RawImage>().texture = ShareTexture;
        MakeButton("ButtonShare", result, 540, 500, () => gm.ShareMyScore());
        MakeButton("ButtonRetry", result, 340, 350, () => gm.GameRetry());
        MakeButton("ButtonHomeResult", result, 740, 350, () => gm.ReturnToHome());
        GameObject highScoreListRoot = Make("PanelHighScoreListRoot", result, 540, 960, 900, 600);
        GameObject highScoreList = Make("PanelHighScoreList", highScoreListRoot.transform, 540, 960, 900, 600);
        // The result panel is hidden only after all its children exist. Its high-score list root
        // is a child, not a top-level panel.
        panelResult.SetActive(false);

        gm = Make("GameManager", null, 0, 0, 0, 0).AddComponent<GameManager>();
        gm.CurrentBoard = currentBoard;
        gm.CurrentBoxCreator = boxCreator;
        gm.NewBoxHolder = newBoxHolder;
        gm.NewBoxHolderSolids = newBoxHolderSolids;
        gm.TextLevelTotalPoint = textPoint;
        gm.TextLevelTotalCoin = textCoin;
        gm.TextCoinLimit = textCoinLimit;
        gm.ButtonBonus = buttonBonus;
        gm.TextBonusCoinLimit = bonusCoinLimit;
        gm.ImageTrashCoinIcon = trashCoinIcon;
        gm.ImageBestLevel = imageBestLevel;
        gm.ImageIconBestLevel = imageIconBestLevel;
        gm.ImageBestGame = imageBestGame;
        gm.ImageIconBestGame = imageIconBestGame;
        gm.ButtonSound = buttonSound;
        gm.PanelPause = panelPause;
        gm.PanelResult = panelResult;
        gm.TextLevelTotalPoint2 = textPoint2;
        gm.TextPointRecord = textPointRecord;
        gm.TextPointLabelRecord = textPointLabelRecord;
        gm.TextFinalLabel = textFinalLabel;
        gm.IconPointRecord = iconPointRecord;
        gm.ResultDialog = resultDialog;
        gm.BlockImageShare = blockImageShare;
        gm.PanelHighScoreListRoot = highScoreListRoot;
        gm.PanelHighScoreList = highScoreList;
        // Found by name because the result of Make for SecondCamera was not kept. GameObject.Find
        // returns only active objects, and this camera is active.
        gm.SecondCamera = GameObject.Find("SecondCamera").GetComponent<Camera>();
        gm._CurrentGameControlMode = GameManager.GameControlModes.NoOffset;
    }

    /// <summary>
    /// The position set is the world position, so x and y are screen coordinates even for a child.
    /// A null parent leaves the object at the top level.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, float width, float height)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = new Vector3(x, y);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return go;
    }

    static GameObject MakeText(string name, Transform parent, float x, float y, string text)
    {
        GameObject go = Make(name, parent, x, y, 300, 60);
        go.AddComponent<Text>().text = text;
        return go;
    }

    static GameObject MakeButton(string name, Transform parent, float x, float y, Action onClick)
    {
        // Every button gets a 200 x 120 rect, an Image, and a Button whose click runs onClick.
        GameObject go = Make(name, parent, x, y, 200, 120);
        go.AddComponent<Image>();
        go.AddComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    static GameObject MakeBest(string name, float x)
    {
        // Best-tile displays sit at y 1780 with a 120 x 125 rect and a Box. Each scales from 1.5
        // down to 1 and makes a full turn about z, both over 0.5 s, and both stay disabled until
        // enabled.
        GameObject go = Make(name, null, x, 1780, 120, 125);
        go.AddComponent<Image>();
        go.AddComponent<Box>();
        Tween(go.AddComponent<XTweenScale>(), new Vector3(1.5f, 1.5f, 1), new Vector3(1, 1, 1), 0.5f, false).enabled = false;
        Tween(go.AddComponent<XTweenRotation>(), new Vector3(0, 0, 0), new Vector3(0, 0, 360), 0.5f, false).enabled = false;
        return go;
    }

    /// <summary>
    /// Returns the tween it was given, so a caller can disable it in the same statement.
    /// </summary>
    static XTween Tween(XTween tween, Vector3 from, Vector3 to, float duration, bool pingPong)
    {
        tween.From = from;
        tween.To = to;
        tween.Duration = duration;
        tween.PingPong = pingPong;
        return tween;
    }
}
