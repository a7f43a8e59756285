/*
 * Lets the player drag a box across the UI and drop it into a board zone or back into the box
 * creator. OnBeginDrag leaves a placeholder (the static TempBox) in the box's old slot and lifts
 * the box out of its container. OnDrag moves the box under the current control mode and moves the
 * placeholder to the chosen target. OnEndDrag parents the box to parentToReturnTo and triggers the
 * board and score updates. Both target fields are written here and also by DropZone, while
 * GameManager's static flags choose the mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    bool _isDragging = false;
    /// <summary>
    /// When false, all three drag handlers return at once; PlayFirstAction clears it on the box it
    /// places on the board.
    /// </summary>
    public bool canDrag = true;

    /// <summary>
    /// Each assignment passes the inverse to the board's SetEnable, the same call
    /// SetGridLayoutGroup makes, so the board is disabled for the whole drag.
    /// </summary>
    public bool isDragging
    {
        get
        {
            return _isDragging;
        }
        set
        {
            _isDragging = value;
            if (GameManager.instance)
            {
                GameManager.instance.CurrentBoard.SetEnable(!isDragging);
            }
        }
    }

    int FullBoxCount;
    /// <summary>
    /// Where OnEndDrag parents the box. It starts as the original parent and is replaced by a
    /// DropZone's OnDrop or, in offset modes, by OnDrag's raycast.
    /// </summary>
    public Transform parentToReturnTo = null;
    /// <summary>
    /// Where the placeholder sits during the drag. In no-offset mode, hovering changes only this
    /// field and a drop commits parentToReturnTo.
    /// </summary>
    public Transform placeHolderParent = null;

    public GameObject placeHolder;
    Vector2 FirstPosition;
    void Start()
    {
        FirstPosition = transform.position;
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canDrag)
        {
            return;
        }
        isDragging = true;
        if (GameManager.instance)
        {
            GameManager.instance.CurrentBox = GetComponent<Box>();
        }
        //Created tempbox
        GameManager.TempBox = Instantiate(Resources.Load("Prefabs/TempBox")) as GameObject;
        // Putting the placeholder in the same parent at the box's sibling index keeps the slot
        // occupied, so the layout does not close the gap.
        GameManager.TempBox.transform.SetParent(this.transform.parent, false);
        // A placeholder without its own LayoutElement gets the box's preferred size and no
        // flexible growth, so it takes exactly one box's space.
        if (!GameManager.TempBox.GetComponent<LayoutElement>())
        {
            LayoutElement le = GameManager.TempBox.AddComponent<LayoutElement>();
            le.preferredWidth = GetComponent<LayoutElement>().preferredWidth;
            le.preferredHeight = GetComponent<LayoutElement>().preferredHeight;
            le.flexibleWidth = 0;
            le.flexibleHeight = 0;
        }
        GameManager.TempBox.transform.SetSiblingIndex(transform.GetSiblingIndex());

        parentToReturnTo = transform.parent;
        placeHolderParent = parentToReturnTo;


        // The box moves to its grandparent so its old container's layout no longer positions it.
        transform.SetParent(this.transform.parent.parent);

        // Raycasts then pass through the dragged box to what lies under it, which DropZone's
        // events and OnDrag's RaycastAll depend on.
        GetComponent<CanvasGroup>().blocksRaycasts = false;

        if (GetComponent<Box>())
        {
            GetComponent<Box>().SoundSelectNumber = 1;
            GetComponent<Box>().PlayedSounds.Clear();
        }
    }
    float GetOffsetYByPosition(Vector2 pos)
    {
        return pos.y * 2;
	}
	float GetOffsetXByPosition(Vector2 pos)
	{
		return pos.x * 2;
	}
    public void OnDrag(PointerEventData eventData)
    {

        if (!canDrag)
        {
            return;
        }
        isDragging = true;
        if (GameManager.instance)
        {
            GameManager.instance.CurrentBox = GetComponent<Box>();
        }
        if (GameManager.hasOffset)
        {
            if (GameManager.isConst)
            {
                // Constant offset: the box sits one box height above the pointer. For example,
                // pointer (300, 400) gives (300, 650).
                transform.position = eventData.position + new Vector2(0, GameManager.instance.GetBoxSizeY());
            }
            else
            {
				// Scaled offset example: with Screen.width 1080, pointer (540, 500) and
				// FirstPosition.y 200, x = 1080 - 540 = 540 and y = 1000 - 200 = 800. Screen.width
				// / 2 is integer division.
				transform.position = new Vector2(GetOffsetXByPosition(eventData.position) - Screen.width / 2, GetOffsetYByPosition(eventData.position) - FirstPosition.y);
            }
        }
        else
        {
            transform.position = eventData.position;
        }

        // DropZone ignores pointer events in offset modes, so the target is found here by
        // raycasting at the box's displaced position. Only the first hit counts, and a hit that is
        // neither a DropZone nor the named background leaves both targets unchanged.
        if (GameManager.hasOffset)
        {
            PointerEventData raycastData = new PointerEventData(EventSystem.current);
            raycastData.position = transform.position;
            List<RaycastResult> objects = new List<RaycastResult>();
            EventSystem.current.RaycastAll(raycastData, objects);
            if (objects.Count > 0)
            {
                if (objects[0].gameObject.GetComponent<DropZone>())
                {
                    parentToReturnTo = objects[0].gameObject.transform;
                    placeHolderParent = objects[0].gameObject.transform;
                }
                else if (objects[0].gameObject.name == "BG_GameScreen")
                {
                    parentToReturnTo = GameManager.instance.CurrentBoxCreator.transform;
                    placeHolderParent = GameManager.instance.CurrentBoxCreator.transform;
                }
            }
        }

        if (GameManager.TempBox.transform.parent != placeHolderParent)
        {
            GameManager.TempBox.transform.SetParent(placeHolderParent);
        }
        // The placeholder is shown only while its grandparent has a Board; elsewhere it is hidden
        // but still takes layout space.
        GameManager.TempBox.GetComponent<Image>().enabled = GameManager.TempBox.transform.parent.parent && GameManager.TempBox.transform.parent.parent.GetComponent<Board>();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!canDrag)
        {
            return;
        }
        isDragging = false;
        if (GameManager.instance)
        {
            GameManager.instance.CurrentBox = null;
        }
        transform.SetParent(parentToReturnTo);
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        Destroy(GameManager.TempBox);

        if (GameManager.instance != null)
        {
            GameManager.instance.CurrentBoard.SetAllBox();
        }
        // After the board refreshes, the box checks its neighbours at once with its current type
        // and again through a coroutine.
        GetComponent<Box>().FirstCheckAround(GetComponent<Box>().CurrentType);
        StartCoroutine(GetComponent<Box>().CheckAround(0f));

        // A new box is created only when this drag left the creator empty and the box ended in a
        // zone on the board.
        if (GameManager.instance.CurrentBoxCreator.transform.childCount == 0)
        {
            if (placeHolderParent.GetComponent<DropZone>() && placeHolderParent.parent.GetComponent<Board>())
            {
                GameManager.instance.CurrentBoxCreator.CreateBox(Box.BoxTypes.Empty, false);
            }
        }
        GameManager.instance.CalculateCurrentScore();

		Renlaro.AudioManager.instance.PlaySFX ("Sounds/boxMoving2_SFX", 0.1f);
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
