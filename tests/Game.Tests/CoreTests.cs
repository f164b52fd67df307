using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreTests : GameTest
{
    [Fact]
    public void DataTableLoadsFromResourcesAndFindsRowsById()
    {
        var table = Resources.Load("DataTable/ConfigWeaponUnlockLevel", typeof(ScriptableObject)) as ConfigWeaponUnlockLevel;

        Assert.NotNull(table);
        Assert.Equal(10, table.GetRecord(2).weapon_level);
        Assert.Null(table.GetRecord(999));
    }

    class TestManager : SingletonMono<TestManager> { }

    [Fact]
    public void SingletonSurvivesSceneLoadAndASecondCopyGoesAway()
    {
        SceneManager.buildScenes.AddRange(new[] { "BootScene", "Buffer" });
        SceneManager.CreateStartScene("BootScene");
        var first = TestManager.instance;
        var copy = new GameObject("Copy").AddComponent<TestManager>();

        SceneManager.LoadScene("Buffer");
        EngineLoop.Step();

        Assert.True(first);
        Assert.False(copy);
        Assert.Same(first, TestManager.instance);
        Assert.Equal("Buffer", SceneManager.GetActiveScene().name);
    }
}
