/*
 * Drives the game from typed text. Main loads the scene and passes each input line to Run,
 * printing its result or the exception message. Run turns a command into pointer moves, clicks or
 * button calls, steps Engine frames until coroutines finish, then returns View, a text picture of
 * the grid, units, arrow, on-screen UI and music. Find and View share UIObjects, so a command can
 * reach only what the view lists.
 */
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: loads the scene, then reads typed commands, runs the frames each needs and prints
/// what the screen shows.
/// </summary>
public static class Commands
{
    const string Usage = "commands: click X Y | click | rclick | mclick | hover X Y | hover NAME | press NAME";

    public static void Main()
    {
        Scene.Load();
        // An empty command runs the first frames, so Start and the opening coroutines have acted
        // before anything prints.
        Console.Write(Run(""));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Console.Write(Run(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    /// <summary>
    /// Carries out one command, runs the frame loop until no coroutine is left and returns the view.
    /// An empty line only runs the frames.
    /// </summary>
    public static string Run(string line)
    {
        // RemoveEmptyEntries makes repeated spaces harmless and turns a blank line into no words,
        // which FirstOrDefault reports as null.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var name = string.Join(" ", words.Skip(1));
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "click" when words.Length == 1:
            case "rclick" when words.Length == 1:
            case "mclick" when words.Length == 1:
                Input.Click(Array.IndexOf(new[] { "click", "rclick", "mclick" }, words[0]));
                break;
            // PointAtTile moves the pointer as a side effect and returns false for anything but
            // two integers, so "click 1" falls through to the unreadable answer.
            case "click" when PointAtTile(words):
                Input.Click(0);
                break;
            case "hover" when PointAtTile(words):
                break;
            case "hover" when Find(name) != null:
                EventSystem.MovePointerOnto(Find(name));
                break;
            case "press" when Find(name)?.GetComponent<Button>() is Button button:
                if (!button.interactable) return name + " is greyed\n";
                EventSystem.MovePointerOnto(button.gameObject);
                button.onClick.Invoke();
                break;
            case "hover":
            case "press":
                return "no " + name + " on screen\n";
            default:
                return "cannot read \"" + line + "\"; " + Usage + "\n";
        }
        // Two frames always run; after that, frames go on while any coroutine is alive, up to
        // 3000, which is 150 seconds of game time at 0.05 seconds a frame.
        for (int frame = 0; frame < 2 || (Engine.RunningCoroutines > 0 && frame < 3000); frame++)
        {
            Engine.Frame();
        }
        return View();
    }

    static bool PointAtTile(string[] words)
    {
        if (words.Length != 3 || !int.TryParse(words[1], out int x) || !int.TryParse(words[2], out int y)) return false;
        var grid = BattleGrid.Instance;
        // Tile (x, y) is taken to lie at the grid origin plus step times x and y, and the camera
        // maps screen (x, y) to world (x, z): with step 1.1, tile (3, 2) is at 3.3, 2.2 from the
        // origin.
        float step = grid.scale + grid.tileSpacing;
        // The pointer is taken off any UI object, since the frame loop raycasts to tiles only when
        // none is under it.
        EventSystem.MovePointerOnto(null);
        Input.mousePosition = new Vector3(grid.transform.position.x + step * x, grid.transform.position.z + step * y, 0);
        return true;
    }

    /// <summary>The UI object of that name that is on screen.</summary>
    static GameObject Find(string name) => UIObjects().FirstOrDefault(go => go.name == name);

    // The shown objects under the canvas, in the order they are drawn. A shown panel with a
    // CanvasGroup (the main menu, the narrative) covers the screen: what is drawn before it is hidden.
    static GameObject[] UIObjects()
    {
        var shown = MenuManager.Instance.GetComponentsInChildren<Transform>(false).Select(t => t.gameObject).Where(Shown).ToArray();
        var cover = shown.LastOrDefault(go => go.GetComponent<CanvasGroup>() != null);
        return shown.SkipWhile(go => cover != null && go != cover).ToArray();
    }

    // Active, and under no CanvasGroup at alpha 0.
    static bool Shown(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        // The walk goes up to the root, so alpha 0 on any ancestor group hides the object.
        for (var t = go.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return false;
        }
        return true;
    }

    public static string View()
    {
        var view = new StringBuilder();
        var grid = BattleGrid.Instance;
        var battle = BattleManager.Instance;
        // Units without a tile or with a disabled sprite are left off both the grid and the list
        // below.
        var units = battle.units.Where(u => u && u.currentTile && u.sprite.enabled).ToList();
        view.AppendLine("   " + string.Concat(Enumerable.Range(0, grid.gridSize.x).Select(x => x.ToString().PadRight(3))));
        // Rows print from the highest y down, so higher y appears higher on screen.
        for (int y = grid.gridSize.y - 1; y >= 0; y--)
        {
            view.Append(y.ToString().PadRight(3));
            for (int x = 0; x < grid.gridSize.x; x++)
            {
                var tile = grid.grid[x, y];
                var unit = units.FirstOrDefault(u => u.currentTile == tile);
                // Each cell is the tile's colour initial, '.' for white or '#' when not walkable,
                // then the unit letter or a blank, then a space.
                view.Append(tile.isWalkable ? ColorCode(tile.GetComponent<SpriteRenderer>().color) : '#');
                view.Append(unit == null ? ' ' : Letter(unit)).Append(' ');
            }
            view.AppendLine();
        }
        foreach (var unit in units)
        {
            view.AppendLine(Letter(unit) + " " + unit.unitClassData.name + (unit.isEnemy ? " enemy " : " player ") + unit.currentHealth + "/" + unit.maxHealth
                + " at " + unit.currentTile.gridPos.x + "," + unit.currentTile.gridPos.y + (unit == battle.currentUnit ? "  <- turn" : ""));
        }
        if (battle.rectangle.enabled)
        {
            float step = grid.scale + grid.tileSpacing;
            // Points are turned back into tile coordinates by dividing by the step and rounding,
            // so x 3.3 with step 1.1 prints 3; world z gives the second number.
            view.AppendLine("Arrow: " + string.Join(" > ", battle.polyline.points.Select(p => Math.Round(p.x / step) + "," + Math.Round(p.z / step))));
        }
        foreach (var go in UIObjects())
        {
            AppendUI(view, go);
        }
        var music = MusicManager.Instance.audioSource;
        if (music.isPlaying) view.AppendLine("Music: " + music.clip.name + ", volume " + music.volume.ToString("0.00"));
        return view.AppendLine().ToString();
    }

    static void AppendUI(StringBuilder view, GameObject go)
    {
        var text = go.GetComponent<TextMeshProUGUI>();
        // Text with alpha 0 or no content is skipped, and line breaks become " / " to keep each
        // entry on one line.
        if (text != null && text.alpha > 0f && text.text != "") view.AppendLine(go.name + ": " + text.text.Replace("\n", " / "));
        var button = go.GetComponent<Button>();
        if (button != null) view.AppendLine("[" + go.name + "]" + (button.interactable ? "" : " greyed"));
        var slider = go.GetComponent<Slider>();
        if (slider != null) view.AppendLine(go.name + ": " + slider.value.ToString("0.00"));
        var image = go.GetComponent<Image>();
        if (image != null) view.AppendLine(go.name + ": " + ColorName(image.color));
    }

    static char Letter(Unit unit) => unit.isEnemy ? char.ToLower(unit.unitClassData.name[0]) : char.ToUpper(unit.unitClassData.name[0]);

    static char ColorCode(Color color) => ColorName(color) == "white" ? '.' : ColorName(color)[0];

    static string ColorName(Color color)
    {
        // Matches are exact, so any other colour prints as rgb values to two decimals.
        if (color == Color.white) return "white";
        if (color == Color.red) return "red";
        if (color == Color.green) return "green";
        if (color == Color.blue) return "blue";
        if (color == Color.yellow) return "yellow";
        return "rgb " + color.r.ToString("0.00") + " " + color.g.ToString("0.00") + " " + color.b.ToString("0.00");
    }
}
