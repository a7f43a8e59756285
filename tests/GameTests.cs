/*
 * Tests of saved settings and of a GameScreen round. Each class inherits Round, which clears
 * PlayerPrefs and captures console output before every test. Round tests start play with Begin,
 * act through drags, clicks and timed runs, then check the board, the UI text and the printed log
 * of sound, ads, analytics, leaderboard and share calls.
 */
using System.Linq;
using Renlaro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Box.BoxTypes;

public class SettingsTests : Round
{
    [Fact]
    public void MissingKeysReadAsDefaultsAndAreWrittenAndSetValuesReadBack()
    {
        Assert.True(Data.IsOpenAds);
        Assert.False(Data.MuteAllSound);
        Assert.True(Data.GameSFX);
        Assert.True(Data.GameMusic);
        // The -1 fallback tells a missing key from a stored one, so these checks prove the getters
        // above wrote their defaults: 1 for ads and 0 for mute.
        Assert.Equal(1, PlayerPrefs.GetInt("MoIsOpenAds", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("MoMuteAllSound", -1));
        Data.IsOpenAds = false;
        Data.MuteAllSound = true;
        Data.GameSFX = false;
        Data.GameMusic = false;
        Assert.False(Data.IsOpenAds || Data.GameSFX || Data.GameMusic);
        Assert.True(Data.MuteAllSound);
        // BestValue only rises: 5 then 3 leaves 5, and 7 replaces it.
        Data.BestValue = 5;
        Data.BestValue = 3;
        Assert.Equal(5, Data.BestValue);
        Data.BestValue = 7;
        Assert.Equal(7, Data.BestValue);
    }
}

public class RoundTests : Round
{
    [Fact]
    public void ARoundStartsWithOneLockedTileInTheMiddleAndItsValueInTheSlot()
    {
        PlayerPrefs.SetInt(GameManager.STORED_COIN, 7);
        Begin();
        // Unity's bool conversion on a Box counts only occupied cells, so exactly one of the 16
        // cells holds a tile.
        Assert.Single(Enumerable.Range(0, 16), cell => At(cell));
        Box first = At(FirstCell());
        Assert.False(first.GetComponent<Draggable>().canDrag);
        Assert.Contains(first.CurrentType, new[] { Status1, Status2 });
        Assert.Equal(first.CurrentType, Next.CurrentType);
        Assert.Equal("0", Game.TextLevelTotalPoint.GetComponent<Text>().text);
        // A stored coin count of 7 is shown padded to three digits.
        Assert.Equal("007", Game.TextLevelTotalCoin.GetComponent<Text>().text);
        Assert.Contains("ads: ShowBanner", Printed());
    }

    [Fact]
    public void PauseHoldsAMergeChainStillUntilResume()
    {
        Begin();
        DropIntoChain();
        Click("ButtonPause");
        Assert.True(Game.PanelPause.activeSelf);
        // The first merge has already put a 4 in cell 3, but two paused seconds neither merge it
        // with the 4 in cell 7 nor remove that tile.
        Program.Run(2);
        Assert.Equal(Status2, At(3).CurrentType);
        Assert.True(At(7));
        Click("ButtonResume");
        Assert.False(Game.PanelPause.activeSelf);
        Assert.Equal(Status3, At(3).CurrentType);
        Assert.False(At(7));
    }

    [Fact]
    public void RetryKeepsCoinsAndTheBestBoxAndHomeLoadsTheMenu()
    {
        Begin();
        MergeOnceAndFillTheBoard();
        Click("ButtonRetry");
        Assert.Single(Enumerable.Range(0, 16), cell => At(cell));
        Assert.Equal(0, Game.LevelTotalPoint);
        // The one merge earned 1 coin and made a 4, and both survive the retry while points reset
        // to 0.
        Assert.Equal("001", Game.TextLevelTotalCoin.GetComponent<Text>().text);
        Assert.Equal("4", Game.ImageBestGame.GetComponent<Image>().sprite.name);
        Click("ButtonPause");
        Click("ButtonHome");
        Assert.Equal("MenuScreen", Engine.SceneName);
        Assert.False(GameObject.Find("Board"));
    }

    [Fact]
    public void GameOverComesWhenTheBoardStaysFullForHalfASecond()
    {
        Begin();
        Put(2, Status1);
        Drop(Status1, 3);
        Box.BoxTypes last = FillAllBut15();
        // This clears the log so that only output from the final drop is checked.
        Printed();
        Next.CurrentType = last;
        // Pattern gives cell 15 Status7, and its neighbours 11 and 14 are Status8, so this drop
        // fills the board with no merge.
        Program.Drag(Slot, Centre(15));
        Program.Run(0.4f);
        Assert.False(Game.PanelResult.activeSelf);
        Assert.DoesNotContain("gameFinal", Printed());
        // 0.4 + 0.2 = 0.6 seconds passes the half-second wait.
        Program.Run(0.2f);
        Assert.True(Game.PanelResult.activeSelf);
        string printed = Printed();
        Assert.Contains("sound: Sounds/gameFinal_SFX", printed);
        Assert.Contains("ads: Interstitial", printed);
        Assert.Matches("leaderboard: .+ = 1\n", printed);
        foreach (string hit in new[] { "PassedTime = " + (int)Game.PassedTime, "TotalPoint = 1", "TotalCoin = 1", "TotalMatchCount = 1", "LevelBestBoxType = 2", "PlayingCounter = 1" })
        {
            Assert.Contains("analytics: InGame/Result/" + hit, printed);
        }
    }

    [Fact]
    public void AMergeThatFreesACellKeepsAFullBoardPlaying()
    {
        Begin();
        FillAllBut15();
        // Cell 11 holds Status8, so a Status8 dropped into 15 merges and frees a cell.
        Drop(At(11).CurrentType, 15);
        Program.Run(1);
        Assert.False(Game.PanelResult.activeSelf);
        Assert.False(At(11));
    }

    [Fact]
    public void ShareHandsOnTheScoreTextAndAnImageOfTheShareBlock()
    {
        Begin();
        MergeOnceAndFillTheBoard();
        Printed();
        Click("ButtonShare");
        string printed = Printed();
        Assert.Contains("share: My score: 1 | Can you beat it? | ", printed);
        Assert.Contains("[image 540x540]", printed);
        // Once the share image has been captured, no render texture is left active.
        Assert.Null(RenderTexture.active);
    }
}
