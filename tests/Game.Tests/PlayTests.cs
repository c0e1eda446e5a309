/*
 * Plays the standard game without a level server and checks the first and a later start, moving
 * and blocked moves, ice and switches, and completing a level with its stamps and unlocking. It
 * also covers restarting, the ways back to the menu, and sound volumes. Each Fact runs its
 * scenarios through Sandbox.Run in their own application domain, and each scenario starts the
 * player and then issues device commands. The static helpers read game state for the asserts, and
 * Footprint and Fields reach private fields by reflection. LevelPreview is also used by
 * OnlineTests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player's start, playing a standard level, ice and switches, completing a level,
/// restart and back, and audio.
/// </summary>
public class PlayTests
{
    [Fact]
    public void Start()
    {
        // Both starts share one data folder, so the second sees what the first stored; only the
        // first passes firstStart, so FirstPlay is not preset for it.
        string data = Sandbox.NewDataFolder();
        Sandbox.Run(FirstStart, data);
        Sandbox.Run(LaterStart, data);
    }

    private static void FirstStart()
    {
        Sandbox.Start(true);
        EngineHost.Wait(6);
        Assert.False(Object.FindObjectOfType<IntroScreenScript>());
        Assert.Equal(6, LevelManager.instance.standardLevels[0].Count);
        Assert.Equal("Cardboard", SkinManager.instance.selectedSkinBundle.skinName);
        Assert.Equal("$0.99", MDStore.GetPriceText("metal"));
        Assert.Equal(Stage.Level, Master.Stage);
        // A first start goes straight into level 43 with crate type 2 and the moves text hidden;
        // the swipe hand shows after five more seconds.
        Assert.Equal(43, LevelManager.instance.CurrentLevel.Id);
        Assert.Equal(2, CharacterManager.instance.character.CrateType);
        Assert.False(MovesText.instance.GetComponent<Text>().enabled);
        Assert.False(HandSwipeTutorial.instance.hand.activeSelf);
        EngineHost.Wait(5);
        Assert.True(HandSwipeTutorial.instance.hand.activeSelf);
        // Before the first play is recorded the share button stays hidden, also on the level pages.
        Sandbox.Do("tap Settings Button", "wait 1", "tap GoTo Menu", "wait 2", "tap Small Crate", "wait 2");
        Assert.Equal(Stage.LevelSelection, Master.Stage);
        Assert.False(EngineHost.Find("Share Button"));
    }

    private static void LaterStart()
    {
        Sandbox.Start();
        EngineHost.Wait(3.1f);
        // The three sounds follow one another: Startup alone at 3.1 s, Music alone at 4.1 s,
        // MusicLoop alone at 6.1 s.
        Assert.Equal(new[] { AudioType.Startup }, Playing(AudioType.Startup, AudioType.Music, AudioType.MusicLoop));
        EngineHost.Wait(1);
        Assert.Equal(new[] { AudioType.Music }, Playing(AudioType.Startup, AudioType.Music, AudioType.MusicLoop));
        EngineHost.Wait(2);
        Assert.Equal(new[] { AudioType.MusicLoop }, Playing(AudioType.Startup, AudioType.Music, AudioType.MusicLoop));
        Assert.Equal(Stage.Menu, Master.Stage);
        Assert.True(EngineHost.Find("Skins Sign"));
        // The title mask is still on at 6.1 s and off three seconds later.
        Assert.True(EngineHost.Find("Title Mask").GetComponent<Mask>().enabled);
        EngineHost.Wait(3);
        Assert.False(EngineHost.Find("Title Mask").GetComponent<Mask>().enabled);
    }

    [Fact]
    public void PlayStandardLevel()
    {
        Sandbox.Run(PlayStandardLevelScenario);
    }

    private static void PlayStandardLevelScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // A touch that moves far before it ends is no tap.
        Vector2 sign = EngineHost.ScreenPoint(EngineHost.Find("Skins Sign"));
        EngineHost.TouchBegin(sign);
        EngineHost.Step();
        // The touch moves 700 pixels before its release, and the menu stays.
        EngineHost.TouchMove(sign + new Vector2(0, 700));
        EngineHost.Step();
        EngineHost.TouchEnd();
        EngineHost.Wait(1);
        Assert.Equal(Stage.Menu, Master.Stage);
        Sandbox.Do("tap Small Crate", "wait 1");
        Assert.Equal(Stage.LevelSelection, Master.Stage);
        // The small crate levels fill two pages.
        Assert.Equal("Page 1/2", EngineHost.Find("Page Text").GetComponent<Text>().text);
        Sandbox.Do("tap Preview 1", "wait 2");
        Assert.Equal(Stage.Level, Master.Stage);
        Assert.Equal(17, LevelManager.instance.CurrentLevel.Id);
        Assert.Equal(new[] { StartTile() }, Footprint());

        // A left swipe moves the crate one tile along +x, and key D brings it back.
        Sandbox.Do("swipe left", "wait 1");
        Assert.Equal(new[] { StartTile() + Vector2.right }, Footprint());
        Sandbox.Do("key D", "wait 1");
        Assert.Equal(new[] { StartTile() }, Footprint());
        // The down swipe leaves the crate on the start tile and is not counted, so four inputs
        // give three moves.
        Sandbox.Do("swipe down", "wait 1");
        Assert.Equal(new[] { StartTile() }, Footprint());
        Sandbox.Do("tap Up Button", "wait 1");
        Assert.Equal(new[] { StartTile() - Vector2.up }, Footprint());
        Assert.Equal("Moves: 3", EngineHost.Find("Moves").GetComponent<Text>().text);
        Assert.Equal("Level: 1", EngineHost.Find("Level Title").GetComponent<Text>().text);
    }

    [Fact]
    public void IceAndSwitches()
    {
        Sandbox.Run(IceAndSwitchesScenario);
    }

    private static void IceAndSwitchesScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // In level 2 a single right swipe ends three tiles along -x.
        Sandbox.Do("tap Small Crate", "wait 1", "tap Preview 2", "wait 2", "swipe right", "wait 1");
        Assert.Equal(new[] { StartTile() - 3 * Vector2.right }, Footprint());

        Sandbox.Do("tap Menu Sign", "wait 1", "tap Small Crate", "wait 1", "tap Preview 3", "wait 2");
        // Fields enumerates the dictionary, so ice is the first Ice tile in that order.
        Field ice = Fields().First(field => field.type == FieldType.Ice);
        // 0.45 s into the down move the ice tile has become a Default tile with a Switch mesh.
        Sandbox.Do("swipe left", "wait 1", "swipe left", "wait 1", "swipe down", "wait 0.45");
        Assert.Equal(FieldType.Default, ice.type);
        Assert.StartsWith("Switch", ice.meshFilter.mesh.name);
        // After the next down move the level is still being played, with four moves counted.
        Sandbox.Do("wait 1", "swipe down", "wait 1");
        Assert.Equal(Stage.Level, Master.Stage);
        Assert.Equal(4, CharacterManager.instance.moves);
    }

    [Fact]
    public void LevelComplete()
    {
        Sandbox.Run(LevelCompleteScenario);
    }

    private static void LevelCompleteScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        Sandbox.Do("tap Small Crate", "wait 1");
        Assert.True(LevelPreview("Preview 4").locked);
        // Four swipes finish level 1; the result screen shows attempt 4, the Pristine title and
        // three stamps.
        Sandbox.Do("tap Preview 1", "wait 2", "swipe left", "wait 1", "swipe right", "wait 1", "swipe up", "wait 1", "swipe up", "wait 4");
        Assert.Equal("4", EngineHost.Find("Your Attempt").GetComponent<Text>().text);
        Assert.Equal("Pristine\n Delivery", EngineHost.Find("Delivery Title").GetComponent<Text>().text);
        Assert.Equal("Level: 1, Small", EngineHost.Find("Level ID").GetComponent<Text>().text);
        Assert.True(EngineHost.Find("Stamp 3"));
        Assert.Equal(3, LevelManager.instance.CurrentLevel.stampsReceived);

        // Tapping the result screen moves on to ID 18, titled Level: 2.
        Sandbox.Do("tap Result Screen", "wait 4");
        Assert.Equal(18, LevelManager.instance.CurrentLevel.Id);
        Assert.Equal(Stage.Level, Master.Stage);
        Assert.Equal("Level: 2", EngineHost.Find("Level Title").GetComponent<Text>().text);

        Sandbox.Do("tap Menu Sign", "wait 2");
        // 17 % fits one completed level out of six: 1/6 is 16.7, rounded.
        Assert.Equal("17 %", EngineHost.Find("Progress Text 1").GetComponent<Text>().text);
        Sandbox.Do("tap Small Crate", "wait 1");
        // Completing level 1 unlocks Preview 4 on the first page but not the first preview on the
        // second page.
        Assert.False(LevelPreview("Preview 4").locked);
        Sandbox.Do("tap Next Page", "wait 0.5");
        Assert.True(LevelPreview("Preview 1").locked);
    }

    [Fact]
    public void RestartAndBack()
    {
        Sandbox.Run(RestartAndBackScenario);
    }

    private static void RestartAndBackScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // Restart is tapped twice; after four seconds the level is back at zero moves on the start
        // tile, with one crate and no Storm sound playing.
        Sandbox.Do("tap Small Crate", "wait 1", "tap Preview 1", "wait 2", "swipe left", "wait 1", "tap Restart Button", "wait 0.5", "tap Restart Button", "wait 4");
        Assert.Equal(0, CharacterManager.instance.moves);
        Assert.Equal(new[] { StartTile() }, Footprint());
        Assert.Single(Crates());
        Assert.Empty(Playing(AudioType.Storm));

        // Going to the menu from a restarted level leaves no crate in the scene.
        Sandbox.Do("tap Restart Button", "wait 0.5", "tap Menu Sign", "wait 4");
        Assert.Equal(Stage.Menu, Master.Stage);
        Assert.Empty(Crates());
        // Each way into a menu section leads back to the menu through Menu Sign.
        foreach (string way in new[] { "tap Small Crate", "tap Editor Crate", "tap Skins Sign" })
        {
            Sandbox.Do(way, "wait 2", "tap Menu Sign", "wait 2");
            Assert.Equal(Stage.Menu, Master.Stage);
        }
    }

    [Fact]
    public void Audio()
    {
        Sandbox.Run(AudioScenario);
    }

    private static void AudioScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(8);
        Sandbox.Do("tap Small Crate");
        // With both toggles on, HitCrate plays at 0.8 and MusicLoop at 0.6.
        Assert.Equal(0.8f, Source(AudioType.HitCrate).volume);
        Assert.Equal(0.6f, Source(AudioType.MusicLoop).volume);
        // The tap at 540,100 closes the settings; with both toggles off, MusicLoop drops to 0 at
        // once and HitCrate is at 0 for the next tap.
        Sandbox.Do("wait 1", "tap Settings Button", "wait 1", "tap Music Toggle", "tap Effects Toggle", "tapat 540 100", "wait 1");
        Assert.Equal(0f, Source(AudioType.MusicLoop).volume);
        Sandbox.Do("tap Preview 1");
        Assert.Equal(0f, Source(AudioType.HitCrate).volume);
    }

    /// <summary>
    /// The player's crates in the scene.
    /// </summary>
    private static GameObject[] Crates()
    {
        // Inactive crate objects left in the scene are not counted.
        return EngineHost.SceneObjects.Where(go => go.activeInHierarchy && go.GetComponent<InteractiveCharacter>() != null).ToArray();
    }

    /// <summary>
    /// The sounds of these types playing, as AudioManager keeps them.
    /// </summary>
    public static AudioType[] Playing(params AudioType[] types)
    {
        // Keeps AudioManager's order and drops the types not asked for; a type playing on two
        // sources appears twice.
        return AudioManager.instance.sources.Where(audio => audio.GetAudioSource.isPlaying).Select(audio => audio.GetAudioGroup.audioType).Where(types.Contains).ToArray();
    }

    public static AudioSource Source(AudioType type)
    {
        // Takes the last matching source; Last throws InvalidOperationException when no source has
        // the type.
        return AudioManager.instance.sources.Last(audio => audio.GetAudioGroup.audioType == type).GetAudioSource;
    }

    /// <summary>
    /// The tiles the player's crate stands on.
    /// </summary>
    public static Vector2[] Footprint()
    {
        // If BaseCharacter has no private instance field named position, GetField returns null and
        // the next line throws.
        FieldInfo position = typeof(BaseCharacter).GetField("position", BindingFlags.Instance | BindingFlags.NonPublic);
        return ((List<Vector2>)position.GetValue(CharacterManager.instance.character)).ToArray();
    }

    public static Vector2 StartTile()
    {
        return CharacterManager.instance.fieldManager.GetStartPosition();
    }

    public static IEnumerable<Field> Fields()
    {
        // The name must match FieldManager's field, fieldDictinoary, exactly.
        FieldInfo fields = typeof(FieldManager).GetField("fieldDictinoary", BindingFlags.Instance | BindingFlags.NonPublic);
        return ((Dictionary<Vector2, Field>)fields.GetValue(CharacterManager.instance.fieldManager)).Values;
    }

    public static LevelPreview LevelPreview(string name)
    {
        return EngineHost.Find(name).GetComponent<LevelPreview>();
    }
}
