// The start of the game, the host's part: the device. It turns typed commands into touches, swipes and keys
// through the engine stand-in, and tells what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The device the game runs on: one command a line.
/// </summary>
public static class Device
{
    public const string Help =
        "tap <object name>[#n]   tap the (n-th) object of that name on the screen\n" +
        "tapat <x> <y>           tap the screen at that point (pixels from the bottom left; 540 100 is outside the windows)\n" +
        "tapcell <col> <row>     tap the board cell (editor grid: 14 columns, 11 rows)\n" +
        "swipe up|down|left|right\n" +
        "key <KeyCode>           press and release a key (W, A, S, D, UpArrow, Space, M ...)\n" +
        "wait <seconds>          let the game run\n" +
        "look                    what the screen shows\n" +
        "link <message>          open the game through a deep link\n" +
        "clipboard <text>        copy text to the device's clipboard\n" +
        "quit";

    /// <summary>
    /// Runs one command and returns what it prints.
    /// </summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return string.Empty;
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "tap":
                // "name#n" picks the n-th object of that name on the screen.
                string[] nameAndIndex = rest.Split('#');
                int n = nameAndIndex.Length > 1 ? int.Parse(nameAndIndex[1]) : 1;
                GameObject target = OnScreen().Where(go => go.name == nameAndIndex[0]).Skip(n - 1).FirstOrDefault();
                if (target == null)
                    return "No " + rest + " on the screen.";
                EngineHost.Tap(target);
                return string.Empty;
            case "tapat":
                Tap(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
                return string.Empty;
            case "tapcell":
                Tap(Camera.main.WorldToScreenPoint(FieldManager.ConvertToVector3(LevelManager.ConvertCoordinate(int.Parse(words[2]), int.Parse(words[1])))));
                return string.Empty;
            case "swipe":
                Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
                Dictionary<string, Vector2> directions = new Dictionary<string, Vector2>
                {
                    { "up", Vector2.up }, { "down", -Vector2.up }, { "left", -Vector2.right }, { "right", Vector2.right }
                };
                if (!directions.ContainsKey(rest))
                    return "Swipe up, down, left or right.";
                EngineHost.Swipe(centre, centre + directions[rest] * 300);
                return string.Empty;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                EngineHost.KeyDown(key);
                EngineHost.Step();
                EngineHost.KeyUp(key);
                EngineHost.Step();
                return string.Empty;
            case "wait":
                EngineHost.Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                return string.Empty;
            case "look":
                return Look();
            case "link":
                UnityEngine.Object.FindObjectOfType<URIParser>().ParseURI(rest);
                return string.Empty;
            case "clipboard":
                UniPasteBoard.SetClipBoardString(rest);
                return string.Empty;
            default:
                return Help;
        }
    }

    private static void Tap(Vector2 screenPoint)
    {
        EngineHost.TouchBegin(screenPoint);
        EngineHost.Step();
        EngineHost.TouchEnd();
        EngineHost.Step();
    }

    /// <summary>
    /// The GUI labels; in the game the stage, the open windows, the signs, the texts on the screen, the board of a
    /// level and the sounds playing, in a developers' test scene the objects on the screen and where they are.
    /// </summary>
    public static string Look()
    {
        StringBuilder screen = new StringBuilder();
        foreach (string label in EngineHost.GuiLabels)
            screen.AppendLine("label: " + label);
        if (UnityEngine.Object.FindObjectOfType<Master>() == null)
        {
            foreach (GameObject go in OnScreen().Where(go => go.GetComponent<Renderer>() != null))
                screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} at ({1:0.00}, {2:0.00}, {3:0.00})", go.name, go.transform.position.x, go.transform.position.y, go.transform.position.z));
            return screen.Length > 0 ? screen.ToString() : "The screen shows nothing.";
        }
        screen.AppendLine("stage: " + Master.Stage);
        screen.AppendLine("windows: " + string.Join(", ", BaseWindow.activeWindows.Select(window => window.name).Reverse()));
        screen.AppendLine("buttons: " + string.Join(", ", OnScreen().Where(IsButton).Select(go => go.name).Distinct()));
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.enabled && !string.IsNullOrEmpty(text.text) && IsOnScreen(text.gameObject))
                screen.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " / "));
        foreach (LevelPreview preview in UnityEngine.Object.FindObjectsOfType<LevelPreview>())
            if (preview.level != null && IsOnScreen(preview.gameObject))
                screen.AppendLine("  " + preview.name + ": level " + preview.level.Id + (preview.locked ? " (locked)" : string.Empty));
        if (Master.Stage == Stage.Level || Master.Stage == Stage.LevelEditor)
            screen.Append(Board());
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            if (source.isPlaying)
                screen.AppendLine("sound: " + source.name + " at volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture));
        return screen.ToString();
    }

    /// <summary>
    /// The board as the grid of the level strings: d plain, i ice, s start, e end, p place, w switch, # the crate,
    /// g the ghost crate of a hint.
    /// </summary>
    private static string Board()
    {
        FieldManager fields = CharacterManager.instance.fieldManager;
        List<Vector2> crate = Footprint(CharacterManager.instance.character);
        List<Vector2> ghost = Footprint(UnityEngine.Object.FindObjectsOfType<AICrate>().FirstOrDefault(ai => ai.transform.parent == LevelManager.instance.levelParent));
        StringBuilder board = new StringBuilder();
        for (int row = 0; row < 11; row++)
        {
            board.Append("  |");
            for (int col = 0; col < 14; col++)
            {
                Vector2 position = LevelManager.ConvertCoordinate(row, col);
                Field field = fields.GetField(position);
                if (crate.Contains(position))
                    board.Append('#');
                else if (ghost.Contains(position))
                    board.Append('g');
                else if (field == null || !field.transform.gameObject.activeInHierarchy)
                    board.Append(' ');
                else
                    board.Append(LevelManager.ConvertString(field.type));
            }
            board.AppendLine("|");
        }
        return board.ToString();
    }

    private static List<Vector2> Footprint(BaseCharacter crate)
    {
        if (crate == null || !crate.gameObject.activeInHierarchy)
            return new List<Vector2>();
        return (List<Vector2>)typeof(BaseCharacter).GetField("position", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(crate);
    }

    private static IEnumerable<GameObject> OnScreen()
    {
        return EngineHost.SceneObjects.Where(go => go.activeInHierarchy && IsOnScreen(go));
    }

    /// <summary>
    /// Something to tap: it has a collider, and it is not a tile or the area around the windows.
    /// </summary>
    private static bool IsButton(GameObject go)
    {
        Collider collider = go.GetComponent<Collider>();
        return collider != null && collider.enabled && go.name != "Field(Clone)" && go != WindowManager.instance.cancelArea;
    }

    /// <summary>
    /// In front of the main camera; with no camera nothing is drawn.
    /// </summary>
    private static bool IsOnScreen(GameObject go)
    {
        if (Camera.main == null)
            return false;
        Vector3 point = Camera.main.WorldToScreenPoint(go.transform.position);
        return point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height;
    }
}
