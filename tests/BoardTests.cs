/*
 * Plays whole rounds through the Round base class. Each test calls Begin, then places tiles with
 * Put and Drop or by dragging between screen points with Program.Drag, and lets time pass with
 * Program.Run. It then checks cells through At, the waiting tile through Next, and the Game's
 * board and counters.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Box.BoxTypes;

public class BoardTests : Round
{
    [Fact]
    public void ATileDraggedToAnEmptyCellStaysThereAndANewOneFillsTheSlot()
    {
        Begin();
        Box dragged = Next;
        Program.Drag(Slot, Centre(0));
        Program.Run(1);
        Assert.Same(dragged, At(0));
        Assert.True(Next);
        Assert.NotSame(dragged, Next);
        // Only cell 0 of the first four holds a tile, so the values read 1, 0, 0, 0.
        Assert.Equal(new[] { 1, 0, 0, 0 }, Game.CurrentBoard.BoxValues.Take(4));
    }

    [Fact]
    public void EqualNeighboursMergeInAChainForPointsAndCoins()
    {
        Begin();
        DropIntoChain();
        // The board's highest box is Status3 before any time passes, while the tiles only reach it
        // once Run lets the chain play out.
        Assert.Equal(Status3, Game.CurrentBoard.CurrentHighestBox);
        Program.Run(0.1f);
        Assert.Equal(Status2, At(3).CurrentType);
        Assert.False(At(2));
        Assert.True(At(7));
        Assert.Equal(1, Game.LevelTotalPoint);
        Assert.Equal(1, Game.LevelTotalCoin);
        // The second step of the chain adds 2 points and 1 coin, for totals of 3 and 2.
        Program.Run(0.2f);
        Assert.Equal(Status3, At(3).CurrentType);
        Assert.False(At(7));
        Assert.Equal(3, Game.LevelTotalPoint);
        Assert.Equal(2, Game.LevelTotalCoin);

        // Two Status22 tiles merge into Status1 at cell 12, and the total goes from 3 to 25, so
        // this merge counts 22 points.
        Put(13, Status22);
        Drop(Status22, 12);
        Assert.Equal(Status1, At(12).CurrentType);
        Assert.Equal(25, Game.LevelTotalPoint);
    }

    [Fact]
    public void TheNextTileIsATypeTheBoardHoldsOtherThanTheLastOneMade()
    {
        Begin();
        Put(0, Status3);
        Put(15, Status6);
        Drop(Status4, 3);
        Box.BoxTypes last = Next.CurrentType;
        // Across 20 new tiles, each type differs from the one before it, is no higher than Status4
        // and is one the board already holds.
        for (int i = 0; i < 20; i++)
        {
            Game.CurrentBoxCreator.CreateBox();
            Box.BoxTypes made = Game.LastBox.CurrentType;
            Assert.NotEqual(last, made);
            Assert.True(made <= Status4 && Game.CurrentBoard.GetTargetBox(made));
            last = made;
        }
    }

    [Fact]
    public void TheNextTileIsTwoOrFourWhenNoOtherTypeStands()
    {
        Begin();
        Drop(At(FirstCell()).CurrentType, 0);
        Assert.Contains(Next.CurrentType, new[] { Status1, Status2 });
    }

    [Fact]
    public void RefusedDragsLeaveTilesWhereTheyWereAndMakeNoNewTile()
    {
        Begin();
        int first = FirstCell();
        Box next = Next;
        Program.Drag(Slot, Centre(first));
        // Both drags from the slot are refused, one onto a taken cell and one to the point (540,
        // 1650), so Next is still the same tile and only 2 boxes have been made.
        Program.Drag(Slot, new Vector2(540, 1650));
        Program.Run(1);
        Assert.Same(next, Next);
        Assert.Equal(2, Game.LevelTotalBoxCount);

        Program.Drag(Centre(first), Centre(0));
        Program.Run(1);
        Assert.True(At(first));
        Assert.False(At(0));

        // The Status20 tile leaves cell 0 for cell 3, yet Next stays the same tile, so this move
        // makes no new tile.
        Drop(Status20, 0);
        next = Next;
        Program.Drag(Centre(0), Centre(3));
        Program.Run(1);
        Assert.False(At(0));
        Assert.Equal(Status20, At(3).CurrentType);
        Assert.Same(next, Next);
    }

    [Fact]
    public void ControlModesBAndCPlaceTheTileAboveThePointer()
    {
        Begin();
        Click("ButtonMode");
        Assert.Equal("Change Control Mode\nMODE B", GameObject.Find("TextMode").GetComponent<Text>().text);
        // In mode B, a pointer 250 units below cell 0's centre still puts the tile into cell 0.
        Program.Drag(Slot, Centre(0) - new Vector3(0, 250));
        Program.Run(1);
        Assert.True(At(0));
        Click("ButtonMode");
        Assert.Equal("Change Control Mode\nMODE C", GameObject.Find("TextMode").GetComponent<Text>().text);
        // In mode C, the pointer stops halfway between cell 3's centre and the slot in height, and
        // halfway to 540 in width, and the tile still lands in cell 3.
        Program.Drag(Slot, new Vector2((Centre(3).x + 540) / 2, (Centre(3).y + Slot.y) / 2));
        Program.Run(1);
        Assert.True(At(3));
    }
}
