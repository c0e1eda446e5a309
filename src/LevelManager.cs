using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXVELIX.Coroutines;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Holds every level (standard, custom and downloaded ones), saves the progress, spawns the current level on
/// its stage and sends the requests to the level server.
/// </summary>
public class LevelManager : Singleton<LevelManager>, IStage
{
    public delegate void OnInitializedEvent();
    /// <summary>
    /// Raised once the board of the current level is spawned; CharacterManager drops the crate in.
    /// </summary>
    public event OnInitializedEvent InitializedEvent;
    public event Action OnLevelDestroy;
    public event Action<Level> OnLevelExit;
    public event Action<CustomLevel> OnCustomLoadedLevel;
    public event Action<Level> OnSpecificLevelDownloaded;
    public event Action OnSpecificLevelNotFound;
    public event Action OnNoConnection;
    public event Action OnWebRequest;
    public event Action OnWebRequestDone;
    public event Action OnWebRequestFailed;

    /// <summary>
    /// The address of the level server, for example http://127.0.0.1:8080.
    /// </summary>
    public string serverAddress;
    /// <summary>
    /// The stage transform the level is spawned under.
    /// </summary>
    public Transform levelParent;

    /// <summary>
    /// The crate type of the current level; 0 is the level editor. Custom levels made in the editor carry it
    /// negated.
    /// </summary>
    public int level;
    /// <summary>
    /// Zero-based index of the current level in its list.
    /// </summary>
    public int sublevel;
    /// <summary>
    /// Set to 1 when the first level ever is completed, which is the instructions level.
    /// </summary>
    public int tutorialLevel;
    public Level CurrentLevel;
    /// <summary>
    /// True while the current level came from the server, by random or by its ID.
    /// </summary>
    public bool RandomLevels;

    /// <summary>
    /// The standard levels, indexed by crate type - 1.
    /// </summary>
    public List<Level>[] standardLevels = { new List<Level>(), new List<Level>(), new List<Level>() };
    public List<CustomLevel> customLevels = new List<CustomLevel>();
    public List<CustomLevel> downloadedAndUnsavedLevels = new List<CustomLevel>();
    public Level emptyLevel;

    private const string standardLevelsPath = "Levels/StandardLevels";
    private const string emptyLevelPath = "Levels/EmptyLevel";
    private const string levelProgressKey = "LevelProgress";
    private const string customLevelsKey = "CustomLevels";

    /// <summary>
    /// Per crate type, the index of the third level not completed yet; the levels after it are locked.
    /// </summary>
    private int[] thirdNonCompletedLevel = new int[3];
    private bool levelWasModified;
    private CustomLevel downloadedLevel;
    private Level nextLevel;

    /// <summary>
    /// Loads the standard levels from the data file and the progress and custom levels from PlayerPrefs.
    /// </summary>
    public void Initialize()
    {
        standardLevels = new[] { new List<Level>(), new List<Level>(), new List<Level>() };
        customLevels.Clear();
        downloadedAndUnsavedLevels.Clear();
        emptyLevel = new Level(Resources.Load<TextAsset>(emptyLevelPath).text);
        if (CurrentLevel == null)
            CurrentLevel = emptyLevel;

        JSONNode progress = JSON.Parse(PlayerPrefs.GetString(levelProgressKey, "{}"));
        JSONNode levels = JSON.Parse(Resources.Load<TextAsset>(standardLevelsPath).text);
        for (int i = 0; i < levels.Count; i++)
        {
            JSONNode node = levels[i];
            Level standardLevel = new Level(node["ID"].AsInt, node["CrateType"].AsInt, node["BestMoves"].AsInt, true, node["LevelString"].Value);
            if (progress[node["ID"].Value] != null)
                standardLevel.ParseCustomLevel(progress[node["ID"].Value]);
        }

        JSONNode custom = JSON.Parse(PlayerPrefs.GetString(customLevelsKey, "[]"));
        for (int i = 0; i < custom.Count; i++)
        {
            CustomLevel customLevel = new CustomLevel();
            customLevel.ParseCustomLevel(custom[i]);
            customLevel.SetLoadState(false);
        }

        for (int i = 0; i < standardLevels.Length; i++)
            UpdateThirdNonCompletedLevel(i);
    }

    /// <summary>
    /// The levels are saved at the end of the frame in which one was modified.
    /// </summary>
    public void SetLevelWasModified()
    {
        levelWasModified = true;
    }

    private void LateUpdate()
    {
        if (levelWasModified)
        {
            levelWasModified = false;
            SaveLevels();
        }
    }

    private void SaveLevels()
    {
        JSONClass progress = new JSONClass();
        foreach (List<Level> list in standardLevels)
            foreach (Level standardLevel in list)
                progress.Add(standardLevel.Id.ToString(), standardLevel.GetLevelSavedInJSON());
        PlayerPrefs.SetString(levelProgressKey, progress.ToString());

        JSONArray custom = new JSONArray();
        foreach (CustomLevel customLevel in customLevels.Concat(downloadedAndUnsavedLevels))
            custom.Add(customLevel.GetLevelSavedInJSON());
        PlayerPrefs.SetString(customLevelsKey, custom.ToString());
    }

    /// <summary>
    /// Plays a standard level by its index; crate type 0 opens the level editor.
    /// </summary>
    public void SetupLevel(int level, int sublevel)
    {
        SetupLevel(level, level == 0 ? emptyLevel : standardLevels[level - 1][sublevel]);
    }

    /// <summary>
    /// Plays the given level. From another stage the player is taken to the level's stage; inside a level the
    /// next one is swapped in behind the snow.
    /// </summary>
    public void SetupLevel(int level, Level setupLevel)
    {
        this.level = level;
        // Only the setup right after its download plays a level as an online one.
        RandomLevels = setupLevel == downloadedLevel;
        downloadedLevel = null;
        if (level > 0 && !(setupLevel is CustomLevel))
            sublevel = standardLevels[level - 1].IndexOf(setupLevel);
        else if (setupLevel is CustomLevel)
            sublevel = customLevels.IndexOf((CustomLevel)setupLevel);

        if (Master.Stage == Stage.Level)
        {
            nextLevel = setupLevel;
            Snow.instance.SnowEventLate += CharacterManager.instance.RemoveFields;
            Snow.instance.SnowEventLate += SpawnNextLevel;
            Snow.instance.Play(1f, 1f);
        }
        else
        {
            CurrentLevel = setupLevel;
            Previewer.instance.GoToStageVertical(level == 0 ? Stage.LevelEditor : Stage.Level);
        }
    }

    private void SpawnNextLevel()
    {
        Snow.instance.SnowEventLate -= SpawnNextLevel;
        if (OnLevelDestroy != null)
            OnLevelDestroy();
        CurrentLevel = nextLevel;
        SpawnLevel(Stage.Level);
        MovesText.instance.Show();
        MovesText.instance.SetBestMoves();
    }

    /// <summary>
    /// Spawns the current level into the character's field manager; the editor spawns its saved draft on Place
    /// tiles the player can paint.
    /// </summary>
    public void SpawnLevel(Stage stage)
    {
        FieldManager fieldManager = CharacterManager.instance.fieldManager;
        if (stage == Stage.LevelEditor)
        {
            CurrentLevel = LevelEditor.instance.LoadEditorLevel();
            emptyLevel.Instantiate(LevelEditor.instance.GetStageTransform(), false, true, fieldManager);
            fieldManager.MakeTilesInteractable();
            // The draft's tiles are changed as the editor changes them, so its start and end are registered.
            string[,] draft = CurrentLevel.GetLevelMultiString();
            for (int y = 0; y < draft.GetLength(1); y++)
                for (int x = 0; x < draft.GetLength(0); x++)
                    if (!string.IsNullOrEmpty(draft[x, y]) && draft[x, y] != "p")
                        fieldManager.GetField(ConvertCoordinate(y, x)).ChangeTile(ConvertType(draft[x, y], false), true);
            return;
        }

        CurrentLevel.Instantiate(levelParent, true, false, fieldManager);
        if (InitializedEvent != null)
            InitializedEvent();
        if (CurrentLevel is CustomLevel && OnCustomLoadedLevel != null)
            OnCustomLoadedLevel((CustomLevel)CurrentLevel);

        // The instructions level keeps the signs hidden.
        if (PlayerPrefs.GetInt("FirstPlay", 0) != 0)
        {
            MenuManager.instance.ShowSign(MenuManager.SignType.Menu);
            if (!(CurrentLevel is CustomLevel))
                MenuManager.instance.ShowSign(MenuManager.SignType.Hint);
        }
    }

    /// <summary>
    /// Removes the board and the crate of the current level.
    /// </summary>
    public void ClearLevel()
    {
        // A restart still behind the snow spawns no crate once the level is left.
        Snow.instance.SnowEvent -= CharacterManager.instance.RestartCharacter;
        Snow.instance.SnowEventLate -= CharacterManager.instance.SpawnCharacter;
        CharacterManager.instance.KillCharacter();
        CharacterManager.instance.fieldManager.DestroyFields();
        if (OnLevelDestroy != null)
            OnLevelDestroy();
    }

    /// <summary>
    /// Goes on after the result screen: the instructions level to the main menu, a level from the server to the
    /// next random level, a saved custom level back to its page and a standard level to the next one.
    /// </summary>
    public void WonLevel()
    {
        WindowManager.instance.resultScreen.CloseResult();
        if (tutorialLevel == 1)
        {
            tutorialLevel = 0;
            Previewer.instance.GoToStageVertical(Stage.Menu);
        }
        else if (RandomLevels)
        {
            LoadNextRandomLevel(Mathf.Abs(CurrentLevel.CrateType));
        }
        else if (CurrentLevel is CustomLevel)
        {
            LevelSelection.instance.BuildPreview(-1, sublevel / LevelSelection.instance.PreviewsPerPage);
            Previewer.instance.GoToStageHorizontal(Stage.LevelSelection);
        }
        else if (sublevel + 1 < standardLevels[level - 1].Count)
        {
            SetupLevel(level, sublevel + 1);
        }
        else
        {
            Previewer.instance.GoToStageVertical(Stage.Menu);
        }
    }

    /// <summary>
    /// Downloads a random level of the crate type from the server and plays it.
    /// </summary>
    public void LoadNextRandomLevel(int crateType)
    {
        StartCoroutine(DownloadLevel(SendRequest(Database.Request.GetRandomLevel, "crate", crateType.ToString()).ienumerator, true));
    }

    /// <summary>
    /// Downloads the level with the ID and raises OnSpecificLevelDownloaded, OnSpecificLevelNotFound or
    /// OnNoConnection.
    /// </summary>
    public void GetSpecificLevel(int id)
    {
        StartCoroutine(DownloadLevel(SendRequest(Database.Request.GetLevel, "level_id", id.ToString()).ienumerator, false));
    }

    private IEnumerator DownloadLevel(IEnumerator requestIE, bool random)
    {
        while (requestIE.Current == null)
        {
            yield return null;
        }
        KeyValuePair<JSONNode, bool> result = (KeyValuePair<JSONNode, bool>) requestIE.Current;
        if (!result.Value)
        {
            if (OnNoConnection != null)
                OnNoConnection();
            yield break;
        }
        if (result.Key["ID"] == null)
        {
            if (OnSpecificLevelNotFound != null)
                OnSpecificLevelNotFound();
            yield break;
        }

        // A level already kept on the device keeps its likes, saves and reports.
        int id = result.Key["ID"].AsInt;
        downloadedLevel = customLevels.Concat(downloadedAndUnsavedLevels).FirstOrDefault(lvl => lvl.Id == id)
                          ?? new CustomLevel(result.Key["LevelString"].Value) { Id = id, CrateType = result.Key["CrateType"].AsInt, isUploaded = true };
        downloadedLevel.bestMoves = result.Key["BestMoves"].AsInt;
        downloadedLevel.likes = result.Key["Likes"].AsInt;
        downloadedLevel.saves = result.Key["Saves"].AsInt;
        downloadedLevel.levelStatus = result.Key["Status"].Value[0];

        if (random)
        {
            AudioManager.Play(AudioType.Succese);
            SetupLevel(downloadedLevel.CrateType, downloadedLevel);
        }
        else if (OnSpecificLevelDownloaded != null)
        {
            OnSpecificLevelDownloaded(downloadedLevel);
        }
    }

    /// <summary>
    /// Whether a custom level with the ID and crate size is saved on the device.
    /// </summary>
    public bool LevelExistLocal(int crateType, int id)
    {
        return customLevels.Exists(lvl => lvl.Id == id && Mathf.Abs(lvl.CrateType) == Mathf.Abs(crateType));
    }

    /// <summary>
    /// Whether a custom level on the device has this level string.
    /// </summary>
    public bool LevelStringExists(string levelString)
    {
        return customLevels.Concat(downloadedAndUnsavedLevels).Any(lvl => lvl.GetLevelString() == levelString);
    }

    /// <summary>
    /// Finds the third level of the list (crate type - 1) that is not completed; when fewer are left, the last
    /// level.
    /// </summary>
    public void UpdateThirdNonCompletedLevel(int index)
    {
        List<Level> list = standardLevels[index];
        int nonCompleted = 0;
        thirdNonCompletedLevel[index] = list.Count - 1;
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].isCompleted && ++nonCompleted == 3)
            {
                thirdNonCompletedLevel[index] = i;
                break;
            }
        }
    }

    public bool IsLevelLocked(int crateType, int index)
    {
        return index > thirdNonCompletedLevel[crateType - 1];
    }

    /// <summary>
    /// The standard levels of a crate type; a negative crate type gives the saved custom levels.
    /// </summary>
    public List<T> GetLevelArray<T>(int crateType) where T : Level
    {
        IEnumerable<Level> levels = crateType > 0 ? standardLevels[crateType - 1] : customLevels.Cast<Level>();
        return levels.OfType<T>().ToList();
    }

    /// <summary>
    /// Spawns the board of a level of GetLevelArray into another field manager, for previews and hints.
    /// </summary>
    public void InitializePreview(int crateType, int index, Transform parent, FieldManager fieldManager)
    {
        GetLevelArray<Level>(crateType)[index].Instantiate(parent, true, false, fieldManager);
    }

    /// <summary>
    /// Sends a request to the level server with alternating keys and values. Requests the player waits on
    /// (levels and uploads) raise OnWebRequest, then OnWebRequestDone or OnWebRequestFailed.
    /// </summary>
    public CoroutineWrapper SendRequest(Database.Request request, params string[] keysAndValues)
    {
        bool waited = request == Database.Request.GetLevel || request == Database.Request.GetRandomLevel || request == Database.Request.UploadLevel;
        if (waited && OnWebRequest != null)
            OnWebRequest();
        CoroutineWrapper requestRoutine = new CoroutineWrapper(Database.SendRequest(request, waited, keysAndValues));
        if (waited)
            StartCoroutine(WaitForRequest(requestRoutine.ienumerator));
        return requestRoutine;
    }

    private IEnumerator WaitForRequest(IEnumerator requestIE)
    {
        while (requestIE.Current == null)
        {
            yield return null;
        }
        KeyValuePair<JSONNode, bool> result = (KeyValuePair<JSONNode, bool>) requestIE.Current;
        if (result.Value)
        {
            if (OnWebRequestDone != null)
                OnWebRequestDone();
        }
        // An outdated game has had its own dialog from Database.
        else if (!result.Key["Outdated"].AsBool && OnWebRequestFailed != null)
        {
            OnWebRequestFailed();
        }
    }

    /// <summary>
    /// Board position of the cell in a level string's row and column.
    /// </summary>
    public static Vector2 ConvertCoordinate(int y, int x)
    {
        return new Vector2(7 - x, y - 5);
    }

    /// <summary>
    /// Column and row of the level string cell at a board position.
    /// </summary>
    public static Vector2 ReconvertCoordinate(Vector2 position)
    {
        return new Vector2(7 - position.x, position.y + 5);
    }

    /// <summary>
    /// Tile type of a level string code; placeIsNone turns Place cells into holes.
    /// </summary>
    public static FieldType ConvertType(string type, bool placeIsNone)
    {
        switch (type)
        {
            case "d": return FieldType.Default;
            case "i": return FieldType.Ice;
            case "s": return FieldType.Start;
            case "e": return FieldType.End;
            case "p": return placeIsNone ? FieldType.None : FieldType.Place;
            case "w": return FieldType.Switch;
            default: return FieldType.None;
        }
    }

    /// <summary>
    /// Level string code of a tile type.
    /// </summary>
    public static string ConvertString(FieldType type)
    {
        switch (type)
        {
            case FieldType.Default: return "d";
            case FieldType.Ice: return "i";
            case FieldType.Start: return "s";
            case FieldType.End: return "e";
            case FieldType.Place: return "p";
            case FieldType.Switch: return "w";
            default: return string.Empty;
        }
    }

    public Stage GetStage() { return Stage.Level; }
    public void PreTransition(Stage fromStage, Stage toStage, bool construct) { }
    public void StartTransition(Stage fromStage, Stage toStage, bool construct) { }

    /// <summary>
    /// Entering spawns the level; leaving removes it.
    /// </summary>
    public void MidTransition(Stage fromStage, Stage toStage, bool construct)
    {
        if (construct)
        {
            SpawnLevel(Stage.Level);
        }
        else
        {
            if (OnLevelExit != null)
                OnLevelExit(CurrentLevel);
            ClearLevel();
        }
    }

    public void EndTransition(Stage fromStage, Stage toStage, bool construct) { }

    public Transform GetStageTransform()
    {
        return levelParent;
    }
}
