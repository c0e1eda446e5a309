/*
 * Checks that progress survives a restart by running two scenarios on one data folder with a level
 * server. The first scenario plays, uploads, edits a draft, picks a skin and mutes music before
 * quitting, and the second starts the player again and reads it all back. The other Fact builds
 * two developer scenes in an empty world and compares their log and screen text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Saved progress across a restart of the player, and the developers' test scenes.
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
        // Level 1 is finished in four moves with three stamps, and level 2000001 is then opened by
        // link.
        Sandbox.Do("tap Small Crate", "wait 1", "tap Preview 1", "wait 2", "swipe left", "wait 1", "swipe right", "wait 1", "swipe up", "wait 1", "swipe up", "wait 4");
        Sandbox.Do("tap Menu Sign", "wait 2", "link 2000001", "wait 3", "tap Menu Sign", "wait 2");
        // An uploaded level unlocks the Postman skin.
        Sandbox.Do("tap Editor Crate", "wait 2", "tap Start Tile", "tapcell 3 5", "tap Default Tile", "tapcell 4 5", "tapcell 5 5", "tapcell 6 5", "tapcell 7 5", "tap End Tile", "tapcell 8 5", "tap Play Sign", "wait 2");
        for (int i = 0; i < 5; i++)
            Sandbox.Do("swipe right", "wait 1");
        Sandbox.Do("wait 1", "tap Upload Sign", "wait 2", "tap Menu Sign", "wait 2");
        // The new draft gets its start on column 5 and is left without a test play.
        Sandbox.Do("tap Editor Crate", "wait 2", "tap Start Tile", "tapcell 5 5", "tap Menu Sign", "wait 2");
        // Skin 4 is selected and music is turned off before EngineHost.Quit.
        Sandbox.Do("tap Skins Sign", "wait 2", "tap Skin Crate(Clone)#4", "wait 1", "tap Select Button", "tap Settings Button", "wait 1", "tap Music Toggle", "wait 1");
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
        // The linked level comes first in customLevels and the uploaded one last.
        Assert.Equal(2000001, LevelManager.instance.customLevels.First().Id);
        Assert.True(LevelManager.instance.customLevels.Last().selfMade);
        Assert.Equal("postman", SkinManager.instance.selectedSkinBundle.skinID);
        Assert.Equal(0f, AudioManager.musicVolume);
        Sandbox.Do("tap Editor Crate", "wait 2");
        // ConvertCoordinate(5, 5) names the same cell in either argument order; the draft's start
        // tile was kept.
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
        // After 0.5 s the routines have logged seven lines; a second later three more follow,
        // beginning with the test routine's end.
        Assert.Equal(queue, EngineHost.Log);
        EngineHost.Wait(1);
        Assert.Equal(new[] { "Log: Test routine ended!", "Log: Routine 1", "Log: Routine 1 end" }, EngineHost.Log.Skip(queue.Length));
        Assert.Equal("The screen shows nothing.", Device.Look());
    }

    private static void InterpolationTestScene()
    {
        Sandbox.NewWorld();
        PlayerScene.BuildInterpolationTest();
        Sandbox.Do("key Space", "wait 3");
        // After Space and three seconds, time is 1.1 but clampedTime is 1, and all three balls sit
        // at height 2.
        Assert.Equal(new[] { "label: Time: 1.1", "label: clampedTime: 1", "  Ball(Clone) at (0.00, 2.00, 0.00)", "  Ball(Clone) at (1.50, 2.00, 0.00)", "  Ball(Clone) at (3.00, 2.00, 0.00)", "" }, Device.Look().Split('\n'));

        // Unclamped, the curves run on past the end.
        Sandbox.Do("key M", "key Space", "wait 3");
        // Skip(2) drops the two label lines; here the outer balls end at 1.94 and 2.07 instead of
        // 2.
        Assert.Equal(new[] { "  Ball(Clone) at (0.00, 1.94, 0.00)", "  Ball(Clone) at (1.50, 2.00, 0.00)", "  Ball(Clone) at (3.00, 2.07, 0.00)", "" }, Device.Look().Split('\n').Skip(2));
    }
}
