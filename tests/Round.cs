using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new round of GameScreen for each test, built by the example's own builder, with what the
/// stand-ins print kept in Printed.
/// </summary>
public abstract class Round
{
    protected static readonly Vector2 Slot = new Vector2(540, 300);
    readonly StringWriter printed = new StringWriter();

    protected Round()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(printed);
    }

    protected void Begin()
    {
        GameScreen.Start();
        Program.Run(1);
    }

    /// <summary>What was printed since the last call.</summary>
    protected string Printed()
    {
        string text = printed.ToString();
        printed.GetStringBuilder().Clear();
        return text;
    }

    protected static GameManager Game
    {
        get { return GameManager.instance; }
    }

    protected static Vector2 Centre(int cell)
    {
        return new Vector2(180 + 240 * (cell % 4), 1400 - 250 * (cell / 4));
    }

    protected static Transform Cell(int cell)
    {
        return Game.CurrentBoard.transform.GetChild(cell);
    }

    protected static Box At(int cell)
    {
        return Cell(cell).GetComponentInChildren<Box>();
    }

    protected static Box Next
    {
        get { return Game.CurrentBoxCreator.GetComponentInChildren<Box>(); }
    }

    protected static int FirstCell()
    {
        return Array.Find(new[] { 5, 6, 9, 10 }, cell => At(cell));
    }

    /// <summary>Stands a tile of that type in the cell, as a drop would leave it.</summary>
    protected static void Put(int cell, Box.BoxTypes type)
    {
        if (!At(cell))
        {
            UnityEngine.Object.Instantiate(Game.CurrentBoxCreator.NewBox, Cell(cell), false);
        }
        At(cell).CurrentType = type;
    }

    /// <summary>Drags the next tile, as that type, to the cell, and runs a second.</summary>
    protected static void Drop(Box.BoxTypes type, int cell)
    {
        Next.CurrentType = type;
        Program.Drag(Slot, Centre(cell));
        Program.Run(1);
    }

    /// <summary>Drops a 2 into cell 3 between a 2 in cell 2 and a 4 in cell 7: a chain of two merges.</summary>
    protected static void DropIntoChain()
    {
        Put(2, Box.BoxTypes.Status1);
        Put(7, Box.BoxTypes.Status2);
        Next.CurrentType = Box.BoxTypes.Status1;
        Program.Drag(Slot, Centre(3));
    }

    /// <summary>One merge of two 2s, then a full board with no merge left, which ends the round.</summary>
    protected static void MergeOnceAndFillTheBoard()
    {
        Put(2, Box.BoxTypes.Status1);
        Drop(Box.BoxTypes.Status1, 3);
        Drop(FillAllBut15(), 15);
    }

    /// <summary>Fills every cell but 15 with no two equal neighbours; 15 is left for a drop.</summary>
    protected static Box.BoxTypes FillAllBut15()
    {
        for (int cell = 0; cell < 15; cell++)
        {
            Put(cell, Pattern(cell));
        }
        return Pattern(15);
    }

    static Box.BoxTypes Pattern(int cell)
    {
        return (cell % 4 + cell / 4) % 2 == 0 ? Box.BoxTypes.Status7 : Box.BoxTypes.Status8;
    }

    protected static void Click(string name)
    {
        InputModule.Click(GameObject.Find(name));
        Program.Run(1);
    }
}
