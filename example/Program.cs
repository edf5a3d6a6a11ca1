// Starts the game as the player would and reads commands, one a line:
// tap | click PATH | wait SECONDS | show. At the end of input it saves PlayerPrefs.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Scenes.Register has to run first: it adds the "logo" and "game" builders to Host under
        // those names, along with the assets the scripts load.
        Scenes.Register();
        Host.LoadScene("logo");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line splits into at most two words, so a path after "click" keeps any inner
            // spaces. A blank line gives no words at all, which makes command null, and that line
            // is passed over without a message.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string command = words.FirstOrDefault(), argument = words.ElementAtOrDefault(1);
            if (command == "tap")
            {
                Host.Press();
                Host.Frame();
            }
            else if (command == "click" && argument != null)
            {
                // Click returns null only when the button was pressed, so ?? prints the
                // confirmation in that case and the refusal text otherwise.
                Console.WriteLine(Click(argument) ?? "clicked " + argument);
            }
            else if (command == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                Host.Run(seconds);
            }
            else if (command == "show")
            {
                Console.Write(Show());
            }
            else if (command != null)
            {
                Console.WriteLine("unknown command: " + line.Trim() + " (tap, click PATH, wait SECONDS, show)");
            }
        }
        // Preferences changed during the run reach the file only here, once input ends.
        PlayerPrefs.Save();
    }

    /// <summary>Presses the button at path under the Canvas (a number picks a child by index); says why when it can't.</summary>
    public static string Click(string path)
    {
        Transform canvas = UnityEngine.Object.FindObjectOfType<Canvas>().transform, t = canvas;
        foreach (var part in path.Split('/'))
        {
            // Each part that parses as a number picks a child by index, for example "0/1" is the
            // second child of the first child. Any other part is looked up by name, so a name made
            // only of digits can't be reached. An index past childCount, or a name not found,
            // makes t null, and it stays null through the remaining parts.
            t = t == null ? null : int.TryParse(part, out int i) ? (i < t.childCount ? t.GetChild(i) : null) : t.Find(part);
        }
        if (t == null || t.GetComponent<Button>() == null)
        {
            return "no button at " + path;
        }
        // The walk checks the button itself and each ancestor, stopping below the Canvas. An
        // inactive object, or a CanvasGroup with interactable off, anywhere on that chain refuses
        // the click, as happens with buttons under deathBg while it is hidden.
        for (var p = t; p != canvas; p = p.parent)
        {
            if (!p.gameObject.activeSelf)
            {
                return "refused: " + p.gameObject.name + " is inactive";
            }
            if (p.GetComponent<CanvasGroup>() is CanvasGroup group && !group.interactable)
            {
                return "refused: " + p.gameObject.name + " is not interactable";
            }
        }
        // onClick is invoked directly, with no pointer event.
        t.GetComponent<Button>().onClick.Invoke();
        return null;
    }

    /// <summary>The screen: each active object under the Canvas, the GUI labels, and the ball.</summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        Transform canvas = UnityEngine.Object.FindObjectOfType<Canvas>().transform;
        // Only the Canvas's direct children start a path here. Print walks their subtrees and
        // gives each line the same slash-joined names that Click accepts.
        for (int i = 0; i < canvas.childCount; i++)
        {
            Print(screen, canvas.GetChild(i), canvas.GetChild(i).gameObject.name);
        }
        // A label may be null or span several lines; each non-empty line prints as a separate
        // "gui:" entry.
        foreach (var label in Host.Labels.SelectMany(l => (l ?? "").Split('\n')).Where(l => l != ""))
        {
            screen.AppendLine("gui: " + label);
        }
        var player = Manager.instance == null ? null : Manager.instance.player;
        if (player != null)
        {
            // The ray looks down from the ball for 100 units and names the material of the first
            // hit. It assumes the collider's object also has a MeshRenderer, as the unit pieces
            // built in Scenes do.
            screen.AppendLine(!player.gameObject.activeSelf ? "ball: in pieces"
                : "ball: y " + player.transform.position.y.ToString("0.00", CultureInfo.InvariantCulture) + ", below: "
                + (Physics.Raycast(player.transform.position, Vector3.down, out RaycastHit hit, 100) ? hit.transform.GetComponent<MeshRenderer>().material.name : "nothing"));
        }
        return screen.ToString();
    }

    static void Print(StringBuilder screen, Transform t, string path)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        // Text wins over Slider, and Slider over Image. An Image prints only if it has a sprite,
        // with "faded" added when its alpha is below 1.
        string value = t.GetComponent<Text>() is Text text ? " \"" + text.text + "\""
            : t.GetComponent<Slider>() is Slider slider ? " " + slider.value.ToString("0.00", CultureInfo.InvariantCulture)
            : t.GetComponent<Image>() is Image image && image.sprite != null ? " [" + image.sprite.name + (image.color.a < 1 ? ", faded" : "") + "]" : "";
        screen.AppendLine(path + value);
        for (int i = 0; i < t.childCount; i++)
        {
            Print(screen, t.GetChild(i), path + "/" + t.GetChild(i).gameObject.name);
        }
    }
}
