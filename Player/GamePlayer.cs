// The start of the game, doing Unity's part: it opens the Loading scene, whose GameProgessControl loads the boot scene
// (the objects of both are built from LoadingScene.json and BootScene.json each time they load, as the engine scenes
// hold them), runs the frame loop, and stands in for the touch screen (click, set, screen).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GamePlayer
{
    /// <summary>The scenes of the build settings, by build index.</summary>
    public static readonly string[] BuildScenes = { "Loading", "BootScene", "Buffer" };

    /// <summary>Starts the game with its save data in dataDir: a fresh engine, then the Loading scene (build index 0).</summary>
    public static void Boot(string dataDir)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        SceneManager.buildScenes.AddRange(BuildScenes);
        SceneManager.sceneFiles["Loading"] = Path.Combine(AppContext.BaseDirectory, "LoadingScene.json");
        SceneManager.sceneFiles["BootScene"] = Path.Combine(AppContext.BaseDirectory, "BootScene.json");
        SceneManager.CreateStartScene("Loading");
        PrefabLoader.BuildScene(SceneManager.sceneFiles["Loading"]);
    }

    /// <summary>Presses the active, interactable Button or Toggle of that object (a name or the end of a path);
    /// when several match, the one on the topmost canvas.</summary>
    public static bool Click(string nameOrPath)
    {
        var hits = new List<(Selectable s, int order)>();
        foreach (var s in UnityEngine.Object.FindObjectsOfType<Selectable>())
        {
            if (!(s is Button) && !(s is Toggle) || !s.IsInteractable()) continue;
            string path = PathOf(s.transform);
            if (s.name == nameOrPath || path == nameOrPath || path.EndsWith("/" + nameOrPath))
                hits.Add((s, CanvasOrder(s.transform)));
        }
        if (hits.Count == 0) return false;
        var top = hits.OrderByDescending(h => h.order).First().s;
        if (top is Button b) b.Press(); else ((Toggle)top).Press();
        return true;
    }

    static int CanvasOrder(Transform t)
    {
        int order = int.MinValue;
        for (; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c && c.enabled) order = Math.Max(order, c.sortingOrder); }
        return order;
    }

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>What is on screen: the active objects under each active top-level Canvas, with their texts.</summary>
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
        var button = t.GetComponent<Button>();
        if (button && button.enabled) sb.Append(button.IsInteractable() ? " [button]" : " [button, off]");
        var toggle = t.GetComponent<Toggle>();
        if (toggle && toggle.enabled) sb.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
        sb.AppendLine();
        foreach (Transform child in t) Print(child, depth + 1, sb);
    }
}
