/*
 * Runs one game session as the scene's single instance, which the static instance field exposes.
 * Awake sets up the stored counters, the control-mode flags, the board and the first boxes. Update
 * then checks each frame whether the board is full and, after a short grace period with no room,
 * ends the game. Scoring methods keep the level's points, best box and coins and write records to
 * PlayerPrefs. The remaining public methods serve UI buttons, and Draggable and DropZone read the
 * static hasOffset, isConst and TempBox during drags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Renlaro;
using UM.Sharing;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{
	#region VARIABLES
    /// <summary>
    /// These are PlayerPrefs keys. Every Awake resets BEST_LEVEL_BOX and BEST_LEVEL_COIN, while the
    /// other keys persist between sessions.
    /// </summary>
    public static string BEST_LEVEL_BOX = "BestLevelBox";
    public static string BEST_LEVEL_COIN = "BestLevelCoin";
    public static string BEST_GAME_BOX = "BestGameBox";

    public static string HIGH_SCORE = "GameHighPoint";
    public static string HIGH_COIN = "GameHighCoin";
	public static string STORED_COIN = "GameStoredCoin";
    public static int IAP_WILL_ADD_COIN = 1000;

    public static GameManager instance;
    /// <summary>
    /// In NoOffset the box follows the pointer and DropZone picks the targets. In the two offset
    /// modes the box is displaced from the pointer, by a fixed height or by a scaled position, and
    /// Draggable raycasts for the targets itself.
    /// </summary>
    public enum GameControlModes
    {
        NoOffset,
        WithOffsetAndConst,
        WithOffsetAndNoConst
    }

    /// <summary>
    /// A value set in the Inspector goes straight into this field and bypasses the property setter,
    /// so Awake syncs the static flags from it.
    /// </summary>
    public GameControlModes _CurrentGameControlMode;
    /// <summary>
    /// These flags are static, so they outlive scene reloads until Awake or the
    /// CurrentGameControlMode setter overwrites them.
    /// </summary>
    public static bool hasOffset = true;
    public static bool isConst = true;
    public static GameObject TempBox;
    /// <summary>
    /// isPlaying is recomputed every frame. isAbsolutePlaying turns false once the game has
    /// finished, after which Update does nothing.
    /// </summary>
    public bool isPlaying = true;
    public bool isAbsolutePlaying = true;

    public int RowCount = 4;
    public int ColumnCoun = 4;

    public Board CurrentBoard;
    public BoxCreator CurrentBoxCreator;
    public Box CurrentBox;
    public Box LastBox;

    public int TotalMatchCount;
    public int LevelTotalBoxCount;
    public int LevelBestBoxType;
    public int LevelTotalPoint;
    public int tempTotalMatchCount;
    public bool isPaused;
    public int NoMatchActionCounter;

    public List<int> Types = new List<int>();

    [Header("UI Elements")]
    public GameObject NewBoxHolder;
    public GameObject NewBoxHolderSolids;
    
    public GameObject TextLevelTotalPoint;
    public GameObject TextLevelTotalPoint2;
    public GameObject BlockImageShare;
    public GameObject TextLevelTotalCoin;

    /// <summary>
    /// This is the coin price of the next bonus, and it grows by 100 after each use.
    /// </summary>
    private int BonusCoinLimit = 150;
    public GameObject ButtonBonus;
    public GameObject TextBonusCoinLimit;
    public GameObject ImageTrashCoinIcon;
    public GameObject TextCoinLimit;
    public GameObject ImageBestLevel;
    public GameObject ImageIconBestLevel;
    public GameObject ImageBestGame;
    public GameObject ImageIconBestGame;

    public GameObject ButtonSound;

    [Header("Panels")]
    public GameObject PanelResult;
    public GameObject PanelPause;
    public GameObject TextPointRecord;
    public GameObject TextPointLabelRecord;
    public GameObject TextFinalLabel;
    public GameObject IconPointRecord;
    public GameObject ResultDialog;
    public GameObject PanelHighScoreListRoot;
    public GameObject PanelHighScoreList;

    /// <summary>
    /// The board must stay without room for this many seconds before GameFinished runs;
    /// TempWaitTime counts them down.
    /// </summary>
    private const float WaitTime = 0.5f;
    float TempWaitTime = WaitTime;
    public float PassedTime = 0;

    List<int> LevelScores;

    public Camera SecondCamera;
    #endregion

    #region PROPERTIES
    public GameControlModes CurrentGameControlMode
    {
        get { return _CurrentGameControlMode; }
        set
        {
            _CurrentGameControlMode = value;
            switch (CurrentGameControlMode)
            {
                case GameControlModes.NoOffset:
                {
                    GameManager.hasOffset = false;
                        GameManager.isConst = false;
                    break;
                }
                case GameControlModes.WithOffsetAndConst:
                {
                    GameManager.hasOffset = true;
                        GameManager.isConst = true;
                    break;
                }
                case GameControlModes.WithOffsetAndNoConst:
                {
                    GameManager.hasOffset = true;
                        GameManager.isConst = false;

                    break;
                }
            }
        }
    }

    public bool canCreateNewBox
    {
        get
        {
            return this.isPlaying;
        }
    }
    /// <summary>
    /// Coins live in PlayerPrefs under STORED_COIN, so every read and write goes to storage and the
    /// total carries over between sessions.
    /// </summary>
    public int LevelTotalCoin
    {
        get
        {
			return PlayerPrefs.GetInt (STORED_COIN, 0);
        }
        set
        {
            // The plus effect spawns when the new value is not below the stored one, so gains show
            // it but GiveBonus's spending does not. The check has to read the old total before the
            // SetInt below.
            if (TextLevelTotalCoin && LevelTotalCoin <= value)
            {
				var go = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/TextCoinPlusEffect"), TextLevelTotalCoin.transform.parent, false);
                go.GetComponent<XTweenPosition>().enabled = true;
                go.GetComponent<XTweenAlpha>().enabled = true;
                Destroy(go, 0.3f);
            }
			PlayerPrefs.SetInt (STORED_COIN, value);
        }
    }
    public int PlayingCounter
    {
        get
        {
            return PlayerPrefs.GetInt("PlayingCounter", 0);
        }
    }
    #endregion

    #region FUNCTIONS

    void Awake()
    {
        instance = this;

        if (AdManager.instance)
        {
            AdManager.instance.LoadAdNetworks();
        }
        PlayerPrefs.SetInt("PlayingCounter", PlayingCounter + 1);

        DG.Tweening.DOTween.Init().SetCapacity(200, 10);

        // The per-level bests start over on every load, so GivePoint's level check fires for the
        // first box type above 1.
        PlayerPrefs.SetInt(BEST_LEVEL_BOX, 1);
        PlayerPrefs.SetInt(BEST_LEVEL_COIN, 0);

        InitUI();
        // This switch mirrors the property setter, because the Inspector value never went through
        // it and the static flags may still hold the previous scene's mode.
        switch (CurrentGameControlMode)
        {
            case GameControlModes.NoOffset:
            {
                GameManager.hasOffset = false;
                GameManager.isConst = false;
                break;
            }
            case GameControlModes.WithOffsetAndConst:
            {
                GameManager.hasOffset = true;
                GameManager.isConst = true;
                break;
            }
            case GameControlModes.WithOffsetAndNoConst:
            {
                GameManager.hasOffset = true;
                GameManager.isConst = false;
                break;
            }
        }

        LevelScores = new List<int>();
        isAbsolutePlaying = true;
        TempWaitTime = WaitTime;
        if (CurrentBoard != null)
        {
            CurrentBoard.Init();
        }
        if (CurrentBoxCreator != null)
        {
            CurrentBoxCreator.CreateBox(Box.BoxTypes.Empty);
        }
        PlayFirstAction();
        // Time.timeScale is global, and a reload started while paused would otherwise keep Pause's
        // near-zero value.
        Time.timeScale = 1;
        
        SetUIText();
    }

    void Start()
    {
        if (AdManager.instance)
        {
            AdManager.instance.Initialize("ShowBanner");
        }
    }

    /// <summary>
    /// While the board has room, PassedTime grows and the grace timer is refilled. Once the board
    /// is full, TempWaitTime counts down from 0.5 s; if the board is still full when it runs out,
    /// isAbsolutePlaying is cleared and GameFinished runs. For example, a board that fills and
    /// frees a cell 0.3 s later keeps playing. During Pause, deltaTime is almost zero, so both
    /// timers barely move.
    /// </summary>
    void Update()
    {
        if (isAbsolutePlaying)
        {
            CheckGameStatus();
            SetUI();
            if (isPlaying)
            {
                PassedTime += Time.deltaTime;
                TempWaitTime = WaitTime;
                isAbsolutePlaying = true;
            }
            else
            {
                if (TempWaitTime > 0)
                {
                    TempWaitTime -= Time.deltaTime;
                    isAbsolutePlaying = true;
                }
                else
                {
                    isAbsolutePlaying = false;
                    GameFinished();
                }
            }
        }
    }

    public float GetBoxSizeX()
    {
        return 240f;
    }
    public float GetBoxSizeY()
    {
        return 250f;
    }
    public void SetGridLayoutGroup(bool val)
    {
        CurrentBoard.SetEnable(val);
    }
    /// <summary>
    /// Places LastBox, if set, into one of four fixed board children chosen at random; the integer
    /// Random.Range excludes its upper bound, so the index is 0 to 3. The box is locked against
    /// dragging, and the creator makes a box of the same type.
    /// </summary>
    public void PlayFirstAction()
    {
            if (LastBox)
            {
                int[] locs = new int[] { 5, 6, 9, 10 };
                LastBox.transform.SetParent(CurrentBoard.transform.GetChild(locs[Random.Range(0, locs.Length)]).transform, false);
                LastBox.GetComponent<Draggable>().canDrag = false;
                CurrentBoxCreator.CreateBox(LastBox.CurrentType);
            }
    }

    /// <summary>
    /// Adds val to the level points, then updates the records. The highest box type for the level
    /// and for the game are stored as the enum's int, and each icon animates when its record is
    /// beaten. The record label shows only for a new high score: with a stored 500 and a total of
    /// 520, the label appears and 520 is saved.
    /// </summary>
    public void GivePoint(int val, Box.BoxTypes boxType)
    {
        LevelTotalPoint += val;
        if (PlayerPrefs.GetInt(BEST_LEVEL_BOX, 1) < (int)boxType)
        {
            
            ImageBestLevel.transform.SetAsLastSibling();
            PlayerPrefs.SetInt(BEST_LEVEL_BOX, (int)boxType);
            LevelBestBoxType = (int)boxType;
            ImageBestLevel.GetComponent<Box>().CurrentType = boxType;
            ImageBestLevel.GetComponent<XTweenScale>().enabled = true;
            ImageBestLevel.GetComponent<XTweenRotation>().enabled = true;

        }
        if (PlayerPrefs.GetInt(BEST_GAME_BOX, 1) < (int)boxType)
        {
            
            ImageBestGame.transform.SetAsLastSibling();
            PlayerPrefs.SetInt(BEST_GAME_BOX, (int)boxType);
            ImageBestGame.GetComponent<Box>().CurrentType = (Box.BoxTypes)PlayerPrefs.GetInt(BEST_GAME_BOX,1);
            ImageBestGame.GetComponent<XTweenScale>().enabled = true;
            ImageBestGame.GetComponent<XTweenRotation>().enabled = true;
            Renlaro.AudioManager.instance.PlaySFX ("Sounds/Rising Combo Hit Bonus_v2", 0.4f);

        }
        PlayerPrefs.SetInt(BEST_LEVEL_COIN, LevelTotalCoin);

        // High score and high coin are stored with SetFloat, so the int totals are compared
        // against stored floats.
        if (PlayerPrefs.GetFloat(HIGH_SCORE, 0) < LevelTotalPoint)
        {
            TextPointRecord.SetActive(true);
            TextPointLabelRecord.SetActive(true);
            TextPointRecord.GetComponent<Text>().text = LevelTotalPoint.ToString();
            PlayerPrefs.SetFloat(HIGH_SCORE, LevelTotalPoint);
        }
        else
        {
            TextPointRecord.SetActive(true);
            TextPointLabelRecord.SetActive(false);
            TextPointRecord.GetComponent<Text>().text = LevelTotalPoint.ToString();
        }

        if (PlayerPrefs.GetFloat(HIGH_COIN, 0) < LevelTotalCoin)
        {
            PlayerPrefs.SetFloat(HIGH_COIN, LevelTotalCoin);
        }
    }

    /// <summary>
    /// Scales the level points by the room left on the board: ceil(LevelTotalPoint * (RowCount *
    /// ColumnCoun + 1 - sum of BoxValues) / LevelTotalBoxCount). For example, 100 points on a 4x4
    /// board whose values sum to 10, with LevelTotalBoxCount 5, give ceil(100 * 7 / 5) = 140. The
    /// float cast keeps the fraction until rounding.
    /// </summary>
    public float CalculateCurrentScore()
    {
        int allValue = 0;
        foreach (int boxValue in CurrentBoard.BoxValues)
        {
            allValue += boxValue;
        }
        int score = Mathf.CeilToInt((float)LevelTotalPoint * (RowCount * ColumnCoun + 1 - allValue) / LevelTotalBoxCount);
        LevelScores.Add(score);
        return score;
    }
    /// <summary>
    /// When the creator has boxes, the candidates are types the board reports a target box for,
    /// other than LastBox's type, and one is picked at random. With no candidate, or an empty
    /// creator, the new box is Status2 if LastBox is Status1 and Status1 otherwise. The price is
    /// then deducted and raised, so successive bonuses cost 150, 250, 350 and so on.
    /// </summary>
    public void GiveBonus()
    {
        Renlaro.AudioManager.instance.PlaySFX ("Sounds/Rising Combo Hit 08", 0.4f);
		Types.Clear ();

		if(CurrentBoxCreator.CreatedBoxes.Count > 0)
        {
            foreach (Box.BoxTypes type in Enum.GetValues(typeof(Box.BoxTypes)))
            {
                if (CurrentBoard.GetTargetBox(type) && type != LastBox.CurrentType)
                {
                    Types.Add((int)type);
                }
            }
            if (Types.Count > 0)
            {
                 CurrentBoxCreator.CreateBox((Box.BoxTypes)Types[Random.Range(0, Types.Count)], true);
            }
            else
            {
                if (LastBox.CurrentType == Box.BoxTypes.Status1)
                    CurrentBoxCreator.CreateBox(Box.BoxTypes.Status2, true);
                else
                    CurrentBoxCreator.CreateBox(Box.BoxTypes.Status1, true);

            }


		}
        else
        {
            if (LastBox.CurrentType == Box.BoxTypes.Status1)
                CurrentBoxCreator.CreateBox(Box.BoxTypes.Status2, true);
            else
                CurrentBoxCreator.CreateBox(Box.BoxTypes.Status1, true);
        }
        LevelTotalCoin -= BonusCoinLimit;
        BonusCoinLimit += 100;
    }

    public void CheckGameStatus()
    {
        isPlaying = !CurrentBoard.isFull && isAbsolutePlaying;
    }
    public void GameFinished()
    {
        Renlaro.AudioManager.instance.PlaySFX("Sounds/gameFinal_SFX");
        // A failing leaderboard report is only logged, so the result panel still appears.
        try
        {
            GameServiceAdapter.ReportLeaderboard("duple.v3.highScore", LevelTotalPoint);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        if (AdManager.instance)
        {
            AdManager.instance.Initialize("Interstitial");
        }
        PanelResult.SetActive(true);
        if (AnalyticsManager.instance)
        {
            AnalyticsManager.instance.SendHit("InGame", "Result", "PassedTime", (int)PassedTime, false);
            AnalyticsManager.instance.SendHit("InGame", "Result", "TotalPoint", LevelTotalPoint, false);
            AnalyticsManager.instance.SendHit("InGame", "Result", "TotalCoin", LevelTotalCoin, false);
            AnalyticsManager.instance.SendHit("InGame", "Result", "TotalMatchCount", TotalMatchCount, false);
            AnalyticsManager.instance.SendHit("InGame", "Result", "LevelBestBoxType", LevelBestBoxType, false);
            AnalyticsManager.instance.SendHit("InGame", "Result", "PlayingCounter", PlayingCounter, false);
        }
    }
    public void GameRetry()
    {
        SceneManager.LoadScene("GameScreen");
        
    }
    public void Pause()
    {
        Renlaro.AudioManager.instance.PlaySFX ("Sounds/button_SFX");
        PanelPause.SetActive(true);
        PanelResult.SetActive(false);
        isPaused = true;
        // A timeScale just above zero makes deltaTime-driven timers such as PassedTime and the
        // end-of-game countdown nearly stop.
        Time.timeScale = 0.0000001f;
    }
    public void Resume()
    {
        Renlaro.AudioManager.instance.PlaySFX ("Sounds/button_SFX");
        PanelPause.SetActive(false);
        PanelResult.SetActive(false);
        isPaused = false;
        Time.timeScale = 1f;
    }

    public void ReturnToHome()
    {
        Renlaro.AudioManager.instance.PlaySFX ("Sounds/button_SFX");
        SceneManager.LoadScene("MenuScreen");
    }
    public void ChangeSound()
    {
        Renlaro.AudioManager.instance.PlaySFX ("Sounds/button_SFX");
	// A missing key counts as 1 (sound on), so the first press stores 0 and shows the off icon.
	PlayerPrefs.SetInt ("GameSounds", PlayerPrefs.GetInt ("GameSounds", 1) == 1 ? 0 : 1);
	ButtonSound.GetComponent<Image>().sprite = PlayerPrefs.GetInt("GameSounds", 1) == 1 ? Resources.Load<Sprite>("Images/SoundOnButton") : Resources.Load<Sprite>("Images/SoundOffButton");
    }

    /// <summary>
    /// The best-game icon shows the stored record, while the best-level icon starts at Status1
    /// because Awake resets the level record.
    /// </summary>
    public void InitUI()
    {
        ImageBestGame.GetComponent<Box>().CurrentType = (Box.BoxTypes)PlayerPrefs.GetInt(BEST_GAME_BOX, 1);
        ImageBestLevel.GetComponent<Box>().CurrentType = Box.BoxTypes.Status1;
        
    }
    /// <summary>
    /// Runs every frame while the game is active. The bonus controls are clickable, and the button
    /// animates, only when coins cover BonusCoinLimit. When they are disabled, the scale is reset
    /// to 1 so the tween cannot leave the button resized. The new-box area and bonus button hide
    /// once the board is full.
    /// </summary>
    public void SetUI()
    {
        SetUIText();
        
        bool canBonus = LevelTotalCoin >= BonusCoinLimit;

        ButtonBonus.GetComponent<Button>().interactable = canBonus;
        TextBonusCoinLimit.GetComponent<Button>().interactable = canBonus;
        ImageTrashCoinIcon.GetComponent<Button>().interactable = canBonus;

        ButtonBonus.GetComponent<XTweenScale>().enabled = canBonus;

        if (!canBonus)
        {
            ButtonBonus.transform.localScale = new Vector3(1, 1, 1);
        }
        NewBoxHolder.SetActive(isPlaying);
        ButtonBonus.SetActive(isPlaying);
        NewBoxHolderSolids.SetActive(isPlaying);
	ButtonSound.GetComponent<Image>().sprite = PlayerPrefs.GetInt("GameSounds", 1) == 1 ? Resources.Load<Sprite>("Images/SoundOnButton") : Resources.Load<Sprite>("Images/SoundOffButton");
    }
    public void SetUIText()
    {
        TextLevelTotalPoint.GetComponent<Text>().text = LevelTotalPoint.ToString();
        TextLevelTotalPoint2.GetComponent<Text>().text = LevelTotalPoint.ToString();
        // The "000" format pads to at least three digits: 7 shows as 007, and 1234 stays 1234.
        TextLevelTotalCoin.GetComponent<Text>().text = LevelTotalCoin.ToString("000");
        TextCoinLimit.GetComponent<Text>().text = BonusCoinLimit.ToString();
    }
    /// <summary>
    /// Cycles NoOffset, WithOffsetAndConst, WithOffsetAndNoConst and back, labelling the button
    /// with the new mode's letter. Assigning through the property also updates the static flags.
    /// </summary>
    public void ChangeControlMode()
    {
        switch (CurrentGameControlMode)
        {
            case GameControlModes.NoOffset:
            {
                GameObject.Find("TextMode").GetComponent<Text>().text = "Change Control Mode\nMODE B";
                    CurrentGameControlMode = GameControlModes.WithOffsetAndConst;
                break;
            }
            case GameControlModes.WithOffsetAndConst:
            {
                GameObject.Find("TextMode").GetComponent<Text>().text = "Change Control Mode\nMODE C";
                    CurrentGameControlMode = GameControlModes.WithOffsetAndNoConst;
                break;
            }
            case GameControlModes.WithOffsetAndNoConst:
            {
                GameObject.Find("TextMode").GetComponent<Text>().text = "Change Control Mode\nMODE A";
                    CurrentGameControlMode = GameControlModes.NoOffset;
                break;
            }
        }
    }

    public void ChangeStyle()
    {
        Renlaro.AudioManager.instance.PlaySFX ("Sounds/button_SFX");
        if (StyleManager.instance.CurrentMode == StyleManager.StyleModes.Light)
        {
            StyleManager.instance.CurrentMode = StyleManager.StyleModes.Dark;
        }
        else if (StyleManager.instance.CurrentMode == StyleManager.StyleModes.Dark)
        {
            StyleManager.instance.CurrentMode = StyleManager.StyleModes.Light;
        }

        // After the mode flips, every ChangeStyleMode in the scene refreshes to the new style.
        ChangeStyleMode[] allElements = FindObjectsOfType<ChangeStyleMode>();
        foreach (ChangeStyleMode element in allElements)
        {
            element.RefreshUI();
        }
    }

    public void ShareMyScore()
    {
        StartCoroutine(PostScreenshot());
    }
    /// <summary>
    /// Waiting for the end of the frame lets rendering finish before SecondCamera's render target
    /// is read into a texture the size of the share image's texture. The previously active render
    /// texture is then restored, and the message joins the localized texts, the score, a hashtag
    /// and the game link.
    /// </summary>
    private IEnumerator PostScreenshot()
    {
		yield return new WaitForEndOfFrame ();

        var shareTexture = BlockImageShare.GetComponent<RawImage>().texture;
        Texture2D screenShot = new Texture2D(shareTexture.width, shareTexture.height, TextureFormat.RGB24, false);
        RenderTexture previousActive = RenderTexture.active;
        RenderTexture.active = SecondCamera.targetTexture;
		screenShot.ReadPixels (new Rect (0, 0, shareTexture.width, shareTexture.height), 0, 0);
		screenShot.Apply ();
        RenderTexture.active = previousActive;
        yield return new WaitUntil(() => screenShot != null);


        string myScore = XLocalization.Get("Game_MyScore");
        string beatMyScore = XLocalization.Get("Game_BeatMyScore");
        string gameLink = "https://game.example/share";

        UM_ShareUtility.WhatsappShare(string.Format("{0}: {1}\n{2}\n#duplegame\n{3}", myScore, LevelTotalPoint, beatMyScore, gameLink), screenShot);
        // The share takes the image at once; the texture is freed at the end of the frame.
        Destroy(screenShot);
    }
    #endregion
}
