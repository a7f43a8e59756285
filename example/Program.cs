/*
 * Drives the game from text. Main builds the scene, then for each non-blank input line runs a
 * command, runs frames and prints the screen. Command parses a drag, a click or a wait, and Drag
 * and Run advance the engine by frames of 1/60 s. Show, with Shown and Under, turns the scene's
 * objects into text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: builds GameScreen, then reads commands from standard input, one a line. After each
/// command it runs frames of 1/60 s for one second and prints the screen.
/// </summary>
public static class Program
{
    public const string Usage = "usage: drag X1 Y1 X2 Y2 | click NAME | wait SECONDS";
    const float FrameTime = 1f / 60;

    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            // The optional first argument goes to PlayerPrefs.Load before the scene is built, so
            // saved settings are in place at start.
            PlayerPrefs.Load(args[0]);
        }
        GameScreen.Start();
        Run(1);
        Console.Write(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            // A rejected line prints the usage, and frames are not run, nothing is saved and the
            // screen is not printed.
            if (!Command(line))
            {
                Console.WriteLine(Usage);
                continue;
            }
            Run(1);
            PlayerPrefs.Save();
            Console.Write(Show());
        }
    }

    /// <summary>Carries out one command; false for an unknown command or a bad number.</summary>
    public static bool Command(string line)
    {
        // Splits at the first space only, so a click keeps a name with spaces whole, as in click
        // Main Camera.
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        float[] numbers = Numbers(rest);
        switch (words[0])
        {
            case "drag":
                if (numbers == null || numbers.Length != 4)
                {
                    return false;
                }
                Drag(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[2], numbers[3]));
                return true;
            case "click":
                if (rest.Length == 0)
                {
                    return false;
                }
                // A click that finds nothing to press still counts as done, so frames still run
                // and the screen still prints.
                if (!InputModule.Click(GameObject.Find(rest)))
                {
                    Console.WriteLine("no active, clickable button " + rest);
                }
                return true;
            case "wait":
                // An empty rest gives an empty array, so a wait with no number fails the length
                // test.
                if (numbers == null || numbers.Length != 1 || numbers[0] < 0)
                {
                    return false;
                }
                Run(numbers[0]);
                return true;
            default:
                return false;
        }
    }

    static float[] Numbers(string text)
    {
        // Runs of spaces are skipped, and the invariant culture keeps the decimal point a dot on
        // any machine. A single bad word turns the whole result into null.
        string[] words = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = new float[words.Length];
        for (int i = 0; i < words.Length; i++)
        {
            if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
            {
                return null;
            }
        }
        return numbers;
    }

    /// <summary>Presses at from, moves in ten steps of a frame each to to, and releases there.</summary>
    public static void Drag(Vector2 from, Vector2 to)
    {
        InputModule.Press(from);
        // Each step runs a frame and then moves a tenth further, so the first frame still sees the
        // pointer at from. From 0,0 to 100,200, step 3 moves to 30,60.
        for (int step = 1; step <= 10; step++)
        {
            Engine.Frame(FrameTime);
            InputModule.Move(new Vector2(from.x + (to.x - from.x) * step / 10, from.y + (to.y - from.y) * step / 10));
        }
        InputModule.Release();
    }

    /// <summary>Runs frames of 1/60 s for that many seconds.</summary>
    public static void Run(float seconds)
    {
        // Rounds seconds times 60 to a frame count: 1 gives 60 frames, 0.01 gives 1, and 0.005
        // gives none.
        for (int frame = 0; frame < Math.Round(seconds / FrameTime); frame++)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>The board, the next tile, then what else shows on the screen, and the open panels.</summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder("scene " + Engine.SceneName + "\n");
        GameObject board = GameObject.Find("Board");
        GameObject creator = GameObject.Find("BoxCreator");
        GameObject holder = GameObject.Find("NewBoxHolder");
        List<string> panels = new List<string>();
        // Cells print four to a line, each right-aligned in 8 characters, with a dot for an empty
        // cell. The grid is skipped when no Board exists.
        for (int cell = 0; board && cell < 16; cell++)
        {
            Box box = board.transform.GetChild(cell).GetComponentInChildren<Box>();
            screen.Append(string.Format("{0,8}", box ? Shown(box.gameObject) : "."));
            screen.Append(cell % 4 == 3 ? "\n" : "");
        }
        if (creator)
        {
            Box next = creator.GetComponentInChildren<Box>();
            screen.Append("next: " + (next ? Shown(next.gameObject) : "-") + "\n");
        }
        foreach (GameObject go in Engine.SceneObjects())
        {
            if (go.name.StartsWith("Panel") && go.transform.parent == null)
            {
                panels.Add(go.name);
            }
            // Tiles were printed above, so everything under the board or the holder, including the
            // objects themselves, is skipped.
            if (Under(go, board) || Under(go, holder))
            {
                continue;
            }
            string shown = Shown(go);
            Button button = go.GetComponent<Button>();
            if (button && !button.interactable)
            {
                shown += " (can't be clicked)";
            }
            if (go.transform.localScale.x != 1)
            {
                shown += string.Format(CultureInfo.InvariantCulture, " (scale {0:0.00})", go.transform.localScale.x);
            }
            if (go.transform.localEulerAngles.z % 360 != 0)
            {
                shown += string.Format(CultureInfo.InvariantCulture, " (turned {0:0})", go.transform.localEulerAngles.z % 360);
            }
            // Prints only objects that show something or have a Button. Trim drops the leading
            // space left when only a scale or turn note was added.
            if (shown.Length > 0 || button)
            {
                screen.Append(go.name + (shown.Trim().Length > 0 ? ": " + shown.Trim() : "") + "\n");
            }
        }
        screen.Append("open: " + (panels.Count > 0 ? string.Join(", ", panels) : "-") + "\n");
        return screen.ToString();
    }

    static string Shown(GameObject go)
    {
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        if (text)
        {
            // Text wins over an image, and line breaks print as " / ", as in Change Control Mode /
            // MODE A.
            return text.text.Replace("\n", " / ");
        }
        return image && image.sprite ? image.sprite.name : "";
    }

    static bool Under(GameObject go, GameObject root)
    {
        for (Transform t = go.transform; root && t; t = t.parent)
        {
            if (t.gameObject == root)
            {
                return true;
            }
        }
        return false;
    }
}
