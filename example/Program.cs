// The start: builds the scene, loads it in the engine stand-in and runs it from typed commands
// (shared/DESIGN.md, "The scene and the commands").
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Scene.Start builds the scene and runs its first second. The quit flag is checked before each
    /// read, so once Engine.QuitRequested is set no further line is read. The loop also ends when
    /// input runs out.
    /// </summary>
    public static void Main()
    {
        Scene.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Execute(line, Console.Out);
    }

    /// <summary>Runs one typed command; click, tap, back, offline and online are followed by a frame.</summary>
    public static void Execute(string line, TextWriter output)
    {
        // Runs of spaces split as one. A blank line gives no words, so FirstOrDefault is null and
        // the null case returns without a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click":
                // The count defaults to 1. A third word that isn't an integer prints the help
                // instead, and any words after the third are ignored.
                int n = 1;
                if (words.Length > 2 && !int.TryParse(words[2], out n))
                    goto default;
                // With no name, or when Click finds nothing, the message repeats the line after
                // its first five characters (the word click). A frame still runs afterwards.
                if (words.Length < 2 || !Click(words[1], n))
                    output.WriteLine("no button to click: " + line.Substring(5).Trim());
                break;
            case "tap":
                // The tap lands at the centre of the screen, for example (540, 960) on a 1080 by
                // 1920 screen.
                Engine.Touch(new Vector2(Screen.width / 2f, Screen.height / 2f));
                break;
            case "back":
                Engine.Key(KeyCode.Escape);
                break;
            case "wait":
                // The invariant culture makes 0.5 parse the same under any system locale. Wait
                // advances time through Engine.Run itself and returns before the extra frame.
                if (words.Length < 2 || !float.TryParse(words[1], System.Globalization.CultureInfo.InvariantCulture, out float seconds))
                    goto default;
                Engine.Run(seconds);
                return;
            case "offline":
            case "online":
                // Both words share one case, and only online sets Engine.Online to true.
                Engine.Online = words[0] == "online";
                break;
            case "screen":
                PrintScreen(output);
                return;
            case "quit":
                Application.Quit();
                return;
            case null:
                return;
            default:
                output.WriteLine("commands: click NAME [N], tap, back, wait SECONDS, offline, online, screen, quit");
                return;
        }
        // Only break reaches this line, so click, tap, back, offline and online each show their
        // effect within one frame.
        Engine.Frame();
    }

    // The Nth active button or toggle of that name, if it takes clicks (interactable, under no blocking CanvasGroup).
    static bool Click(string name, int n)
    {
        // Only objects with a Selectable count, in the order Engine.Find yields them. Skip(n - 1)
        // picks the Nth, so click Back 2 takes the second Back; an n of 0 or less skips nothing
        // and takes the first.
        GameObject target = Engine.Find(name).Where(g => g.GetComponent<Selectable>() != null).Skip(n - 1).FirstOrDefault();
        if (target == null || !target.GetComponent<Selectable>().interactable)
            return false;
        // Walks from the target up to its root. A CanvasGroup anywhere on that path with
        // blocksRaycasts off refuses the click, as the group on Main does for every screen under
        // it.
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.blocksRaycasts)
                return false;
        }
        // A toggle flips its isOn; otherwise the Button's onClick listeners are invoked.
        if (target.GetComponent<Toggle>() is Toggle toggle)
            toggle.isOn = !toggle.isOn;
        else
            target.GetComponent<Button>().onClick.Invoke();
        return true;
    }

    /// <summary>
    /// Writes one line for each visible text, enabled button, enabled toggle and shown sprite, so
    /// one object can give several lines. Gift, for example, prints its button line and then a
    /// sprite line for its own Image.
    /// </summary>
    static void PrintScreen(TextWriter output)
    {
        foreach (GameObject g in Engine.Objects())
        {
            // Texts that are disabled or fully transparent (alpha 0) are left out, such as a faded
            // PlusFive.
            if (g.GetComponent<TMP_Text>() is TMP_Text text && text.enabled && text.color.a > 0)
                output.WriteLine(g.name + ": " + text.text);
            if (g.GetComponent<Button>() is Button button && button.enabled)
                output.WriteLine(button.interactable ? "[" + g.name + "]" : "[" + g.name + " disabled]");
            if (g.GetComponent<Toggle>() is Toggle toggle && toggle.enabled)
                output.WriteLine("[" + g.name + (toggle.isOn ? " on]" : " off]"));
            // An enabled SpriteRenderer's sprite is used, otherwise an enabled Image's. Positions
            // are world x and y with at most one decimal in the invariant culture, so a Face at
            // (-7, 2.31) prints -7 2.3.
            Sprite sprite = g.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.enabled ? r.sprite
                : g.GetComponent<Image>() is Image i && i.enabled ? i.sprite : null;
            if (sprite != null)
                output.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2:0.#} {3:0.#}",
                    g.name, sprite.name, g.transform.position.x, g.transform.position.y));
        }
    }
}
