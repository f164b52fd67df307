using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreTests : GameTest
{
    [Fact]
    public void ASceneSingletonGoesWithItsSceneAndTheNextScenesReplacesItWhileOneMadeOnFirstUseIsKept()
    {
        // SystemUIControl declares its own private Awake, which hides SingletonMono's
        SceneManager.buildScenes.AddRange(new[] { "BootScene", "Buffer" });
        SceneManager.CreateStartScene("BootScene");
        var first = new GameObject("SystemUI").AddComponent<SystemUIControl>();
        var copy = new GameObject("Copy").AddComponent<SystemUIControl>();
        var made = LoadSceneManager.instance;
        EngineLoop.Step();
        Assert.False(copy);
        Assert.Same(first, SystemUIControl.instance);

        SceneManager.LoadScene("Buffer");
        EngineLoop.Step();

        Assert.False(first);
        Assert.True(made);
        var next = new GameObject("SystemUI").AddComponent<SystemUIControl>();
        Assert.Same(next, SystemUIControl.instance);
        Assert.Equal("Buffer", SceneManager.GetActiveScene().name);
    }
}
