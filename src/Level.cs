/*
 * Holds a level grid as a string of rows separated by ';' and cells separated by ','. It converts
 * that string to and from a string matrix indexed [column, row], and builds the level in the scene
 * by passing each cell to a FieldManager. On completion it scores stamps from the move count
 * against bestMoves, keeps the player's best count, and registers the level in LevelManager's list
 * for its crate type. JSON save and load cover the same fields, with virtual hooks for subclasses
 * to add more.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class Level
{
    public int bestMoves = -1;
    /// <summary>
    /// Starts very high so the first completed count is lower and gets stored; SaveMoves also
    /// overwrites it when it is zero or negative.
    /// </summary>
    public int selfBestMoves = 99999999;
    protected int crateType = -1;
    protected string levelString;
    protected int id = -1;
    public Transform parent;
    public int stampsReceived;
    public bool isCompleted;
    public char levelStatus = 'a';
    public bool edited;
    public int hintCounter;
    public bool correctMovesHintEnable;

    public Level(string level)
    {
        levelString = level;
    }

    /// <summary>
    /// crateType is assigned before SetLevelLocalState runs, because SetLoadState picks the list at
    /// index CrateType - 1; LevelManager.instance must already exist.
    /// </summary>
    public Level(int Id, int crateType, int bestMoves, bool saveOnDisc, string level)
    {
        this.Id     = Id;
        levelString = level;
        this.bestMoves = bestMoves;
        this.crateType    = crateType;
        SetLevelLocalState();
    }

    public Level(string[,] level)
    {
        SetLevelString(level);
    }

    public Level()
    {
    }

    public int CrateType
    {
        get => crateType;
        set => crateType = value;
    }

    public int Id
    {
        get => id;
        set => id = value;
    }

    /// <summary>
    /// Cells of secondLevel overwrite the base, except empty or "p" cells, which keep the base
    /// value; e.g. base "a,b;" merged with "p,c;" gives "a,c;". The loops use the merge grid's
    /// size, so a merge grid wider or taller than the base throws.
    /// </summary>
    public void MergeLevelInto(string secondLevel)
    {
        string[,] mergLevelMatrix    = GetLevelMultiString(secondLevel);
        string[,] baseLevelMatrix    = GetLevelMultiString(levelString);
        for (int y = 0; y < mergLevelMatrix.GetLength(1); y++)
        {
            for (int x = 0; x < mergLevelMatrix.GetLength(0); x++)
            {
                if (mergLevelMatrix[x, y] != "p" && mergLevelMatrix[x, y] != string.Empty)
                {
                    baseLevelMatrix[x, y] = mergLevelMatrix[x, y];
                }
            }
        }
        SetLevelString(baseLevelMatrix);
    }

    public void SetLevelString(string[,] levelMatrix)
    {
        levelString = GetLevelStringFromMatrix(levelMatrix);
    }

    public static string GetLevelStringFromMatrix(string[,] levelMatrix)
    {
        var str      = string.Empty;
        for (var y = 0; y < levelMatrix.GetLength(1); y++)
        {
            // Each row is its cells joined by commas, then ';' is appended even after the last
            // row, so [a,b / c,d] becomes "a,b;c,d;".
            for (var x = 0; x < levelMatrix.GetLength(0); x++) str += (x == 0 ? string.Empty : ",") + levelMatrix[x, y];

            str += ";";
        }

        return str;
    }

    public void Instantiate(Transform setParent = null, bool removePlace = true, bool addColliders = false, FieldManager fieldManager = null)
    {
        parent = setParent;
        ParseString(removePlace, addColliders, fieldManager);
    }

    public void ParseString(bool removePlace = true, bool addColliders = true, FieldManager fieldManager = null)
    {
        // Empty rows are kept here, so the trailing ';' gives a last row whose single empty cell
        // is skipped below.
        string[] rows = levelString.Split(';');
        for (var y = 0; y < rows.Length; y++)
        {
            string[] cells = rows[y].Split(',');
            for (var x = 0; x < cells.Length; x++)
                if (cells[x] != string.Empty)
                    if (cells[x] != "p" || !removePlace)
                    {
                        fieldManager.InstantiateField(LevelManager.ConvertCoordinate(y, x), LevelManager.ConvertType(cells[x], false), parent, addColliders);
                    }
        }
    }

    public string GetLevelString()
    {
        return levelString;
    }

    public override string ToString()
    {
        return "Level" + "\n[ID:" + Id + "]\n[Crate:" + CrateType + "]" + "\n[String|" + levelString + "]";
    }

    public static string[,] GetLevelMultiString(string levelString)
    {
        // Empty rows are dropped, so the trailing ';' written by GetLevelStringFromMatrix does not
        // add a blank row. An empty string leaves rows empty and rows[0] throws.
        string[] rows = levelString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        // Width comes from the first row; a later row with more cells throws, and one with fewer
        // leaves null entries.
        var matrix = new string[rows[0].Split(',').Length, rows.Length];
        for (var y = 0; y < rows.Length; y++)
        {
            string[] cells = rows[y].Split(',');
            for (var x = 0; x < cells.Length; x++) matrix[x, y] = cells[x];
        }

        return matrix;
    }

    public string[,] GetLevelMultiString()
    {
        return GetLevelMultiString(levelString);
    }

    public int LevelComplete()
    {
        isCompleted = true;
        var stamps    = 0;
        int movesUsed = CharacterManager.instance.moves;
        // With bestMoves 20: up to 20 moves gives 3, up to 30 gives 2. With bestMoves 10 and 18
        // moves, 18 exceeds 15, but 5 ≤ 8 and 18 ≤ 10 + 8, so 2 stamps.
        if (movesUsed <= bestMoves)
            stamps                  = 3;
        else if (movesUsed <= (int)(bestMoves * 1.5f) || bestMoves * 0.5f <= 8 && movesUsed <= bestMoves + 8)
            stamps                  = 2;
        else
            stamps                  = 1;

        // stampsReceived only ever rises, so replaying with more moves keeps the earlier stamp
        // count.
        if (stamps > stampsReceived) stampsReceived = stamps;
        SaveMoves(movesUsed);
        SetLevelLocalState();
        return stamps;
    }

    public void ParseCustomLevel(JSONNode loadJSONNode)
    {
        crateType     = loadJSONNode["CrateType"].AsInt;
        levelString   = loadJSONNode["LevelString"].Value;
        bestMoves     = loadJSONNode["BestMoves"].AsInt;
        stampsReceived = loadJSONNode["StampsReceived"].AsInt;
        isCompleted    = loadJSONNode["IsCompleted"].AsBool;
        selfBestMoves  = loadJSONNode["SelfBestMoves"].AsInt;
        Id            = loadJSONNode["ID"].AsInt;
        hintCounter   = loadJSONNode["HintCounter"].AsInt;
        ExtendParseCustom(loadJSONNode);
    }

    public JSONNode GetLevelSavedInJSON()
    {
        // Numbers and the bool are stored as strings; ParseCustomLevel reads them back with AsInt
        // and AsBool under the same keys.
        JSONNode node = new JSONClass();
        node["ID"] = Id.ToString();
        node["CrateType"] = crateType.ToString();
        node["LevelString"] = levelString;
        node["BestMoves"] = bestMoves.ToString();
        node["SelfBestMoves"] = selfBestMoves.ToString();
        node["StampsReceived"] = stampsReceived.ToString();
        node["IsCompleted"] = isCompleted.ToString();
        node["HintCounter"] = hintCounter.ToString();
        ExtendJSONSave(node);
        return node;
    }

    /// <summary>
    /// delete is passed to SetLoadState, whose base version ignores it.
    /// </summary>
    public void SetLevelLocalState(bool delete = false)
    {
        SetLoadState(delete);
        edited = true;
        LevelManager.instance.SetLevelWasModified();
    }

    public virtual void ExtendJSONSave(JSONNode level)
    {
    }

    public virtual void ExtendParseCustom(JSONNode level)
    {
    }

    public virtual void SaveMoves(int movesUsed)
    {
        if (selfBestMoves > movesUsed || selfBestMoves <= 0) selfBestMoves                                         = movesUsed;
    }

    public virtual void SetLoadState(bool toRemove)
    {
        // CrateType is 1-based here. An entry with the same Id blocks adding this instance and
        // stays in place unchanged, so no duplicate Ids are added.
        List<Level> list = LevelManager.instance.standardLevels[CrateType - 1];

        Level level = list.Find(lvl => lvl.Id == Id);
        if (level == null) list.Add(this);
    }
}
