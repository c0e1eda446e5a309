/*
 * Drives the running game inside a sandbox with scripted taps, swipes and waits. It then checks
 * labels, saved preferences, store balances, open windows and the engine log. Each [Fact] passes a
 * private scenario method to Sandbox.Run. Every scenario calls Sandbox.Start and waits six seconds
 * before its first step, so the scene is up before anything is tapped. Scenarios read the live
 * singletons (LevelManager, SkinManager, CharacterManager) and the store inventory directly; Ghost
 * is the one shared helper.
 */
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// Hint, skin shop, no-ads purchase, settings, share and analytics, and the rules of skins, the store and the
/// hint counter.
/// </summary>
public class ShopTests
{
    [Fact]
    public void Hint()
    {
        Sandbox.Run(HintScenario);
    }

    private static void HintScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // Small Crate, then Preview 1, opens level 1, and Hint Sign opens the hint window; each
        // wait gives the transition time to finish before a label is read.
        Sandbox.Do("tap Small Crate", "wait 1", "tap Preview 1", "wait 2", "tap Hint Sign", "wait 1");
        Assert.Equal("Watch Video", OnlineTests.Text("Hint Left Label"));
        // Tapping the left button turns its label from Watch Video to Show Moves while the right
        // still reads Watch Video, so each half of the hint is unlocked on its own.
        Sandbox.Do("tap Hint Left Button", "wait 0.5");
        Assert.Equal("Show Moves", OnlineTests.Text("Hint Left Label"));
        Assert.Equal("Watch Video", OnlineTests.Text("Hint Right Label"));
        // Level 1's shortest solution is four moves; the same four swipes appear in the NoAds and
        // Analytics scenarios.
        Assert.Equal("4 Moves", OnlineTests.Text("Minimum Moves Text"));

        // Half the solution: two of the four moves, which do not reach the end tile.
        Sandbox.Do("tap Hint Left Button", "wait 0.5");
        // Ghost must find exactly one crate under the level parent, so a leftover or missing ghost
        // fails here rather than later.
        AICrate ghost = Ghost();
        Assert.True(ghost.IsGhost);
        // After five seconds the half replay has ended with the ghost deactivated and off the win
        // tile.
        EngineHost.Wait(5);
        Assert.False(ghost.onWinTile);
        Assert.False(ghost.gameObject.activeSelf);

        // The window is reopened and the right button tapped twice: the first tap unlocks it, the
        // second shows the full solution, so this ghost ends on the win tile.
        Sandbox.Do("tap Hint Sign", "wait 1", "tap Hint Right Button", "wait 0.5", "tap Hint Right Button", "wait 0.5");
        ghost = Ghost();
        EngineHost.Wait(5);
        Assert.True(ghost.onWinTile);
        // Both halves shown count, giving 2; the player's own move count stays 0, so ghost moves
        // are not charged to the player.
        Assert.Equal(2, LevelManager.instance.CurrentLevel.hintCounter);
        Assert.Equal(0, CharacterManager.instance.moves);
    }

    private static AICrate Ghost()
    {
        // Single throws on zero or several matches, which makes the ghost's uniqueness part of
        // every test that calls this.
        return Object.FindObjectsOfType<AICrate>().Single(crate => crate.transform.parent == LevelManager.instance.levelParent);
    }

    [Fact]
    public void NoAdsUnlocksTheWholeHint()
    {
        Sandbox.Run(NoAdsHintScenario);
    }

    private static void NoAdsHintScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // The no-ads item is given before the hint window opens, so the right side reads Show
        // Moves at once and no Hint Description object exists.
        StoreInventory.GiveItem(MDStore.NO_ADS_LTVG.ItemId, 1);
        Sandbox.Do("tap Small Crate", "wait 1", "tap Preview 1", "wait 2", "tap Hint Sign", "wait 1");
        Assert.Equal("Show Moves", OnlineTests.Text("Hint Right Label"));
        Assert.False(EngineHost.Find("Hint Description"));
    }

    [Fact]
    public void SkinShop()
    {
        Sandbox.Run(SkinShopScenario);
    }

    private static void SkinShopScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        Sandbox.Do("tap Skins Sign", "wait 2");
        SkinClick[] row = Object.FindObjectsOfType<SkinClick>();
        // Six skin crates are laid out in one row, each at a distinct local x.
        Assert.Equal(6, row.Length);
        Assert.Equal(6, row.Select(crate => crate.transform.localPosition.x).Distinct().Count());

        Sandbox.Do("tap Skin Crate(Clone)#2", "wait 1");
        // The tapped crate is checked by its name label, Metal at $0.99, with no Select Button
        // since it is not owned.
        Assert.Equal("Metal", OnlineTests.Text("Skin Name"));
        Assert.Equal("$0.99", OnlineTests.Text("Price"));
        Assert.False(EngineHost.Find("Select Button"));
        Sandbox.Do("tap Buy Button", "wait 1");
        Assert.Equal("Would you like to purchase the Metal for $0.99?", OnlineTests.Text("Dialog Text"));
        // Confirming and waiting seven seconds leaves the metal balance at 0: the Buy Button stays
        // and no window remains open.
        Sandbox.Do("tap Dialog Button", "wait 7");
        Assert.Equal(0, StoreInventory.GetItemBalance("metal"));
        Assert.True(EngineHost.Find("Buy Button"));
        Assert.Empty(BaseWindow.activeWindows);

        // A skin behind a met requirement is acquired and can be selected; it dresses every crate.
        LevelManager.instance.customLevels.Add(new CustomLevel { selfMade = true });
        // The self-made level added just before makes this skin selectable, so Select Button
        // appears without any purchase.
        Sandbox.Do("tap Skin Crate(Clone)#4", "wait 1", "tap Select Button", "wait 1");
        Assert.Equal("<color=#008080ff> Skin Selected </color>", OnlineTests.Text("Owned"));
        // The choice is saved under SelectedSkin and then shows on the menu's Medium Crate and on
        // the character in a level.
        Assert.Equal("postman", PlayerPrefs.GetString("SelectedSkin"));
        Sandbox.Do("tap Menu Sign", "wait 2");
        Assert.Equal("postman", EngineHost.Find("Medium Crate").GetComponent<BaseCharacter>().currentSkinBundle.skinID);
        Sandbox.Do("tap Small Crate", "wait 1", "tap Preview 1", "wait 2");
        Assert.Equal("postman", CharacterManager.instance.character.currentSkinBundle.skinID);
    }

    [Fact]
    public void SkinRequirementsAndPurchases()
    {
        Sandbox.Run(SkinRulesScenario);
    }

    private static void SkinRulesScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        SkinBundle[] skins = SkinManager.instance.skinBundles;
        // On a fresh start only the first bundle is acquired and no other is.
        Assert.True(skins[0].IsSkinAcquired());
        Assert.False(skins.Skip(1).Any(skin => skin.IsSkinAcquired()));

        // All standard levels completed, but one only Accepted, keeps the skin locked; Superior opens it.
        foreach (Level level in LevelManager.instance.standardLevels.SelectMany(levels => levels))
        {
            level.isCompleted = true;
            level.stampsReceived = 2;
        }
        // With every level at 2 stamps, dropping the single level [2][5] to 1 is enough to fail
        // the check; restoring it to 2 passes.
        LevelManager.instance.standardLevels[2][5].stampsReceived = 1;
        Assert.False(SkinManager.instance.CompleteAllLevelsCheck());
        LevelManager.instance.standardLevels[2][5].stampsReceived = 2;
        Assert.True(SkinManager.instance.CompleteAllLevelsCheck());

        // Five completed custom levels of others, saved or not; an own level does not count; fifty likes on an
        // own level.
        for (int i = 0; i < 3; i++)
            LevelManager.instance.customLevels.Add(new CustomLevel { isCompleted = true });
        LevelManager.instance.customLevels.Add(new CustomLevel { isCompleted = true, selfMade = true });
        LevelManager.instance.downloadedAndUnsavedLevels.Add(new CustomLevel { isCompleted = true });
        // Count so far: three completed custom levels plus one downloaded makes 4, too few; the
        // self-made one is excluded. The second downloaded level brings it to 5, which passes.
        Assert.False(SkinManager.instance.CheckForCompletedCustom());
        LevelManager.instance.downloadedAndUnsavedLevels.Add(new CustomLevel { isCompleted = true });
        Assert.True(SkinManager.instance.CheckForCompletedCustom());
        LevelManager.instance.customLevels.Add(new CustomLevel { selfMade = true, likes = 49 });
        // 49 likes fails and 50 passes, so the threshold is 50 on a self-made level.
        Assert.False(SkinManager.instance.GetLikes());
        LevelManager.instance.customLevels.Last().likes = 50;
        Assert.True(SkinManager.instance.GetLikes());

        // A met requirement gives the skin for good; a purchase only counts once the store says so.
        SkinBundle cat = skins.Single(skin => skin.skinID == "cat");
        // Cat is already acquired from the levels added above and stays acquired after
        // customLevels is cleared, though the condition no longer holds.
        Assert.True(cat.IsSkinAcquired());
        LevelManager.instance.customLevels.Clear();
        Assert.True(cat.IsSkinAcquired());
        SkinBundle metal = skins.Single(skin => skin.skinID == "metal");
        // BuyItem alone leaves metal not acquired; giving one unit through the inventory makes
        // IsSkinAcquired return true.
        StoreInventory.BuyItem("metal");
        Assert.False(metal.IsSkinAcquired());
        StoreInventory.GiveItem("metal", 1);
        Assert.True(metal.IsSkinAcquired());
    }

    [Fact]
    public void NoAdsPurchase()
    {
        Sandbox.Run(NoAdsScenario);
    }

    private static void NoAdsScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        Sandbox.Do("tap NoAds Sign", "wait 1");
        Assert.Equal("If you don't like looking at ads, you can buy add-free for $1.99", OnlineTests.Text("Dialog Text"));
        Sandbox.Do("tap Dialog Button", "wait 7");
        // After confirmation and seven seconds the no-ads balance is still 0 and every window has
        // closed.
        Assert.Equal(0, StoreInventory.GetItemBalance(MDStore.NO_ADS_LTVG.ItemId));
        Assert.Empty(BaseWindow.activeWindows);

        // The four swipes solve level 1, and the four-second wait lets the end screen with its
        // NoAds Button appear.
        Sandbox.Do("tap Small Crate", "wait 1", "tap Preview 1", "wait 2", "swipe left", "wait 1", "swipe right", "wait 1", "swipe up", "wait 1", "swipe up", "wait 4");
        Sandbox.Do("tap NoAds Button", "wait 1");
        // On this screen the dialog button reads Buy/Reclaim rather than a plain buy.
        Assert.Equal("Buy/Reclaim", OnlineTests.Text("Dialog Button Text"));
        Sandbox.Do("tap Dialog Button", "wait 7");
        Assert.Equal(0, StoreInventory.GetItemBalance(MDStore.NO_ADS_LTVG.ItemId));
        Assert.True(EngineHost.Find("NoAds Button"));

        // Bought while the store dialog waits, the heart replaces the button.
        Sandbox.Do("tap NoAds Button", "wait 1", "tap Dialog Button", "wait 1");
        // The item arrives only after the dialog button was tapped and one second passed, so the
        // screen must react to a balance change while it is open.
        StoreInventory.GiveItem(MDStore.NO_ADS_LTVG.ItemId, 1);
        Sandbox.Do("wait 1");
        Assert.False(EngineHost.Find("NoAds Button"));
        Assert.True(EngineHost.Find("Heart And Text"));
    }

    [Fact]
    public void Settings()
    {
        Sandbox.Run(SettingsScenario);
    }

    private static void SettingsScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        Sandbox.Do("tap Settings Button", "wait 1", "tap Music Toggle", "tap Effects Toggle", "tap AutoSave Toggle");
        // Each toggle label reads Off and the three stored values are 0.
        Assert.Equal(new[] { "Off", "Off", "Off" }, new[] { "Music Toggle Text", "Effects Toggle Text", "AutoSave Toggle Text" }.Select(OnlineTests.Text));
        Assert.Equal(0f, PlayerPrefs.GetFloat("musicVolume"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("effectVolume"));
        Assert.Equal(0, PlayerPrefs.GetInt("AutoSaveCustomLevels"));
        Sandbox.Do("tap Music Toggle");
        // A second tap on Music Toggle sets the music volume back to 1.
        Assert.Equal(1f, AudioManager.musicVolume);

        // The credits link is checked through the OpenURL line in the engine log, not by opening
        // anything.
        Sandbox.Do("tap Credits Button", "wait 1", "tap Game Link");
        Assert.Contains("Log: OpenURL: http://studio.example/md", EngineHost.Log);
        // A tap at fixed screen coordinates comes before the Restore Button; after one more second
        // only SettingsScreen is left open.
        Sandbox.Do("tapat 540 100", "wait 1", "tap Restore Button");
        Assert.Equal("Attempting to restore your transactons", OnlineTests.Text("Dialog Text"));
        Sandbox.Do("wait 1");
        Assert.Equal(new[] { "SettingsScreen" }, BaseWindow.activeWindows.Select(window => window.name));

        // Delete All first asks for confirmation: FirstPlay survives until Dialog Button is
        // tapped, and then it and AutoSaveCustomLevels are both gone.
        Sandbox.Do("tap Delete All Button", "wait 1");
        Assert.True(PlayerPrefs.HasKey("FirstPlay"));
        Sandbox.Do("tap Dialog Button", "wait 1");
        Assert.False(PlayerPrefs.HasKey("FirstPlay"));
        Assert.False(PlayerPrefs.HasKey("AutoSaveCustomLevels"));

        Sandbox.Do("tap GoTo Search", "wait 2");
        // GoTo Search moves Master to the Search stage and leaves no window open.
        Assert.Equal(Stage.Search, Master.Stage);
        Assert.Empty(BaseWindow.activeWindows);
    }

    [Fact]
    public void Share()
    {
        Sandbox.Run(ShareScenario);
    }

    private static void ShareScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        Sandbox.Do("tap Small Crate", "wait 1", "tap Preview 1", "wait 2", "tap Share Button");
        // Sharing writes MyImage.png into persistentDataPath; only its first four bytes are
        // compared with a fixed sequence.
        byte[] png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "MyImage.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        // The last startActivity line in the log must be a SEND intent carrying the level text and
        // a stream extra.
        string intent = EngineHost.Log.Last(line => line.StartsWith("Log: Android startActivity:"));
        Assert.Contains("action=android.intent.action.SEND", intent);
        Assert.Contains("Tryout making a Midnight Delivery in level 1 (Small). I'm still figuring it out", intent);
        Assert.Contains("android.intent.extra.STREAM=", intent);
    }

    [Fact]
    public void Analytics()
    {
        Sandbox.Run(AnalyticsScenario);
    }

    private static void AnalyticsScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // The level is played to its end, the editor is entered and left, and the metal skin is
        // opened and Buy tapped; no Dialog Button tap follows.
        Sandbox.Do("tap Small Crate", "wait 1", "tap Preview 1", "wait 2", "swipe left", "wait 1", "swipe right", "wait 1", "swipe up", "wait 1", "swipe up", "wait 2");
        Sandbox.Do("tap Menu Sign", "wait 2", "tap Editor Crate", "wait 2", "tap Menu Sign", "wait 2");
        Sandbox.Do("tap Skins Sign", "wait 2", "tap Skin Crate(Clone)#2", "wait 1", "tap Buy Button", "wait 1", "tapat 540 100", "wait 1");
        // Adding a self-made level makes the postman skin selectable, which produces the
        // SkinSelect event.
        LevelManager.instance.customLevels.Add(new CustomLevel { selfMade = true });
        Sandbox.Do("tap Skin Crate(Clone)#4", "wait 1", "tap Select Button");
        string[] events = { "LevelComplete:17", "LevelEditorEnter", "SkinClick:metal", "SkinBuy:metal", "SkinSelect:postman" };
        // Each event must appear somewhere in the log with value 1; their order is not checked.
        foreach (string designEvent in events)
            Assert.Contains("Log: GameAnalytics design event: " + designEvent + " = 1", EngineHost.Log);
    }
}
