// The host: does Unity's part for the game. It loads the scenes, runs the steps, and turns the
// commands typed on standard input into input, UI clicks and contacts (README.md lists them).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Host
{
    /// <summary>
    /// Start builds the first scene before any command is read; reading stops at the end of input
    /// or when Execute returns false.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null && Execute(line, Console.Out))
        {
        }
    }

    // Loads scene 0, as the game's start does.
    public static void Start()
    {
        // LoadScene only records an index, and the scene is built from this list when the step
        // ends, so the list has to be set first.
        Engine.scenes = Scenes.All;
        SceneManager.LoadScene(0);
        // Ending the step builds scene 0 and sends Awake and Start, so the first command already
        // finds the menu objects.
        Engine.EndStep();
    }

    // Runs one command line; false once the host ends.
    public static bool Execute(string line, TextWriter output)
    {
        string rest = line.Trim();
        string command = Next(ref rest);
        GameObject target, other;
        switch (command)
        {
            case "":
                break;
            case "quit":
                return false;
            case "wait":
                // Seconds become steps of Time.deltaTime, rounded: "wait 1" runs 1 / 0.02 = 50
                // steps, while "wait 0.005" rounds 0.25 to 0 and runs none. The loop stops early
                // once the game asks to quit.
                for (int steps = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Time.deltaTime); steps > 0 && !Application.quitRequested; steps--)
                    Engine.Step();
                break;
            case "press":
            case "release":
                // Only the Jump button, the two sides of the Horizontal axis and names that parse
                // as a KeyCode are accepted; anything else is reported and never reaches Input.
                if (rest is not ("Jump" or "Left" or "Right") && !Enum.TryParse<KeyCode>(rest, out _))
                    output.WriteLine("unknown input " + rest);
                else if (command == "press")
                    Input.Press(rest);
                else
                    Input.Release(rest);
                break;
            case "show":
                output.WriteLine("scene " + SceneManager.GetActiveScene().name);
                // Only parentless objects start a tree, since Show prints each child under its
                // parent.
                foreach (GameObject root in Engine.Loaded().Where(o => o.transform.parent is null).ToList())
                    Show(root, "", output);
                break;
            case "type" when (target = Find(ref rest, output)) != null:
                TMP_InputField field = target.GetComponent<TMP_InputField>();
                // Everything after the object name, spaces included, becomes the text; onEndEdit
                // then gets it as if typing had ended.
                field.text = rest;
                field.onEndEdit.Invoke(rest);
                break;
            case "pick" when (target = Find(ref rest, output)) != null:
                target.GetComponent<TMP_Dropdown>().value = int.Parse(rest);
                break;
            case "click" when (target = Find(ref rest, output)) != null:
                string method = Next(ref rest);
                // ToList makes Send run on every behaviour before Contains checks, so each
                // behaviour with the method is called, not just the first.
                if (!target.GetComponents<MonoBehaviour>().Select(b => Engine.Send(b, method)).ToList().Contains(true))
                    output.WriteLine($"unknown method {method} on {target.name}");
                break;
            case "hit" when (target = Find(ref rest, output)) != null && (other = Find(ref rest, output)) != null:
                if (!Physics2D.GetIgnoreLayerCollision(target.layer, other.layer))
                {
                    SendAll(target, "OnCollisionEnter2D", new Collision2D(other));
                    SendAll(other, "OnCollisionEnter2D", new Collision2D(target));
                }
                break;
            case "enter" when (target = Find(ref rest, output)) != null && (other = Find(ref rest, output)) != null:
                if (!Physics2D.GetIgnoreLayerCollision(target.layer, other.layer))
                    SendAll(other, "OnTriggerEnter2D", new Collider2D(target));
                break;
            // Reached only when a when clause above failed on a missing object; Find has already
            // printed the name, so nothing more is said.
            case "type" or "pick" or "click" or "hit" or "enter":
                break;
            default:
                output.WriteLine("unknown command " + command);
                break;
        }
        // Every command ends a step, so destroys, scene loads and the Start of new behaviours take
        // effect before the next line is read.
        Engine.EndStep();
        return !Application.quitRequested;
    }

    // The next word, or a name in double quotes; the rest of the line stays in rest.
    static string Next(ref string rest)
    {
        // A name opened by a double quote runs to the next quote, and anything else runs to the
        // next space. For "Brick 1" Ball the closing quote is at 8, the word is Brick 1 and rest
        // becomes Ball.
        int end = rest.StartsWith('"') ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
        if (end < 0)
            end = rest.Length;
        string word = rest.Substring(0, end).Trim('"');
        rest = rest.Substring(Math.Min(end + 1, rest.Length)).TrimStart();
        return word;
    }

    static GameObject Find(ref string rest, TextWriter output)
    {
        string name = Next(ref rest);
        GameObject found = GameObject.Find(name);
        if (found == null)
            output.WriteLine("unknown object " + name);
        return found;
    }

    static void SendAll(GameObject target, string message, object argument)
    {
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
            Engine.Send(behaviour, message, argument);
    }

    // One line an active object: name, position, and the text, sprite or playing video it shows.
    static void Show(GameObject obj, string indent, TextWriter output)
    {
        if (!obj.activeSelf)
            return;
        string text = obj.GetComponent<Text>()?.text ?? obj.GetComponent<TMP_InputField>()?.text ?? obj.GetComponent<TextMeshProUGUI>()?.text;
        Sprite sprite = obj.GetComponent<SpriteRenderer>()?.sprite;
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}{1} ({2:0.##}, {3:0.##}){4}{5}{6}", indent, obj.name,
            obj.transform.position.x + 0f, obj.transform.position.y + 0f,
            text == null ? "" : $" \"{text.Replace("\n", "\\n")}\"",
            sprite == null ? "" : " sprite " + sprite.name,
            obj.GetComponent<VideoPlayer>()?.isPlaying == true ? " video playing" : ""));
        foreach (Transform child in obj.transform)
            Show(child.gameObject, indent + "  ", output);
    }
}
