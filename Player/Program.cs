// The start: boots the game as Unity's player would, under the engine stand-in of stubs/, and
// reads typed commands (screen, click PATH, drag PATH DX DY, wait SECONDS, quit) on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GamePlayer
{
    /// <summary>Registers the scenes, loads scene 0 and runs the first frames.</summary>
    public static void Boot()
    {
        EnginePlayer.Install();
        EnginePlayer.RegisterScene(0, "Init", _ => new GameObject("InitSceneEntryPoint").AddComponent<InitSceneEntryPoint>());
        EnginePlayer.RegisterScene(1, "Load", _ => { });
        EnginePlayer.RegisterScene(2, "Lobby", _ => { });
        SceneManager.LoadScene(0);
        EnginePlayer.RunFor(1f);
    }

    /// <summary>Runs one typed command; false once the game should stop.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "quit":
                Application.Quit();
                return false;
            case "wait":
                EnginePlayer.RunFor(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "screen":
                output.WriteLine("scene " + SceneManager.GetActiveScene().name);
                foreach (var entry in ScreenLines()) output.WriteLine(entry);
                break;
            case "click":
            case "drag":
                var target = Find(words[1]);
                if (target == null)
                {
                    output.WriteLine("no active object at " + words[1]);
                    break;
                }
                if (words[0] == "click") Click(target);
                else Drag(target, new Vector2(Number(words[2]), Number(words[3])));
                EnginePlayer.RunFor(0.5f);
                break;
            default:
                output.WriteLine("commands: screen | click PATH | drag PATH DX DY | wait SECONDS | quit");
                break;
        }
        return !EnginePlayer.QuitRequested;
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>The active objects that show something: texts, buttons and toggles, by path.</summary>
    public static IEnumerable<string> ScreenLines()
    {
        foreach (var (path, obj) in ActiveObjects())
        {
            var parts = new List<string>();
            if (obj.GetComponent<Button>() is Button button && button) parts.Add(button.interactable ? "[button]" : "[button off]");
            if (obj.GetComponent<Toggle>() is Toggle toggle && toggle) parts.Add(toggle.isOn ? "[toggle on]" : "[toggle off]");
            if (obj.GetComponent<TMPro.TMP_Text>() is TMPro.TMP_Text tmp && tmp && !string.IsNullOrEmpty(tmp.text)) parts.Add("\"" + tmp.text + "\"");
            if (obj.GetComponent<Text>() is Text text && text && !string.IsNullOrEmpty(text.text)) parts.Add("\"" + text.text + "\"");
            if (parts.Count > 0) yield return path + " " + string.Join(" ", parts);
        }
    }

    private static IEnumerable<(string, GameObject)> ActiveObjects()
    {
        for (var i = 0; i < SceneManager.sceneCount; i++)
            foreach (var root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                foreach (var entry in Walk(root, root.name))
                    yield return entry;
    }

    private static IEnumerable<(string, GameObject)> Walk(GameObject obj, string path)
    {
        if (!obj.activeInHierarchy) yield break;
        yield return (path, obj);
        foreach (Transform child in obj.transform)
            foreach (var entry in Walk(child.gameObject, path + "/" + child.name))
                yield return entry;
    }

    public static GameObject Find(string path) => ActiveObjects().Where(e => e.Item1 == path).Select(e => e.Item2).FirstOrDefault();

    public static void Click(GameObject target)
    {
        var data = new PointerEventData(EventSystem.current);
        if (target.GetComponent<Button>() is Button button && button && button.interactable) button.onClick.Invoke();
        if (target.GetComponent<Toggle>() is Toggle toggle && toggle && toggle.interactable) toggle.isOn = !toggle.isOn;
        foreach (var handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
    }

    public static void Drag(GameObject target, Vector2 delta)
    {
        var data = new PointerEventData(EventSystem.current) { position = Vector2.zero, delta = delta };
        foreach (var handler in target.GetComponents<IBeginDragHandler>()) handler.OnBeginDrag(data);
        data.position = delta;
        foreach (var handler in target.GetComponents<IDragHandler>()) handler.OnDrag(data);
        foreach (var handler in target.GetComponents<IEndDragHandler>()) handler.OnEndDrag(data);
    }

    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Execute(line, Console.Out)) break;
    }
}
