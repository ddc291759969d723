/*
 * Runs a line-based command loop over standard input and turns each command into engine input or a
 * text snapshot of the screen. Main registers the scenes first, skips blank lines and lines
 * starting with "#", echoes each command and passes its words to Run. Run maps the command word to
 * EngineHost calls, using Scenes.Find to resolve object names. Screen builds the snapshot from
 * visible texts, bars, Shops/Killer/Parkour state and a final status line. An exception from any
 * command is printed and the loop goes on to the next line.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does Unity's part: reads one command a line and drives the engine with it.
//   load NAME | frames N | key KEY down|up | tap X Y (world point) | press NAME (held) | move NAME | release [NAME] | click NAME | show
public static class Program
{
    public static void Main()
    {
        // Registers the scene names that "load" later passes to SceneManager.LoadScene, so it has
        // to run before the first command.
        Scenes.Register();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries keeps repeated spaces from producing empty words, so "frames
            // 10" still splits into ["frames", "10"].
            string[] args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0 || args[0].StartsWith("#"))
            {
                continue;
            }
            // The echo comes before Run so that each command's output appears under its own "> "
            // line.
            Console.WriteLine("> " + line.Trim());
            // A missing word (for example "frames" with no count) or a parse failure throws here,
            // gets printed, and does not stop the loop.
            try
            {
                Run(args);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e);
            }
        }
    }

    static void Run(string[] args)
    {
        switch (args[0])
        {
            case "load":
                Scenes.Load(args[1]);
                break;
            case "frames":
                EngineHost.Frames(int.Parse(args[1]));
                break;
            case "key":
                // The key name is matched without case, so "space" works; any word other than
                // exactly "down" counts as a release.
                EngineHost.SetKey(Enum.Parse<KeyCode>(args[1], true), args[2] == "down");
                break;
            case "tap":
                // The tap point is given in world units and projected through the main camera at z
                // = 0 into a screen position; no target object is passed.
                EngineHost.Press(Camera.main.WorldToScreenPoint(new Vector3(Number(args[1]), Number(args[2]), 0f)));
                break;
            case "release":
                // With a name, the found object is passed, or null if nothing active has that
                // name; without a name, null is passed.
                EngineHost.Release(args.Length > 1 ? Scenes.Find(args[1]) : null);
                break;
            case "move":
                GameObject over = Scenes.Find(args[1]);
                // A missing object tests false, so the move happens at the current mouse position
                // with a null target.
                EngineHost.Move(over ? over.transform.position : Input.mousePosition, over);
                break;
            case "click":
            case "press":
                GameObject target = Scenes.Find(args[1]);
                if (target && args[0] == "press")
                {
                    EngineHost.Press(Input.mousePosition, target);
                }
                else if (target)
                {
                    EngineHost.Click(target);
                }
                else
                {
                    Console.WriteLine("Error: no active object named '" + args[1] + "'");
                }
                break;
            case "show":
                Console.Write(Screen());
                break;
            default:
                Console.WriteLine("Error: unknown command '" + string.Join(" ", args) + "'");
                break;
        }
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same way whatever the machine's locale is.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // What a player sees: visible texts (a button's label as [button]), the bars, and the game status.
    public static string Screen()
    {
        string screen = "";
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "" && Scenes.Visible(t)))
        {
            // A Text named "label" is reported by its parent's name in brackets, so a label "Play"
            // under a button "play" prints "  [play] Play".
            string name = text.name == "label" ? "[" + text.transform.parent.name + "]" : text.name + ":";
            // Line breaks inside a text become " / " so that each text stays on one output line.
            screen += "  " + name + " " + text.text.Replace("\n", " / ") + "\n";
        }
        CanvasManager canvas = CanvasManager.instance;
        // The health bar is reported only while the in-game canvas is active in the hierarchy.
        if (canvas && canvas.inGameCanvasController.gameObject.activeInHierarchy)
        {
            screen += "  bar health: " + Build.F(canvas.inGameCanvasController.healthBarValue) + "\n";
        }
        foreach (OutfitBarPropertyDisplayer bar in UnityEngine.Object.FindObjectsOfType<OutfitBarPropertyDisplayer>().Where(Scenes.Visible))
        {
            screen += "  bar " + bar.name + ": " + Build.F(bar.value) + "\n";
        }
        screen += Shops.Show() + Killer.Show() + Parkour.Show();
        GameControllerBase gc = GameControllerBase.instance;
        StickmanPlayer player = StickmanPlayer.instance;
        // The state, result and lives appear only when a game controller exists, and health only
        // when a player exists; scene and money are always printed.
        return screen + "status: scene=" + SceneManager.GetActiveScene().name
            + (gc ? " state=" + gc.GetGameState() + " result=" + gc.GetGameResult() + " lives=" + gc.playerLifesCount + "/" + gc.maxPlayerLifesCount : "")
            + " money=" + SinglentonMonoBehaviour<GameData>.instance.money
            + (player ? " health=" + Build.F(player.health) : "") + "\n";
    }
}
