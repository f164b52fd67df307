using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine with its own save folder.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = dataDir;
        Purchaser.m_StoreController = null;  // a static of the game's that a new start of the program begins without
    }

    /// <summary>Starts the game as the Player does and runs it until the home screen shows.</summary>
    protected void BootToHome(DataSaveType save = DataSaveType.LOCAL)
    {
        GamePlayer.Boot(dataDir, save);
        // (the scene's ViewManager: asking ViewManager.instance before the boot scene loads would make one of its own)
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<ViewManager>()?.CurrentView is HomeView home && home.isActive, 60f));
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }
}
