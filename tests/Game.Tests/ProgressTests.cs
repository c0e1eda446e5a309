using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 16 and 19: saved progress across a restart of the player, and the developers' test scenes.
/// </summary>
public class ProgressTests
{
    [Fact]
    public void SavedProgress()
    {
        string data = Sandbox.NewDataFolder();
        Sandbox.RunWithServer(BeforeRestart, "1.0", data);
        Sandbox.RunWithServer(AfterRestart, "1.0", data);
    }

    private static void BeforeRestart()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        Sandbox.Do("tap Small Crate", "wait 1", "tap Preview 1", "wait 2", "swipe left", "wait 1", "swipe right", "wait 1", "swipe up", "wait 1", "swipe up", "wait 4");
        Sandbox.Do("tap Menu Sign", "wait 2", "link 2000001", "wait 3", "tap Menu Sign", "wait 2");
        Sandbox.Do("tap Editor Crate", "wait 2", "tap Start Tile", "tapcell 5 5", "tap Menu Sign", "wait 2");
        StoreInventory.GiveItem("metal", 1);
        Sandbox.Do("tap Skins Sign", "wait 2", "tap Skin Crate(Clone)#2", "wait 1", "tap Select Button", "tap Settings Button", "wait 1", "tap Music Toggle", "wait 1");
        EngineHost.Quit();
    }

    private static void AfterRestart()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        Assert.Equal(Stage.Menu, Master.Stage);
        Level first = LevelManager.instance.standardLevels[0][0];
        Assert.Equal(new[] { 3, 4 }, new[] { first.stampsReceived, first.selfBestMoves });
        Assert.False(LevelManager.instance.IsLevelLocked(1, 3));
        Assert.True(LevelManager.instance.IsLevelLocked(1, 4));
        Assert.Equal(2000001, LevelManager.instance.customLevels.Single().Id);
        Assert.Equal("metal", SkinManager.instance.selectedSkinBundle.skinID);
        Assert.Equal(0f, AudioManager.musicVolume);
        Sandbox.Do("tap Editor Crate", "wait 2");
        Assert.Equal(FieldType.Start, CharacterManager.instance.fieldManager.GetField(LevelManager.ConvertCoordinate(5, 5)).type);
    }

    [Fact]
    public void DeveloperTestScenes()
    {
        Sandbox.Run(CoroutineTestScene);
        Sandbox.Run(InterpolationTestScene);
    }

    private static void CoroutineTestScene()
    {
        Sandbox.NewWorld();
        PlayerScene.BuildCoroutineTest();
        EngineHost.Wait(0.5f);
        string[] queue = { "Log: Test routine started!", "Log: Routine 1", "Log: Routine 1 end", "Log: Routine 2", "Log: Routine 2 end", "Log: Routine 3", "Log: Routine 3 end" };
        Assert.Equal(queue, EngineHost.Log);
        EngineHost.Wait(1);
        Assert.Equal(new[] { "Log: Test routine ended!", "Log: Routine 1", "Log: Routine 1 end" }, EngineHost.Log.Skip(queue.Length));
    }

    private static void InterpolationTestScene()
    {
        Sandbox.NewWorld();
        PlayerScene.BuildInterpolationTest();
        EngineHost.Step();
        Sandbox.Do("key Space", "wait 1");
        GameObject[] objects = EngineHost.SceneObjects.Where(go => go.name == "Ball(Clone)").ToArray();
        Assert.Equal(3, objects.Length);
        Assert.All(objects, go => Assert.True(go.transform.position.y > 0.5f));
        Assert.Equal(new[] { 0f, 1.5f, 3f }, objects.Select(go => go.transform.position.x));
        Sandbox.Do("key M", "wait 3");
        Assert.Contains("Log: tIsClamped is:False", EngineHost.Log);
        Assert.InRange(objects[0].transform.position.y, 1.9f, 1.99f);
    }
}
