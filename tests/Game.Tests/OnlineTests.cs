/*
 * Drives the player through touch, key, clipboard and link commands and checks several online
 * features: the level editor and uploading, random and saved levels, searching and pasting level
 * IDs, copying an ID, and the connecting, failure and outdated dialogs. It also calls the upload,
 * like, star, move and report requests directly on CustomLevel and LevelManager. Each Fact hands a
 * static scenario to Sandbox, which runs it in a fresh application domain. RunWithServer starts a
 * level server for that call, while Sandbox.Run gives an address where nothing listens. Every
 * scenario begins with Sandbox.Start and six seconds of game time, and Run, Text and Cell are
 * helpers shared by the scenarios.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The editor, custom and random levels, finding a level by ID, copying an ID and the network dialogs, and the
/// request rules of CustomLevel and LevelManager they rest on, against the level server.
/// </summary>
public class OnlineTests
{
    [Fact]
    public void LevelEditor()
    {
        Sandbox.RunWithServer(LevelEditorScenario);
    }

    private static void LevelEditorScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // Start goes on column 2 and End on column 8 of row 5, with Default tiles only on columns
        // 4 to 7, so column 3 is left as a gap.
        Sandbox.Do("tap Editor Crate", "wait 2", "tap Start Tile", "tapcell 2 5", "tap Default Tile", "tapcell 4 5", "tapcell 5 5", "tapcell 6 5", "tapcell 7 5", "tap End Tile", "tapcell 8 5");
        // With that gap the count is 1, below the minimum of 5, and Play Sign is absent.
        Assert.Equal("Tiles: 1\nMinimum: 5", Text("Tile Count"));
        Assert.False(EngineHost.Find("Play Sign"));
        // Placing Start again at column 3 moves it: column 2 turns back into Place, the count
        // rises to 6, which meets the minimum, and Play Sign returns.
        Sandbox.Do("tap Start Tile", "tapcell 3 5");
        Assert.Equal(FieldType.Place, Cell(2, 5).type);
        Assert.Equal("Tiles: 6\nMinimum: 5", Text("Tile Count"));
        Assert.True(EngineHost.Find("Play Sign"));
        // One Size Button tap raises the minimum to 10, above the six tiles, and Play Sign hides
        // again; the two further taps on the next line bring it back to 5, as asserted after the
        // revisit.
        Sandbox.Do("tap Size Button", "wait 0.5");
        Assert.Equal("Tiles: 6\nMinimum: 10", Text("Tile Count"));
        Assert.False(EngineHost.Find("Play Sign"));
        // The Default tile on column 2 fills the gap, giving the seven tiles checked after coming
        // back from the menu.
        Sandbox.Do("tap Size Button", "wait 0.5", "tap Size Button", "wait 0.5", "tap Default Tile", "tapcell 2 5");

        // The draft is kept across visits.
        Sandbox.Do("tap Menu Sign", "wait 2", "tap Editor Crate", "wait 2");
        Assert.Equal(FieldType.End, Cell(8, 5).type);
        Assert.Equal("Tiles: 7\nMinimum: 5", Text("Tile Count"));

        // The 1x3x1 selector gives crate type 3 in the test play; the run is then stopped and the
        // 1x1x1 crate chosen, so five right swipes carry it from column 3 to the End on column 8.
        Sandbox.Do("tap Crate Selector 1x3x1", "tap Play Sign", "wait 2");
        Assert.Equal(3, CharacterManager.instance.character.CrateType);
        Sandbox.Do("tap Stop Sign", "wait 2", "tap Crate Selector 1x1x1", "tap Play Sign", "wait 2");
        for (int i = 0; i < 5; i++)
            Sandbox.Do("swipe right", "wait 1");
        Sandbox.Do("wait 1");
        // Upload Sign appears once the test play has reached the End tile.
        Assert.True(EngineHost.Find("Upload Sign"));
        Sandbox.Do("tap Upload Sign", "wait 2");
        Assert.Equal(Stage.LevelSelection, Master.Stage);
        // Single fails unless there is exactly one custom level; its CrateType is -1 although the
        // test play used the 1x1x1 crate.
        CustomLevel uploaded = LevelManager.instance.customLevels.Single();
        Assert.True(uploaded.isUploaded && uploaded.selfMade);
        Assert.Equal(-1, uploaded.CrateType);
        Assert.Equal(uploaded, PlayTests.LevelPreview("Preview 1").level);
        // Row 5 of the level string, re-joined with the ';' that Split removed: d on column 2 from
        // the last Default tile, s on 3, d on 4 to 7, e on 8 and p on the other columns, fourteen
        // cells in all.
        Assert.Equal("p,p,d,s,d,d,d,d,e,p,p,p,p,p;", uploaded.GetLevelString().Split(';')[5] + ";");
    }

    [Fact]
    public void CustomAndRandomLevels()
    {
        Sandbox.RunWithServer(CustomAndRandomLevelsScenario);
    }

    private static void CustomAndRandomLevelsScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // Random Crate fetches a level from the server and plays it at once; its ID is at least
        // 1000000 and its status is 'a'.
        Sandbox.Do("tap Random Crate", "wait 2");
        CustomLevel random = (CustomLevel)LevelManager.instance.CurrentLevel;
        Assert.Equal(Stage.Level, Master.Stage);
        Assert.True(random.Id >= 1000000 && random.levelStatus == 'a');
        Assert.Equal("ID: " + random.Id, Text("Level Title"));
        // Auto-save stars the level and keeps it on the device.
        Assert.Equal("Star Clicked", EngineHost.Find("Star Icon").GetComponent<Image>().sprite.name);
        Assert.Contains(random, LevelManager.instance.customLevels);
        // Both taps set the flag locally and have uploaded it within the half second.
        Sandbox.Do("tap Heart Icon", "tap Report Icon", "wait 0.5");
        Assert.True(random.liked.Get() && random.liked.IsUploaded());
        Assert.True(random.reported.Get() && random.reported.IsUploaded());

        // AutoSave is switched off before the search, so level 2000002 opens with the plain Star
        // sprite and is kept only after Star Icon is tapped, making two custom levels.
        Sandbox.Do("tap Settings Button", "wait 1", "tap AutoSave Toggle", "tap GoTo Search", "wait 2");
        foreach (char digit in "2000002")
            Sandbox.Do("tap Key " + digit);
        Sandbox.Do("tap Go Button", "wait 2");
        Assert.Equal("Star", EngineHost.Find("Star Icon").GetComponent<Image>().sprite.name);
        Sandbox.Do("tap Star Icon", "wait 0.5");
        Assert.Equal(2, LevelManager.instance.customLevels.Count);

        // Preview 2 on the custom page is the second saved level, 2000002.
        Sandbox.Do("tap Menu Sign", "wait 2", "tap Custom Crate", "wait 2", "tap Preview 2", "wait 2");
        Assert.Equal(2000002, LevelManager.instance.CurrentLevel.Id);
        Assert.Equal(Stage.Level, Master.Stage);
        // From the page a saved online level plays as a custom one, and its win goes back to the page.
        Assert.False(LevelManager.instance.RandomLevels);
        Assert.False(EngineHost.Find("Heart Icon"));
    }

    [Fact]
    public void FindLevelById()
    {
        // The same search flow runs twice: with a server that answers, then with none, for the
        // connection error.
        Sandbox.RunWithServer(FindLevelByIdScenario);
        Sandbox.Run(NoConnectionScenario);
    }

    private static void FindLevelByIdScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        Sandbox.Do("tap Settings Button", "wait 1", "tap GoTo Search", "wait 2");
        // The field holds at most seven digits, so the 8 is dropped and the two X keys remove 7
        // and 6: 1234567 becomes 12345.
        foreach (string key in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "X", "X" })
            Sandbox.Do("tap Key " + key);
        Assert.Equal("12345", Text("Level ID"));
        // 12345 matches no level on the server, so the digits are replaced by the message.
        Sandbox.Do("tap Go Button", "wait 1");
        Assert.Equal("Level not found", Text("Level ID"));
        // 1000002, typed after the message, is a level the server reports as banned.
        foreach (char digit in "1000002")
            Sandbox.Do("tap Key " + digit);
        Sandbox.Do("tap Go Button", "wait 1");
        Assert.Equal("Banned", Text("Level ID"));
        // A pasted five-digit value is refused with Wrong input; next, 3000001 with a space on
        // each side is accepted and its level opened.
        Sandbox.Do("clipboard 12345", "tap Paste Button");
        Assert.Equal("Wrong input", Text("Level ID"));
        Sandbox.Do("clipboard  3000001 ", "tap Paste Button", "wait 2");
        Assert.Equal(Stage.Level, Master.Stage);
        Assert.Equal(3000001, LevelManager.instance.CurrentLevel.Id);

        // The link command opens level 2000001 directly while another level is being played.
        Sandbox.Do("link 2000001", "wait 3");
        Assert.Equal(2000001, LevelManager.instance.CurrentLevel.Id);
        Assert.Equal(Stage.Level, Master.Stage);
    }

    private static void NoConnectionScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // Without RunWithServer the address points at a free port with no listener, so Go reports
        // No connection.
        Sandbox.Do("tap Settings Button", "wait 1", "tap GoTo Search", "wait 2", "tap Key 5", "tap Go Button", "wait 1");
        Assert.Equal("No connection", Text("Level ID"));
    }

    [Fact]
    public void CopyLevelId()
    {
        Sandbox.RunWithServer(CopyLevelIdScenario);
    }

    private static void CopyLevelIdScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // Copy Icon puts the bare ID on the clipboard, and the confirmation text shows it in green
        // italics.
        Sandbox.Do("link 2000001", "wait 3", "tap Copy Icon", "wait 1");
        Assert.Equal("2000001", UniPasteBoard.GetClipBoardString());
        Assert.Contains("[<i><color=#008000ff>2000001</color></i>] have been copied", Text("Clip Title"));
        // The tap at 540,100 closes the confirmation; setting the clipboard to nothing proves that
        // Copy ID Button in the settings copies the ID again, leaving ClipHolderScreen and
        // SettingsScreen open in that order.
        Sandbox.Do("tapat 540 100", "wait 1", "clipboard nothing", "tap Settings Button", "wait 1", "tap Copy ID Button", "wait 1");
        Assert.Equal("2000001", UniPasteBoard.GetClipBoardString());
        Assert.Equal(new[] { "ClipHolderScreen", "SettingsScreen" }, BaseWindow.activeWindows.Select(window => window.name));
    }

    [Fact]
    public void NetworkDialogs()
    {
        // Three setups: a working server, no server at all, and a server whose minimum version is
        // 9.0.
        Sandbox.RunWithServer(ConnectingScenario);
        Sandbox.Run(FailureScenario);
        Sandbox.RunWithServer(OutdatedScenario, "9.0");
    }

    private static void ConnectingScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // Holding the touch for one frame shows the connecting dialog before the request finishes;
        // after the release and two seconds the dialog is closed and the random level is playing.
        EngineHost.TouchBegin(EngineHost.ScreenPoint(EngineHost.Find("Random Crate")));
        EngineHost.Step();
        Assert.Equal("Connecting to server...", Text("Dialog Text"));
        EngineHost.TouchEnd();
        EngineHost.Wait(2);
        Assert.Empty(BaseWindow.activeWindows);
        Assert.Equal(Stage.Level, Master.Stage);
    }

    private static void FailureScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // With nothing listening, the request fails within a second and the failure text takes the
        // dialog's place, leaving a single DialogScreen.
        Sandbox.Do("tap Random Crate", "wait 1");
        Assert.Equal("There is a problem connecting to the servers, check your connection and try again", Text("Dialog Text"));
        Assert.Equal(new[] { "DialogScreen" }, BaseWindow.activeWindows.Select(window => window.name));
        // A tap away from the dialog closes it.
        Sandbox.Do("tapat 540 100", "wait 1");
        Assert.Empty(BaseWindow.activeWindows);
        // A failure that comes after the connecting dialog was closed shows on its own.
        WindowManager.instance.dialogScreen.StartDialog(new Dialog(DialogType.NET_CONN) { Message = "Failed", UpdatePreviesDialog = true });
        EngineHost.Wait(1);
        Assert.Equal("Failed", Text("Dialog Text"));
        Assert.Equal(new[] { "DialogScreen" }, BaseWindow.activeWindows.Select(window => window.name));
    }

    private static void OutdatedScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        Sandbox.Do("tap Random Crate", "wait 1");
        Assert.Equal("You are using an outdated version of the game, please update game to use online functionality", Text("Dialog Text"));
        // After the outdated answer the player stays on the menu.
        Assert.Equal(Stage.Menu, Master.Stage);
    }

    [Fact]
    public void RequestRules()
    {
        Sandbox.RunWithServer(RequestRulesScenario);
    }

    private static void RequestRulesScenario()
    {
        Sandbox.Start();
        EngineHost.Wait(6);
        // Upload, then fetch by ID.
        CustomLevel level = new CustomLevel("s,d,e;") { CrateType = -1, bestMoves = 9, selfMade = true };
        Run(level.UploadEditorLevel());
        Assert.True(level.isUploaded);
        // The server hands out seven-digit IDs.
        Assert.InRange(level.Id, 1000000, 9999999);
        Level downloaded = null;
        // The handler stays subscribed, so the GetSpecificLevel call after the reports refills
        // downloaded as well.
        LevelManager.instance.OnSpecificLevelDownloaded += found => downloaded = found;
        // GetSpecificLevel is not passed to Run, so the half-second wait is given here.
        LevelManager.instance.GetSpecificLevel(level.Id);
        EngineHost.Wait(0.5f);
        Assert.Equal("s,d,e;", downloaded.GetLevelString());
        Assert.Equal(1, downloaded.CrateType);
        // An unchanged level string is not uploaded twice.
        CustomLevel copy = new CustomLevel("s,d,e;") { CrateType = -1, selfMade = true, Id = 0 };
        level.SaveLevel();
        Run(copy.UploadEditorLevel());
        Assert.False(copy.isUploaded);

        // Likes and saves are counted by the server and read back.
        Run(level.UploadLike(true, null));
        Run(level.UploadStar(true, null));
        Run(level.DownloadLikesAndSaves());
        Assert.Equal(new[] { 1, 1 }, new[] { level.likes, level.saves });
        // Taking the like back brings the server's count from 1 to 0.
        Run(level.UploadLike(false, null));
        Run(level.DownloadLikesAndSaves());
        Assert.Equal(0, level.likes);

        // A better result than the best moves reaches the server, a worse one leaves it.
        level.SaveMoves(5);
        // SaveMoves is not passed to Run, so the wait gives its request time before DownloadMoves
        // reads the result back.
        EngineHost.Wait(0.5f);
        Run(level.DownloadMoves());
        Assert.Equal(5, level.bestMoves);
        // 7 is worse than the best of 5, so both bestMoves and selfBestMoves stay at 5.
        level.SaveMoves(7);
        EngineHost.Wait(0.5f);
        Run(level.DownloadMoves());
        Assert.Equal(new[] { 5, 5 }, new[] { level.bestMoves, level.selfBestMoves });

        // Three players report the level, and it is banned.
        for (int i = 0; i < 3; i++)
            Run(new CustomLevel { Id = level.Id }.UploadReport(true, null));
        LevelManager.instance.GetSpecificLevel(level.Id);
        EngineHost.Wait(0.5f);
        Assert.Equal('c', downloaded.levelStatus);

        // Without a connection nothing counts as uploaded, and the level says so again later.
        LevelManager.instance.serverAddress = "http://127.0.0.1:" + Sandbox.FreePort();
        Run(level.UploadLike(true, null));
        Assert.True(level.liked.Get());
        Assert.False(level.liked.IsUploaded());
        // Taken back to the value the server has, the like is in sync again.
        Run(level.UploadLike(false, null));
        Assert.True(!level.liked.Get() && level.liked.IsUploaded());
    }

    /// <summary>
    /// Starts the routine on LevelManager and gives it half a second of game time; a request still
    /// running after that is not waited for, so the asserts that follow would see old values.
    /// </summary>
    private static void Run(IEnumerator routine)
    {
        LevelManager.instance.StartCoroutine(routine);
        EngineHost.Wait(0.5f);
    }

    public static string Text(string name)
    {
        return EngineHost.Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// Takes the column first, as the tapcell commands do, and hands the values to
    /// ConvertCoordinate as row, then column.
    /// </summary>
    private static Field Cell(int column, int row)
    {
        return CharacterManager.instance.fieldManager.GetField(global::LevelManager.ConvertCoordinate(row, column));
    }
}
