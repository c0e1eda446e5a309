/*
 * Runs the level editor stage: holds a 14 by 11 grid of one-letter tile codes, applies edits from
 * tile placement and keeps the draft in PlayerPrefs in encrypted form. After each edit it counts
 * the tiles connected to the start with a flood fill and shows the Play sign only when that count
 * reaches five times the crate size and a start tile exists. Play mode, winning, going back and
 * uploading switch signs through MenuManager; uploading wraps the grid in a CustomLevel and starts
 * its upload coroutine. The stage transition hooks build the editor on construct and tear it down
 * otherwise.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using IXVELIX.Touching;
using UnityEngine.UI;
using IXVELIX.Webhandling;
using IXVELIX.Encryption;

public class LevelEditor : Singleton<LevelEditor>, IStage {

    public bool InPlayMode = false;

    public TileSelector tile;
    public Field endTile;
    public Field startTile;

    [SerializeField] public GameObject visualize;
    [SerializeField] private GameObject uploadGameObject;

    /// <summary>
    /// Reset on each tile count and set to true when the flood fill reaches an "e" cell.
    /// </summary>
    public bool startIsConnectedToEnd;

    /// <summary>
    /// Crate size from 1 to 3; MinimumTiles is five times it, so size 2 needs 10 connected tiles.
    /// </summary>
    private int crateType = 1;

    /// <summary>
    /// Cell codes checked here: "s" start, "e" end, while "p", null and empty cells are not counted
    /// as connected.
    /// </summary>
    private string[,] level = new string[14, 11];

    private string savedLevelEditorKey = "SavedEditorLevel";
    private string savedLevelEditorKeyWithVersion = "SavedLevelEditorKeyWithVersion";

    /// <summary>
    /// Visited marks for the flood fill, cleared at the start of every count.
    /// </summary>
    private bool[,] tileCheck = new bool[14, 11];

    public delegate void OnChangeTileEvent();
    public event OnChangeTileEvent ChangeTileEvent;

    public enum Function {Back, Upload}

    public TileSelector Tile { get => tile; set => tile = value; }

    int MinimumTiles { get => crateType * 5; }

    void Awake () {
        visualize.SetActive(false);
    }

    public void Initialize(Level editorLevel) {
        level = editorLevel.GetLevelMultiString();
    }
        
    /// <summary>
    /// Ignored in play mode; raising ChangeTileEvent lets the previously highlighted selector turn
    /// itself back.
    /// </summary>
    public void ChangeTile (TileSelector newTile) {
        if (!InPlayMode) {
            AssignTile(newTile);
            if (ChangeTileEvent != null) {
                ChangeTileEvent();
            }
        }
    }

    public void AssignTile (TileSelector newTile) {
        Tile = newTile;
    }

    /// <summary>
    /// Keeps at most one start and one end: the former one is turned back into a Place tile, both
    /// in the scene and in the grid.
    /// </summary>
    public void SpecialTilePlaced (Field tile) {
        if (tile.originalType == FieldType.Start) {
            if (startTile != null && startTile.originalType == FieldType.Start) {
                startTile.ChangeTile(FieldType.Place, true, false, false);
                instance.ModifyLevel(LevelManager.ReconvertCoordinate(startTile.position), FieldType.Place);
            }
            startTile = tile;
        } else if (tile.originalType == FieldType.End) {
            if (endTile != null && endTile.originalType == FieldType.End) {
                endTile.ChangeTile(FieldType.Place, true, false, false);
                instance.ModifyLevel(LevelManager.ReconvertCoordinate(endTile.position), FieldType.Place);
            }
            endTile = tile;
        }
    }

    /// <summary>
    /// Starts from a copy of the empty level and merges the decrypted draft into it when one is
    /// stored.
    /// </summary>
    public Level LoadEditorLevel () {
        Level defaultEditorLevel = new Level(LevelManager.instance.emptyLevel.GetLevelString());
        if (PlayerPrefs.HasKey(savedLevelEditorKey)) {
            string localLevel = PlayerPrefs.GetString(savedLevelEditorKey);
            string normalString = Encryptor.Transchipher(localLevel, false);
            Level savedLevel = new Level(normalString);
            defaultEditorLevel.MergeLevelInto(savedLevel.GetLevelString());
        }

        return defaultEditorLevel;
    }

    public void SaveEditorLevel (string levelString) {
        PlayerPrefs.SetString(savedLevelEditorKey, Encryptor.Transchipher (levelString, true));
    }

    public void ClearEditorLevel() {
        PlayerPrefs.DeleteKey(savedLevelEditorKey);
    }

    /// <summary>
    /// The vector holds grid indices and is truncated to int. The grid is revalidated and saved
    /// after each change, and the Upload sign is hidden because only LevelWon shows it again.
    /// </summary>
    public void ModifyLevel (Vector2 vector, FieldType fieldType) {
        level[(int) vector.x, (int) vector.y] = LevelManager.ConvertString(fieldType);
        CheckValidity();
        SaveEditorLevel(Level.GetLevelStringFromMatrix(level));
        MenuManager.instance.HideSign(MenuManager.SignType.Upload);
    }

    /// <summary>
    /// If several "s" cells exist, the last one scanned is the start; with none, the count stays 0
    /// and the check fails unless the minimum is zero.
    /// </summary>
    bool CheckMinimumTiles () {
        int arraySizeX = level.GetLength (0);
        int arraySizeY = level.GetLength (1);

        Vector2 startingTile = new Vector2(-1, -1);

        startIsConnectedToEnd = false;

        for (int x = 0; x < arraySizeX; x++) {
            for (int y = 0; y < arraySizeY; y++) {
                tileCheck[x, y] = false;
                if (level[x, y] == "s") {
                    tileCheck[x, y] = true;
                    startingTile = new Vector2(x, y);
                }
            }
        }

        int numberOfAdjacentTiles = 0;

        if (startingTile.x != -1) {
            numberOfAdjacentTiles = RecursiveTileCheck(startingTile);
        }

        TileCountText.instance.SetText("Tiles: " + numberOfAdjacentTiles + "\nMinimum: " + MinimumTiles);
        return numberOfAdjacentTiles >= MinimumTiles;
    }

    /// <summary>
    /// Returns 1 for this cell plus the counts of its unvisited walkable neighbours. Each neighbour
    /// is marked before recursing, so every cell is counted once; the depth can reach the grid's
    /// 154 cells.
    /// </summary>
    int RecursiveTileCheck(Vector2 pos) {
        int arraySizeX = level.GetLength(0);
        int arraySizeY = level.GetLength(1);

        int tileAmount = 1;

        if (pos.x > 0 && CheckTileValid(pos.x - 1, pos.y) ) {
            tileCheck[(int) pos.x - 1, (int) pos.y] = true;
            tileAmount += RecursiveTileCheck(new Vector2(pos.x - 1, pos.y));
        }
        if (pos.x < arraySizeX - 1 && CheckTileValid(pos.x + 1, pos.y)) {
            tileCheck[(int) pos.x + 1, (int) pos.y] = true;
            tileAmount += RecursiveTileCheck(new Vector2(pos.x + 1, pos.y));
        }
        if (pos.y > 0 && CheckTileValid(pos.x, pos.y - 1) ) {
            tileCheck[(int) pos.x, (int) pos.y - 1] = true;
            tileAmount += RecursiveTileCheck(new Vector2(pos.x, pos.y - 1));
        }
        if (pos.y < arraySizeY - 1 && CheckTileValid(pos.x, pos.y + 1) ) {
            tileCheck[(int) pos.x, (int) pos.y + 1] = true;
            tileAmount += RecursiveTileCheck(new Vector2(pos.x, pos.y + 1));
        }

        return tileAmount;
    }

    /// <summary>
    /// Besides answering, it records reaching an end cell as a side effect.
    /// </summary>
    bool CheckTileValid(float x, float y) {
        if (!string.IsNullOrEmpty(level[(int) x, (int) y]) && level[(int) x, (int) y] != "p" && tileCheck[(int) x, (int) y] == false) {
            if (level[(int) x, (int) y] == "e") {
                startIsConnectedToEnd = true;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// A missing start tile makes the level invalid even when enough tiles are connected.
    /// </summary>
    public void CheckValidity () {
        bool minTiles = CheckMinimumTiles();
        if (minTiles && startTile != null) {
            LevelIsValid();
        } else {
            LevelIsInvalid();
        }
    }

    public void LevelIsValid () {
        MenuManager.instance.ShowSign(MenuManager.SignType.Play, -1);
    }

    public void LevelIsInvalid () {
        MenuManager.instance.HideSign(MenuManager.SignType.Play);
    }

    /// <summary>
    /// Resets the grid and the start, end and play mode state so the next construct starts fresh.
    /// </summary>
    public void DestroyLevelEditor () {
        LevelManager.instance.ClearLevel();
        CharacterManager.instance.fieldManager.DestroyFields();
        level = new string[14, 11];
        startTile = null;
        endTile = null;
        InPlayMode = false;
    }

    public void GoToPlayMode () {
        if (!InPlayMode) {
            InPlayMode = true;
            CharacterManager.instance.ReInitialize(crateType);
            MenuManager.instance.HideSign(MenuManager.SignType.Play);
            MenuManager.instance.HideSign(MenuManager.SignType.Menu);
            MenuManager.instance.HideSign(MenuManager.SignType.Upload);
            MenuManager.instance.ShowSign(MenuManager.SignType.Stop, -1);
        }
    }

    /// <summary>
    /// Showing Upload here means only a level that has been won in play mode can be uploaded.
    /// </summary>
    public void LevelWon () {
        InPlayMode = false;
        SetEditorSigns();
        MenuManager.instance.ShowSign(MenuManager.SignType.Upload, -1);
        CharacterManager.instance.KillCharacter(0.5f);
    }

    /// <summary>
    /// The crate type is stored negative and the move count of the last run becomes both best and
    /// own best result.
    /// </summary>
    public void UploadPressed () {
        MenuManager.instance.HideSign(MenuManager.SignType.Upload);
        CustomLevel cLevel = new CustomLevel(level);
        cLevel.CrateType = -crateType;
        cLevel.bestMoves = CharacterManager.instance.moves;
        cLevel.selfBestMoves = CharacterManager.instance.moves;
        cLevel.selfMade = true;
        cLevel.levelVersion = 1.01f;
        StartCoroutine(cLevel.UploadEditorLevel(true));
    }

    public void BackPressed () {
        InPlayMode = false;
        SetEditorSigns();
        CharacterManager.instance.KillCharacter(0.5f);
    }

    public void SetEditorSigns () {
        MenuManager.instance.HideSign(MenuManager.SignType.Stop);
        MenuManager.instance.ShowSign(MenuManager.SignType.Menu, -1);
        MenuManager.instance.ShowSign(MenuManager.SignType.Play, -1);
    }

    /// <summary>
    /// Any value other than the two named sizes maps to 3; unlike CratePressed, no revalidation
    /// follows.
    /// </summary>
    public void CrateSelected (CrateSelector.CrateType cType) {
        switch(cType) {
            case CrateSelector.CrateType.c1x1x1:
                crateType = 1;
                break;
            case CrateSelector.CrateType.c2x1x1:
                crateType = 2;
                break;
            default:
                crateType = 3;
                break;
        }
    }

    /// <summary>
    /// Unlike CrateSelected, this takes the size as an int straight from SizeButton (1..3) and
    /// revalidates right away, since the minimum tile count depends on it.
    /// </summary>
    public void CratePressed (int size) {
        MenuManager.instance.HideSign(MenuManager.SignType.Upload);
        crateType = size;
        if (!CheckMinimumTiles() || startTile == null)
            LevelIsInvalid();
        else
            LevelIsValid();
    }

    public Stage GetStage() { return Stage.LevelEditor; }

    public void PreTransition(Stage fromStage, Stage toStage, bool construct) {}
    public void StartTransition(Stage fromStage, Stage toStage, bool construct) {}
    /// <summary>
    /// On construct the level is spawned before Initialize copies its grid, and CheckValidity then
    /// sets the Play sign for it.
    /// </summary>
    public void MidTransition(Stage fromStage, Stage toStage, bool construct) {
        if (construct) {
            DataLog.instance.LogData("LevelEditorEnter", 1);
            LevelManager.instance.SpawnLevel(toStage);
            Initialize(LevelManager.instance.CurrentLevel);
            MenuManager.instance.ShowSign(MenuManager.SignType.Menu, -1);
            TileCountText.instance.Show();
            CheckValidity();
            Tile.Animate(true);
        } else {
            DestroyLevelEditor();
        }
    }
    public void EndTransition(Stage fromStage, Stage toStage, bool construct) {}

    public Transform GetStageTransform() {
        return visualize.transform;
    }
}
