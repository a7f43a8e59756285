/*
 * Drives the sound, style and bonus buttons through Click during rounds started with Begin. Sound
 * is checked through the lines Printed returns, style through the background sprite and the camera
 * colour, and the bonus through its scale, the coin count and the next tile.
 */
using Renlaro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Box.BoxTypes;

public class ButtonTests : Round
{
    [Fact]
    public void TheSoundButtonSilencesTheGameAndBringsItBack()
    {
        Begin();
        Click("ButtonSound");
        Printed();
        Drop(Status20, 0);
        Assert.DoesNotContain("sound:", Printed());
        Assert.Equal("SoundOffButton", Game.ButtonSound.GetComponent<Image>().sprite.name);
        Click("ButtonSound");
        Drop(Status21, 3);
        // The speaker prints each clip's name and volume, so this line shows the clip
        // Sounds/boxMoving2_SFX played at 0.1.
        Assert.Contains("sound: Sounds/boxMoving2_SFX at 0.1", Printed());
        Assert.Equal("SoundOnButton", Game.ButtonSound.GetComponent<Image>().sprite.name);
        // Setting Data.MuteAllSound directly silences the next drop even though the button still
        // shows SoundOnButton.
        Data.MuteAllSound = true;
        Drop(Status22, 12);
        Assert.DoesNotContain("sound:", Printed());
        // Once every cell but 15 is filled and 15 is taken, one click of the sound button shows
        // SoundOffButton.
        Drop(FillAllBut15(), 15);
        Click("ButtonSound");
        Assert.Equal("SoundOffButton", Game.ButtonSound.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TheStyleButtonSwitchesLightAndDarkAndARetriedRoundKeepsIt()
    {
        Begin();
        Click("ButtonStyle");
        Assert.Equal("BackgroundDark", GameObject.Find("BG_GameScreen").GetComponent<Image>().sprite.name);
        // The dark style sets the camera's red to 0.1; the light style sets it to 0.95.
        Assert.Equal(0.1f, GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor.r);
        Click("ButtonStyle");
        Assert.Equal("BackgroundLight", GameObject.Find("BG_GameScreen").GetComponent<Image>().sprite.name);
        Assert.Equal(0.95f, GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor.r);
        // The third click goes back to dark, and a retried round still shows BackgroundDark after
        // a second of frames.
        Click("ButtonStyle");
        Game.GameRetry();
        Program.Run(1);
        Assert.Equal("BackgroundDark", GameObject.Find("BG_GameScreen").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TheBonusCanBeBoughtAtTheCoinLimitAndSwapsTheNextTile()
    {
        // With 149 stored coins, one short of the limit, the first click buys nothing: the scale
        // stays at 1 and the coins stay at 149.
        PlayerPrefs.SetInt(GameManager.STORED_COIN, 149);
        Begin();
        Click("ButtonBonus");
        Assert.Equal(1, Game.ButtonBonus.transform.localScale.x);
        Assert.Equal(149, Game.LevelTotalCoin);
        Put(2, Status5);
        Drop(Status5, 3);
        Program.Run(0.25f);
        // After the two Status5 tiles merge, the coins reach the limit and the button's scale no
        // longer stays at 1.
        Assert.NotEqual(1, Game.ButtonBonus.transform.localScale.x);
        Box.BoxTypes replaced = Next.CurrentType;
        Click("ButtonBonus");
        Assert.NotEqual(replaced, Next.CurrentType);
        Assert.True(Game.CurrentBoard.GetTargetBox(Next.CurrentType));
        // Buying spends every coin, raises the shown limit to 250 and leaves the button not
        // interactable.
        Assert.Equal(0, Game.LevelTotalCoin);
        Assert.Equal("250", Game.TextCoinLimit.GetComponent<Text>().text);
        Assert.False(Game.ButtonBonus.GetComponent<Button>().interactable);
    }
}
