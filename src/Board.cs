using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board: its children are the cells, row by row from the top left, each holding at most one
/// tile. It links each tile to its neighbours and tells what the board holds.
/// </summary>
public class Board : MonoBehaviour
{
    /// <summary>
    /// An entry per cell, 1 where a tile stands and 0 where none does, as of the last SetAllBox.
    /// </summary>
    public List<int> BoxValues = new List<int>();
    /// <summary>
    /// How many tiles of each type BoxCreator has made, indexed by the type's int value.
    /// </summary>
    public int[] AllBoxValues = new int[System.Enum.GetValues(typeof(Box.BoxTypes)).Length];
    public Box.BoxTypes CurrentHighestBox;

    /// <summary>
    /// Whether every cell holds a tile, read from the cells each time.
    /// </summary>
    public bool isFull
    {
        get
        {
            for (int i = 0; i < CellCount; i++)
            {
                if (!BoxAt(i))
                {
                    return false;
                }
            }
            return true;
        }
    }

    int CellCount
    {
        get { return GameManager.instance.RowCount * GameManager.instance.ColumnCoun; }
    }

    public void Init()
    {
        AllBoxValues = new int[AllBoxValues.Length];
        CurrentHighestBox = Box.BoxTypes.Empty;
        SetAllBox();
    }

    public void SetEnable(bool val)
    {
        GetComponent<GridLayoutGroup>().enabled = val;
    }

    /// <summary>
    /// Links each tile to the tiles in the cells to its left, right, above and below, and
    /// refreshes BoxValues.
    /// </summary>
    public void SetAllBox()
    {
        int columns = GameManager.instance.ColumnCoun;
        BoxValues.Clear();
        for (int i = 0; i < CellCount; i++)
        {
            Box box = BoxAt(i);
            BoxValues.Add(box ? 1 : 0);
            if (box)
            {
                box.LeftBox = i % columns > 0 ? BoxAt(i - 1) : null;
                box.RightBox = i % columns < columns - 1 ? BoxAt(i + 1) : null;
                box.UpBox = i >= columns ? BoxAt(i - columns) : null;
                box.DownBox = i + columns < CellCount ? BoxAt(i + columns) : null;
            }
        }
    }

    /// <summary>
    /// The weight of a type for the next tile: how many tiles of it stand on the board, and 0 for
    /// a type above CurrentHighestBox.
    /// </summary>
    public int Loop(Box.BoxTypes type)
    {
        int count = 0;
        for (int i = 0; type <= CurrentHighestBox && i < CellCount; i++)
        {
            Box box = BoxAt(i);
            if (box && box.CurrentType == type)
            {
                count++;
            }
        }
        return count;
    }

    public Box GetTargetBox(Box.BoxTypes type)
    {
        for (int i = 0; i < CellCount; i++)
        {
            Box box = BoxAt(i);
            if (box && box.CurrentType == type)
            {
                return box;
            }
        }
        return null;
    }

    Box BoxAt(int cell)
    {
        return transform.GetChild(cell).GetComponentInChildren<Box>();
    }
}
