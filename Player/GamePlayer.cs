// The start of the game, doing Unity's part: it opens the Loading scene, whose GameProgessControl loads the boot scene
// (the objects of both are built from LoadingScene.json and BootScene.json each time they load, as the engine scenes
// hold them), runs the frame loop, and stands in for the touch screen (click, set, screen).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GamePlayer
{
    /// <summary>The scenes of the build settings, by build index.</summary>
    public static readonly string[] BuildScenes = { "Loading", "BootScene", "Buffer" };

    /// <summary>Starts the game with its save data in dataDir: a fresh engine, then the Loading scene (build index 0).
    /// The boot scene's DataAPIManager saves as saveType says (the scene's setting; the Player's --save firebase).</summary>
    public static void Boot(string dataDir, DataSaveType saveType = DataSaveType.LOCAL)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        SceneManager.buildScenes.AddRange(BuildScenes);
        SceneManager.sceneFiles["Loading"] = Path.Combine(AppContext.BaseDirectory, "LoadingScene.json");
        SceneManager.sceneFiles["BootScene"] = BootSceneFile(saveType);
        SceneManager.CreateStartScene("Loading");
        PrefabLoader.BuildScene(SceneManager.sceneFiles["Loading"]);
    }

    static string BootSceneFile(DataSaveType saveType)
    {
        string scene = Path.Combine(AppContext.BaseDirectory, "BootScene.json");
        if (saveType == DataSaveType.LOCAL) return scene;
        var roots = JArray.Parse(File.ReadAllText(scene));
        roots.SelectToken("[?(@.name == 'DataAPIManager')].components[?(@.type == 'DataAPIManager')].fields")["dataSaveType"] = saveType.ToString();
        string copy = Path.Combine(Path.GetTempPath(), "BootScene." + saveType + ".json");
        File.WriteAllText(copy, roots.ToString());
        return copy;
    }

    /// <summary>Presses the active, interactable Button or Toggle of that object (a name or the end of a path);
    /// "name#N" presses the Nth of the same-named ones in hierarchy order, else the one on the topmost canvas.</summary>
    public static bool Click(string nameOrPath)
    {
        int n = 0, hash = nameOrPath.LastIndexOf('#');
        if (hash > 0 && int.TryParse(nameOrPath.Substring(hash + 1), out n)) nameOrPath = nameOrPath.Substring(0, hash);
        var hits = Find<Selectable>(nameOrPath).Where(s => (s is Button || s is Toggle) && s.IsInteractable()).ToList();
        if (n > 0 ? hits.Count < n : hits.Count == 0) return false;
        var top = n > 0 ? hits[n - 1] : hits.OrderByDescending(s => CanvasOrder(s.transform)).First();
        if (top is Button b) b.Press(); else ((Toggle)top).Press();
        return true;
    }

    /// <summary>Sets the value of the active, interactable Slider of that object, which fires its onValueChanged.</summary>
    public static bool Set(string nameOrPath, float value)
    {
        var slider = Find<Slider>(nameOrPath).FirstOrDefault(s => s.IsInteractable());
        if (slider == null) return false;
        slider.value = value;
        return true;
    }

    // The enabled components of that type on the active objects of that name or path, in hierarchy order
    static IEnumerable<T> Find<T>(string nameOrPath) where T : Behaviour =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(InOrder)
            .Where(t => t.gameObject.activeInHierarchy && (t.name == nameOrPath || PathOf(t) == nameOrPath || PathOf(t).EndsWith("/" + nameOrPath)))
            .Select(t => t.GetComponent<T>()).Where(c => c && c.enabled);

    static IEnumerable<Transform> InOrder(Transform t) => new[] { t }.Concat(t.Cast<Transform>().SelectMany(InOrder));

    static int CanvasOrder(Transform t)
    {
        int order = int.MinValue;
        for (; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c && c.enabled) order = Math.Max(order, c.sortingOrder); }
        return order;
    }

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>What is on screen: the active objects under each active top-level Canvas, with their texts and the widths of the bars (images) the code sizes.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        var roots = UnityEngine.Object.FindObjectsOfType<Canvas>()
            .Where(c => c.enabled && (c.transform.parent == null || c.transform.parent.GetComponentInParent<Canvas>() == null))
            .OrderBy(c => c.sortingOrder);
        foreach (var canvas in roots) Print(canvas.transform, 0, sb);
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        sb.Append(' ', depth * 2).Append(t.name);
        var text = t.GetComponent<Text>();
        if (text && text.enabled && text.text != "") sb.Append(": \"").Append(text.text.Replace("\n", " ")).Append('"');
        if (t.GetComponent<Image>() && t is RectTransform rect && rect.sizeDelta != new Vector2(100, 100)) // an image sized by the code (a bar)
            sb.Append(" [width ").Append(Mathf.RoundToInt(rect.sizeDelta.x)).Append(']');
        var button = t.GetComponent<Button>();
        if (button && button.enabled) sb.Append(button.IsInteractable() ? " [button]" : " [button, off]");
        var toggle = t.GetComponent<Toggle>();
        if (toggle && toggle.enabled) sb.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
        sb.AppendLine();
        foreach (Transform child in t) Print(child, depth + 1, sb);
    }
}
