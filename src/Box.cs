/*
 * Tracks one board tile's level and handles merging it with matching neighbours. Setting
 * CurrentType swaps the tile's Image sprite to match. When CheckAround runs as a coroutine, it
 * merges this tile with every neighbour of the same level. Each Merge awards coins and points,
 * raises this tile one level, plays a sound, and animates copies of both tiles. It then destroys
 * the neighbour and schedules another CheckAround, so merges can cascade. FirstCheckAround and
 * FirstMerge follow the same level chain without changing any tile, only updating the board's
 * highest level and the no-match counter.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Box : MonoBehaviour
{
    /// <summary>
    /// Empty is followed by 22 ordered levels. FirstCheckAround compares levels with &gt; and
    /// BoxCreator casts them to int as array indexes, so the member order is the level order.
    /// </summary>
    public enum BoxTypes
    {
        Empty,
        Status1,
        Status2,
        Status3,
        Status4,
        Status5,
        Status6,
        Status7,
        Status8,
        Status9,
        Status10,
        Status11,
        Status12,
        Status13,
        Status14,
        Status15,
        Status16,
        Status17,
        Status18,
        Status19,
        Status20,
        Status21,
        Status22,
    }

    /// <summary>
    /// Resources folder prefix; the sprite name appended to it is a number.
    /// </summary>
    private const string PATH_TYPE_IMAGE = "Images/Types/";

    /// <summary>
    /// Neighbour links. A missing or destroyed neighbour tests false in the if checks and is
    /// skipped.
    /// </summary>
    public Box LeftBox;
    public Box RightBox;
    public Box UpBox;
    public Box DownBox;
    /// <summary>
    /// In this class only the CurrentType setter writes this field, which keeps the Image sprite in
    /// step with the level.
    /// </summary>
    Box.BoxTypes _CurrentType;
    private Box.BoxTypes TempBoxType;
    public Box.BoxTypes CurrentType 
    {
        get
        {
            return _CurrentType;
        }
        set
        {
            _CurrentType = value;
            // Each StatusN loads the sprite named 2^N: Status1 gives "Images/Types/2", Status3
            // gives "Images/Types/8", and Status22 gives "Images/Types/4194304". Empty clears the
            // sprite, and a value outside the enum keeps the previous one. An Image component is
            // needed on the same GameObject.
            switch (_CurrentType)
            {
                case BoxTypes.Empty:
                    GetComponent<Image>().sprite = null;
                    break;
                case BoxTypes.Status1:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 2);
                    break;
                case BoxTypes.Status2:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 4);
                    break;
                case BoxTypes.Status3:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 8);
                    break;
                case BoxTypes.Status4:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 16);
                    break;
                case BoxTypes.Status5:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 32);
                    break;
                case BoxTypes.Status6:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 64);
                    break;
                case BoxTypes.Status7:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 128);
                    break;
                case BoxTypes.Status8:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 256);
                    break;
                case BoxTypes.Status9:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 512);
                    break;
                case BoxTypes.Status10:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 1024);
                    break;
                case BoxTypes.Status11:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 2048);
                    break;
                case BoxTypes.Status12:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 4096);
                    break;
                case BoxTypes.Status13:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 8192);
                    break;
                case BoxTypes.Status14:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 16384);
                    break;
                case BoxTypes.Status15:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 32768);
                    break;
                case BoxTypes.Status16:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 65536);
                    break;
                case BoxTypes.Status17:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 131072);
                    break;
                case BoxTypes.Status18:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 262144);
                    break;
                case BoxTypes.Status19:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 524288);
                    break;
                case BoxTypes.Status20:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 1048576);
                    break;
                case BoxTypes.Status21:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 2097152);
                    break;
                case BoxTypes.Status22:
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(PATH_TYPE_IMAGE + 4194304);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Each instance gets its own list, so sounds are tracked per tile.
    /// </summary>
    private void Awake()
    {
        PlayedSounds = new List<string>();
    }

    /// <summary>
    /// Checks which neighbours already hold tempBoxType without changing them. Each match recurses
    /// through FirstMerge one level higher from this same tile. Along the way it records the
    /// highest level reached and whether any match happened.
    /// </summary>
    public void FirstCheckAround(BoxTypes tempBoxType)
    {
        int counter = 0;
        // Enum comparison uses the underlying ints, so Status5 > Status3.
        if (tempBoxType > GameManager.instance.CurrentBoard.CurrentHighestBox)
        {
            GameManager.instance.CurrentBoard.CurrentHighestBox = tempBoxType;
        }
        if (LeftBox && LeftBox.CurrentType == tempBoxType)
        {
            counter++;
            FirstMerge(tempBoxType, LeftBox);
        }
        if (UpBox && UpBox.CurrentType == tempBoxType)
        {
            counter++;
            FirstMerge(tempBoxType, LeftBox);
        }
        if (RightBox && RightBox.CurrentType == tempBoxType)
        {
            counter++;
            FirstMerge(tempBoxType, LeftBox);
        }
        if (DownBox && DownBox.CurrentType == tempBoxType)
        {
            counter++;
            FirstMerge(tempBoxType, LeftBox);
        }
        // The recursive calls return first, so the outermost call writes the counter last. For
        // example, Status1 matching a neighbour recurses to Status2; with no Status2 neighbour the
        // inner call increments the counter, then the outer call resets it to 0.
        if (counter == 0)
        {
            GameManager.instance.NoMatchActionCounter++;
        }
        else
        {
            GameManager.instance.NoMatchActionCounter = 0;
        }
    }

    public void FirstMerge(BoxTypes aBoxType, Box otherBox)
    {
        // Status22 and any non-level value both lead to Status1; every other level moves up one.
        BoxTypes tempBoxType = BoxTypes.Empty;
        switch (aBoxType)
        {
            case BoxTypes.Status1:
                tempBoxType = BoxTypes.Status2;
                break;
            case BoxTypes.Status2:
                tempBoxType = BoxTypes.Status3;
                break;
            case BoxTypes.Status3:
                tempBoxType = BoxTypes.Status4;
                break;
            case BoxTypes.Status4:
                tempBoxType = BoxTypes.Status5;
                break;
            case BoxTypes.Status5:
                tempBoxType = BoxTypes.Status6;
                break;
            case BoxTypes.Status6:
                tempBoxType = BoxTypes.Status7;
                break;
            case BoxTypes.Status7:
                tempBoxType = BoxTypes.Status8;
                break;
            case BoxTypes.Status8:
                tempBoxType = BoxTypes.Status9;
                break;
            case BoxTypes.Status9:
                tempBoxType = BoxTypes.Status10;
                break;
            case BoxTypes.Status10:
                tempBoxType = BoxTypes.Status11;
                break;
            case BoxTypes.Status11:
                tempBoxType = BoxTypes.Status12;
                break;
            case BoxTypes.Status12:
                tempBoxType = BoxTypes.Status13;
                break;
            case BoxTypes.Status13:
                tempBoxType = BoxTypes.Status14;
                break;
            case BoxTypes.Status14:
                tempBoxType = BoxTypes.Status15;
                break;
            case BoxTypes.Status15:
                tempBoxType = BoxTypes.Status16;
                break;
            case BoxTypes.Status16:
                tempBoxType = BoxTypes.Status17;
                break;
            case BoxTypes.Status17:
                tempBoxType = BoxTypes.Status18;
                break;
            case BoxTypes.Status18:
                tempBoxType = BoxTypes.Status19;
                break;
            case BoxTypes.Status19:
                tempBoxType = BoxTypes.Status20;
                break;
            case BoxTypes.Status20:
                tempBoxType = BoxTypes.Status21;
                break;
            case BoxTypes.Status21:
                tempBoxType = BoxTypes.Status22;
                break;
            case BoxTypes.Status22:
                tempBoxType = BoxTypes.Status1;
                break;
            default:
                tempBoxType = BoxTypes.Status1;
                break;
        }
        FirstCheckAround(tempBoxType);
    }

    /// <summary>
    /// Waits val seconds, then merges with each neighbour whose level equals this tile's level.
    /// </summary>
    public IEnumerator CheckAround(float val = 0)
    {
        yield return new WaitForSeconds(val);
        // The level is captured once. If two neighbours match, both merge against the original
        // level: each Merge sets this tile to the same next level and starts its own delayed
        // CheckAround.
        BoxTypes tempBoxType = CurrentType;
        if (LeftBox && LeftBox.CurrentType == tempBoxType)
        {
            Merge(tempBoxType, LeftBox);
        }
        if (UpBox && UpBox.CurrentType == tempBoxType)
        {
            Merge(tempBoxType, UpBox);
        }
        if (RightBox && RightBox.CurrentType == tempBoxType)
        {
            Merge(tempBoxType, RightBox);
        }
        if (DownBox && DownBox.CurrentType == tempBoxType)
        {
            Merge(tempBoxType, DownBox);
        }
    }

    /// <summary>
    /// Awards coins and points, raises this tile one level, animates the merge, and destroys
    /// otherBox. It then rechecks after the animation, so Status1+Status1 becoming Status2 can go
    /// on to merge with a Status2 neighbour.
    /// </summary>
    public void Merge(BoxTypes aBoxType, Box otherBox)
    {
        GameManager.instance.LevelTotalCoin++;
        // Only the key's presence is checked, not its value. With it set, each merge adds 2 coins
        // instead of 1.
        if (PlayerPrefs.HasKey("Game_Coin2x"))
        {
            GameManager.instance.LevelTotalCoin++;
        }
        GameManager.instance.TotalMatchCount++;
        // GivePoint receives the old level's number and the new type. Status22 wraps to Status1,
        // and Empty or any other value gives 0 points and becomes Status1.
        switch (aBoxType)
        {
            case BoxTypes.Status1:
                GameManager.instance.GivePoint(1, BoxTypes.Status2);
                CurrentType = BoxTypes.Status2;
                break;
            case BoxTypes.Status2:
                GameManager.instance.GivePoint(2, BoxTypes.Status3);
                CurrentType = BoxTypes.Status3;
                break;
            case BoxTypes.Status3:
                GameManager.instance.GivePoint(3, BoxTypes.Status4);
                CurrentType = BoxTypes.Status4;
                break;
            case BoxTypes.Status4:
                GameManager.instance.GivePoint(4, BoxTypes.Status5);
                CurrentType = BoxTypes.Status5;
                break;
            case BoxTypes.Status5:
                GameManager.instance.GivePoint(5, BoxTypes.Status6);
                CurrentType = BoxTypes.Status6;
                break;
            case BoxTypes.Status6:
                GameManager.instance.GivePoint(6, BoxTypes.Status7);
                CurrentType = BoxTypes.Status7;
                break;
            case BoxTypes.Status7:
                GameManager.instance.GivePoint(7, BoxTypes.Status8);
                CurrentType = BoxTypes.Status8;
                break;
            case BoxTypes.Status8:
                GameManager.instance.GivePoint(8, BoxTypes.Status9);
                CurrentType = BoxTypes.Status9;
                break;
            case BoxTypes.Status9:
                GameManager.instance.GivePoint(9, BoxTypes.Status10);
                CurrentType = BoxTypes.Status10;
                break;
            case BoxTypes.Status10:
                GameManager.instance.GivePoint(10, BoxTypes.Status11);
                CurrentType = BoxTypes.Status11;
                break;
            case BoxTypes.Status11:
                GameManager.instance.GivePoint(11, BoxTypes.Status12);
                CurrentType = BoxTypes.Status12;
                break;
            case BoxTypes.Status12:
                GameManager.instance.GivePoint(12, BoxTypes.Status13);
                CurrentType = BoxTypes.Status13;
                break;
            case BoxTypes.Status13:
                GameManager.instance.GivePoint(13, BoxTypes.Status14);
                CurrentType = BoxTypes.Status14;
                break;
            case BoxTypes.Status14:
                GameManager.instance.GivePoint(14, BoxTypes.Status15);
                CurrentType = BoxTypes.Status15;
                break;
            case BoxTypes.Status15:
                GameManager.instance.GivePoint(15, BoxTypes.Status16);
                CurrentType = BoxTypes.Status16;
                break;
            case BoxTypes.Status16:
                GameManager.instance.GivePoint(16, BoxTypes.Status17);
                CurrentType = BoxTypes.Status17;
                break;
            case BoxTypes.Status17:
                GameManager.instance.GivePoint(17, BoxTypes.Status18);
                CurrentType = BoxTypes.Status18;
                break;
            case BoxTypes.Status18:
                GameManager.instance.GivePoint(18, BoxTypes.Status19);
                CurrentType = BoxTypes.Status19;
                break;
            case BoxTypes.Status19:
                GameManager.instance.GivePoint(19, BoxTypes.Status20);
                CurrentType = BoxTypes.Status20;
                break;
            case BoxTypes.Status20:
                GameManager.instance.GivePoint(20, BoxTypes.Status21);
                CurrentType = BoxTypes.Status21;
                break;
            case BoxTypes.Status21:
                GameManager.instance.GivePoint(21, BoxTypes.Status22);
                CurrentType = BoxTypes.Status22;
                break;
            case BoxTypes.Status22:
                GameManager.instance.GivePoint(22, BoxTypes.Status1);
                CurrentType = BoxTypes.Status1;
                break;
            default:
                GameManager.instance.GivePoint(0, BoxTypes.Status1);
                CurrentType = BoxTypes.Status1;
                break;
        }

        // The sound is keyed by the pre-merge type name, such as "Status3".
        PlaySound(aBoxType.ToString());

        // An active GameObject named GamePanel must exist in the scene. The copies are made after
        // promotion, so this tile's copy already shows the new sprite.
        GameObject tempOtherBox = Instantiate(otherBox.gameObject, GameObject.Find("GamePanel").transform);
        GameObject tempThisBox = Instantiate(this.gameObject, GameObject.Find("GamePanel").transform);

        // With LayoutElement and CanvasGroup gone the copies are plain images, so the next lines
        // set their size explicitly from GameManager.
        Destroy(tempOtherBox.GetComponent<CanvasGroup>());
        Destroy(tempOtherBox.GetComponent<LayoutElement>());
        Destroy(tempThisBox.GetComponent<CanvasGroup>());
        Destroy(tempThisBox.GetComponent<LayoutElement>());

        tempOtherBox.GetComponent<RectTransform>().sizeDelta = new Vector2(GameManager.instance.GetBoxSizeX(), GameManager.instance.GetBoxSizeY());
        tempThisBox.GetComponent<RectTransform>().sizeDelta = new Vector2(GameManager.instance.GetBoxSizeX(), GameManager.instance.GetBoxSizeY());

        // The copies start at the parents' positions, the drop places, rather than at the tiles'
        // own transforms.
        GameObject tempOtherDropPlace = otherBox.transform.parent.gameObject;
        tempOtherBox.transform.position = tempOtherDropPlace.transform.position;

        GameObject tempThisDropPlace = transform.parent.gameObject;
        tempThisBox.transform.position = tempThisDropPlace.transform.position;

        float duration = 0.2f;
        Sequence mySequence = DOTween.Sequence();

        // Join on an empty sequence runs all three tweens at once over 0.2 s. The other copy flies
        // into this drop place at half scale while this copy punches once with elasticity 0.2.
        mySequence.Join(tempOtherBox.transform.DOMove(tempThisDropPlace.transform.position, duration));
        mySequence.Join(tempOtherBox.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), duration));
        mySequence.Join(tempThisBox.transform.DOPunchScale(new Vector3(1.1f, 1.1f, 1.1f), duration, 1, 0.2f));

        // The temporary copies are removed only after every joined tween ends.
        mySequence.OnComplete(() =>
        {
            FinishEffects(tempOtherBox, tempThisBox);
        });

        // The real neighbour is destroyed at once while its copy animates. The recheck waits the
        // same 0.2 s, so the next merge starts after this animation.
        Destroy(otherBox.gameObject);
        StartCoroutine(CheckAround(duration));
    }

    void FinishEffects(GameObject tempOtherBox, GameObject tempThisBox)
    {
        Destroy(tempOtherBox);
        Destroy(tempThisBox);
    }

    /// <summary>
    /// Type names for which this tile has already played a merge sound.
    /// </summary>
    public List<string> PlayedSounds;
    /// <summary>
    /// Which clip plays next. It starts at 1 and rises once per newly seen type.
    /// </summary>
    public int SoundSelectNumber = 1;

    public void PlaySound(string boxType)
    {
        // Example: merging Status1 first plays clip 01 and Status2 next plays clip 02, while a
        // second Status1 merge plays nothing.
        if (!PlayedSounds.Contains(boxType))
        {
            PlayedSounds.Add(boxType);
            // Values 1 to 8 select a clip, and case 4 uses the Bonus clip. From 9 on nothing
            // plays, though the number still increases.
            switch (SoundSelectNumber)
            {
                case 1:
                    Renlaro.AudioManager.instance.PlaySFX("Sounds/Rising Combo Hit 01", 0.4f);
                    break;
                case 2:
                    Renlaro.AudioManager.instance.PlaySFX("Sounds/Rising Combo Hit 02", 0.4f);
                    break;
                case 3:
                    Renlaro.AudioManager.instance.PlaySFX("Sounds/Rising Combo Hit 03", 0.4f);
                    break;
                case 4:
                    Renlaro.AudioManager.instance.PlaySFX("Sounds/Rising Combo Hit Bonus", 0.4f);
                    break;
                case 5:
                    Renlaro.AudioManager.instance.PlaySFX("Sounds/Rising Combo Hit 05", 0.4f);
                    break;
                case 6:
                    Renlaro.AudioManager.instance.PlaySFX("Sounds/Rising Combo Hit 06", 0.4f);
                    break;
                case 7:
                    Renlaro.AudioManager.instance.PlaySFX("Sounds/Rising Combo Hit 07", 0.4f);
                    break;
                case 8:
                    Renlaro.AudioManager.instance.PlaySFX("Sounds/Rising Combo Hit 08", 0.4f);
                    break;
                default:
                    break;
            }
            SoundSelectNumber++;
        }
    }
}
