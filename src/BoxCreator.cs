/*
 * Creates the next tile the player places and owns it as this object's single child. Start sizes
 * this holder and its grid cell to GameManager's tile size. CreateBox can first animate the
 * current child toward the bonus button, then replaces it with a new instance of the NewBox
 * prefab. A requested level is used as given; otherwise the level is drawn from a weighted pool
 * that skips the previously created level. Every created tile is registered with GameManager and
 * counted on the board.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BoxCreator : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several exist, the last one to wake is kept.
    /// </summary>
    public static BoxCreator instance;

    /// <summary>
    /// Running suffix for tile names, incremented once per created tile.
    /// </summary>
    public int TotalBoxCount;
    public Box NewBox;
    /// <summary>
    /// History of created level names. Its last entry is left out of the next random pool.
    /// </summary>
    public List<string> CreatedBoxes = new List<string> { };
    public float WaitForLastBox;

    /// <summary>
    /// Weighted pool of level ints, rebuilt on each random creation.
    /// </summary>
    public List<int> Types = new List<int> { };

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // The holder and its grid cell take the tile size, so the single child fills exactly one
        // cell.
        GetComponent<RectTransform>().sizeDelta = new Vector2(GameManager.instance.GetBoxSizeX(), GameManager.instance.GetBoxSizeY());
        GetComponent<GridLayoutGroup>().cellSize = new Vector2(GameManager.instance.GetBoxSizeX(), GameManager.instance.GetBoxSizeY());
    }

    public void CreateBox(Box.BoxTypes aBoxType = Box.BoxTypes.Empty, bool goToTrash = false)
    {
        if (goToTrash)
        {
            // Each current child is copied as a decoration. Its Draggable and Box components are
            // removed, so the copy only animates toward ButtonBonus, shrinking and turning 180
            // degrees before it is destroyed.
            foreach (Transform childT in transform)
            {
                GameObject tempItem = Instantiate(childT.gameObject, transform.parent, false);

                Destroy(tempItem.GetComponent<CanvasGroup>());
                Destroy(tempItem.GetComponent<LayoutElement>());
                Destroy(tempItem.GetComponent<Draggable>());
                Destroy(tempItem.GetComponent<Box>());
                tempItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                tempItem.GetComponent<RectTransform>().sizeDelta = new Vector2(GameManager.instance.GetBoxSizeX(), GameManager.instance.GetBoxSizeY());

                tempItem.transform.position = childT.position;

                Sequence mySequence = DOTween.Sequence();
                mySequence.Append(tempItem.transform.DOMove(GameManager.instance.ButtonBonus.transform.position, 0.25f));
                mySequence.Join(tempItem.transform.DOScale(new Vector3(0, 0, 0), 0.2f));
                mySequence.Join(tempItem.transform.DORotate(new Vector3(0, 0, 180), 0.25f));
                mySequence.OnComplete(() =>
                {
                    Destroy(tempItem);
                });
            }
        }
        // Destroy is deferred to the end of the frame, but only children that existed before the
        // new tile was parented are removed.
        foreach (Transform childT in transform)
        {
            Destroy(childT.gameObject);
        }
        Box tempBox = Instantiate(NewBox);
        if (GameManager.instance)
            GameManager.instance.CurrentBox = tempBox;
        tempBox.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        tempBox.GetComponent<LayoutElement>().preferredWidth = GameManager.instance.GetBoxSizeX();
        tempBox.GetComponent<LayoutElement>().preferredHeight = GameManager.instance.GetBoxSizeY();
        tempBox.transform.SetParent(transform, false);

        // Each level other than the last created one is added Loop(level) times. For example, if
        // the last was Status2 and Loop gives Status1 3 and Status3 1, the pool is [1,1,1,3] and
        // Status1 has a 3 in 4 chance. The very first tile draws from Status1 and Status2.
        if (aBoxType == Box.BoxTypes.Empty)
        {
            Types.Clear();
            if (CreatedBoxes.Count > 0)
            {
                foreach (Box.BoxTypes item in System.Enum.GetValues(typeof(Box.BoxTypes)))
                {
                    if (item != Box.BoxTypes.Empty && (!(CreatedBoxes.Count > 0 && CreatedBoxes[CreatedBoxes.Count - 1] == item.ToString())))
                    {
                        for (int i = GameManager.instance.CurrentBoard.Loop(item), j = 0; j < i; j++)
                        {
                            Types.Add((int)item);
                        }
                    }
                }
            }
            else
            {
                {
                    Types.Add((int)Box.BoxTypes.Status1);
                    Types.Add((int)Box.BoxTypes.Status2);
                }
            }

            if (Types.Count > 0)
            {
                // Ten draws are made, but only the last one is kept; each assignment also reloads
                // the sprite through the setter.
                for (int i = 0; i < 10; i++)
                {
                    tempBox.CurrentType = (Box.BoxTypes)Types[Random.Range(0, Types.Count)];
                }
            }
            else
            {
                // Fallback for when Loop returns 0 for every candidate level.
                Types.Add((int)Box.BoxTypes.Status1);
                Types.Add((int)Box.BoxTypes.Status2);
                tempBox.CurrentType = (Box.BoxTypes)Types[Random.Range(0, Types.Count)];
            }
        }
        else
        {
            tempBox.CurrentType = aBoxType;
        }
        tempBox.name = string.Format("Box_{0}", TotalBoxCount++);
        GameManager.instance.LevelTotalBoxCount++;
        // Indexed by the level's int value, so Status3 goes to index 3; the array needs at least
        // 23 entries.
        GameManager.instance.CurrentBoard.AllBoxValues[(int)tempBox.CurrentType]++;
        CreatedBoxes.Add(tempBox.CurrentType.ToString());
        GameManager.instance.LastBox = tempBox;
    }

    IEnumerator CreateABox(Box newBox)
    {
        yield return new WaitForSeconds(WaitForLastBox);
    }
}
