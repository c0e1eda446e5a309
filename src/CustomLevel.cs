/*
 * Extends a level with server-backed social state: like, report and save flags that each pair a
 * wanted value with an uploaded one, cached like and save counts, move records and an upload flag.
 * Each upload coroutine first waits until no request for the same flag is in flight, sends a
 * request only when the wanted value differs from the uploaded one, then records the outcome and
 * persists through SaveLevel. Loading from JSON restores these fields and at once calls
 * UpdateLevelInfo, which starts coroutines on LevelManager to refresh counts and best moves and to
 * retry anything not yet uploaded. SetLoadState moves the level between LevelManager's selectable
 * and unsaved lists according to the saved flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IXVELIX.Webhandling;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CustomLevel : Level {

    public bool selfMade;
    /// <summary>
    /// Set to true only when UploadEditorLevel's request succeeds; while false, UpdateLevelInfo
    /// retries the upload for self-made levels.
    /// </summary>
    public bool isUploaded;
    /// <summary>
    /// Sent with the level upload and persisted under "LevelVersion"; the editor sets it to 1.01
    /// before uploading.
    /// </summary>
    public float levelVersion;

    /// <summary>
    /// Last counts received from the server, persisted so DownloadLikesAndSaves can report them
    /// before its request returns.
    /// </summary>
    public int likes;
    public int saves;

    /// <summary>
    /// Each starts as (false, false); ExtendParseCustom replaces it with the stored pair when the
    /// JSON node exists.
    /// </summary>
    public UploadableVariable liked = new UploadableVariable(false, false);
    public UploadableVariable reported = new UploadableVariable(false, false);
    public UploadableVariable saved = new UploadableVariable(false, false);

    public CustomLevel(string level) : base(level) { }
    public CustomLevel(string[,] level) : base(level) { }
    public CustomLevel() { }

    /// <summary>
    /// Waits while another save upload for this level is running, so two requests for the same flag
    /// never overlap. If the wanted status already equals the uploaded one, no request is sent and
    /// the flag is set with false as its second argument. The callback gets the requested status
    /// whether or not the request succeeded, and the level is persisted last.
    /// </summary>
    public IEnumerator UploadStar (bool saveStatus, Action<bool> callback) {
        while (saved.IsUploading) {
            yield return null;
        }

        if (saveStatus != saved.GetUploaded()) {
            saved.IsUploading = true;
            IEnumerator requestIE = LevelManager.instance.SendRequest(Database.Request.SaveLevel, "save_id", Id.ToString(), "save", saveStatus.ToString()).ienumerator;
            // Waits each frame until the request's enumerator has a non-null Current, which is
            // then cast to the parsed JSON and its success flag.
            while (requestIE.Current == null) {
                yield return null;
            }
            KeyValuePair<JSONNode, bool> result = (KeyValuePair<JSONNode, bool>) requestIE.Current;
            saved.Set(saveStatus, result.Value);
            saved.IsUploading = false;
        } else {
            saved.Set(saveStatus, false);
        }

        if (callback != null) {
            callback(saveStatus);
        }

        SaveLevel();
    }

    /// <summary>
    /// The server answers "false" under "Moves" when it has no record; otherwise the count sits at
    /// Moves.Moves. A count of zero or less becomes 999999 so any local result beats it; for
    /// example a stored 0 becomes 999999, and a local best of 12 then triggers UploadMoves. On a
    /// failed request nothing changes.
    /// </summary>
    public IEnumerator DownloadMoves () {
        IEnumerator requestIE = LevelManager.instance.SendRequest(Database.Request.GetBestMoves, "level_id", Id.ToString()).ienumerator;
        while (requestIE.Current == null) {
            yield return null;
        }
        KeyValuePair<JSONNode, bool> result = (KeyValuePair<JSONNode, bool>) requestIE.Current;
        if (result.Value && (string) result.Key["Moves"] != "false") {
            bestMoves = result.Key["Moves"]["Moves"].AsInt;
            if (bestMoves <= 0) {
                bestMoves = 999999;
            }
            if (selfBestMoves < bestMoves) {
                UploadMoves();
            }
        }
    }

    public override void SaveMoves (int movesUsed) {
        // The base call runs first so selfBestMoves already holds the new result when UploadMoves
        // compares it.
        base.SaveMoves(movesUsed);
        UploadMoves();
    }

    /// <summary>
    /// A bestMoves of zero or less counts as no known record, so the local count is sent in that
    /// case too.
    /// </summary>
    public void UploadMoves () {
        // Only a better local result is sent. Nothing waits for the request's answer.
        if (selfBestMoves < bestMoves || bestMoves <= 0)
            LevelManager.instance.SendRequest(Database.Request.CompleteLevel, "level_id", Id.ToString(), "Moves", selfBestMoves.ToString());
    }

    /// <summary>
    /// Same wait, compare, send and persist sequence as UploadStar, applied to the liked flag with
    /// the LikeLevel request.
    /// </summary>
    public IEnumerator UploadLike(bool likeStatus, Action<bool> callback) {
        Debug.Log("Like Status: " + likeStatus);
        while (liked.IsUploading) {
            yield return null;
        }

        if (likeStatus != liked.GetUploaded()) {
            liked.IsUploading = true;
            IEnumerator requestIE = LevelManager.instance.SendRequest(Database.Request.LikeLevel, "like_id", Id.ToString(), "like", likeStatus.ToString()).ienumerator;
            while (requestIE.Current == null) {
                yield return null;
            }
            KeyValuePair<JSONNode, bool> result = (KeyValuePair<JSONNode, bool>) requestIE.Current;
            liked.Set(likeStatus, result.Value);
            liked.IsUploading = false;
        } else {
            liked.Set(likeStatus, false);
        }

        if (callback != null) {
            callback(likeStatus);
        }
        SaveLevel();

    }

    /// <summary>
    /// The callback runs twice: once at once with the cached counts, and again after the request
    /// with fresh counts, or the cached ones if the request failed. Counts arrive as strings and go
    /// through Convert.ToInt32; the level is persisted only when either count changed.
    /// </summary>
    public IEnumerator DownloadLikesAndSaves (Action<int, int> useLikesAndSaves = null) {
        if (useLikesAndSaves != null) {
            useLikesAndSaves(likes, saves);
        }

        IEnumerator requestIE = LevelManager.instance.SendRequest(Database.Request.GetLikesAndSaves, "level_id", Id.ToString()).ienumerator;
        while (requestIE.Current == null) {
            yield return null;
        }
        KeyValuePair<JSONNode, bool> result = (KeyValuePair<JSONNode, bool>) requestIE.Current;
        if (result.Value) {
            int likesReceived = Convert.ToInt32((string) result.Key["Likes"]);
            int savesReceived = Convert.ToInt32((string) result.Key["Saves"]);
            if (likesReceived != likes || savesReceived != saves) {
                likes = likesReceived;
                saves = savesReceived;
                SaveLevel();
            }
            
        }
        if (useLikesAndSaves != null) {
            useLikesAndSaves(likes, saves);
        }
    }

    /// <summary>
    /// Same sequence as UploadStar for the reported flag, with both parts of the server answer
    /// written to the log.
    /// </summary>
    public IEnumerator UploadReport (bool reportStatus, Action<bool> callback) {
        while (reported.IsUploading) {
            yield return null;
        }

        if (reportStatus != reported.GetUploaded()) {
            reported.IsUploading = true;
            IEnumerator requestIE = LevelManager.instance.SendRequest(Database.Request.Report, "report_id", Id.ToString(), "reported", reportStatus.ToString()).ienumerator;
            while (requestIE.Current == null) {
                yield return null;
            }
            KeyValuePair<JSONNode, bool> result = (KeyValuePair<JSONNode, bool>) requestIE.Current;
            Debug.Log("Key: " + result.Key);
            Debug.Log("Value: " + result.Value);
            reported.Set(reportStatus, result.Value);
            reported.IsUploading = false;
        } else {
            reported.Set(reportStatus, false);
        }

        if (callback != null) {
            callback(reportStatus);
        }
        SaveLevel();
    }
    
    /// <summary>
    /// Skips the request when LevelManager already holds the same level string. On success the
    /// server's level_id becomes Id, isUploaded turns true and the callback receives the Id. On
    /// failure, a level with Id 0 gets a local Id from the PlayerPrefs counter: a stored 4 gives Id
    /// 5 and saves 5 back. From the editor, the draft is then cleared and level selection opens at
    /// its last page for this crate type.
    /// </summary>
    public IEnumerator UploadEditorLevel(bool fromEditor = false, Action<int> callback = null) {
        // Stays default when no request is made, so its success flag reads false below.
        KeyValuePair<JSONNode, bool> result = new KeyValuePair<JSONNode, bool>();
        bool doesLevelExist = LevelManager.instance.LevelStringExists(GetLevelString());

        if (!doesLevelExist) {
            // The editor stores CrateType as a negative number, so the absolute value is sent.
            IEnumerator requestIE = LevelManager.instance.SendRequest(Database.Request.UploadLevel, "level_string_in", GetLevelString(), "crate", Mathf.Abs(CrateType).ToString(), "moves", bestMoves.ToString(), "levelversion", levelVersion.ToString()).ienumerator;
            while (requestIE.Current == null) {
                yield return null;
            }
            result = (KeyValuePair<JSONNode, bool>) requestIE.Current;
            if (result.Value) {
                Id = Convert.ToInt32((string) result.Key["level_id"]);
                isUploaded = true;
                if (callback != null) {
                    callback(Id);
                }
            } else if (Id == 0){
                int idCounter = PlayerPrefs.GetInt("IDCounter");
                Id = ++idCounter;
                PlayerPrefs.SetInt("IDCounter", idCounter);
                isUploaded = false;
                PlayerPrefs.Save();
            }
        }

        if (fromEditor) {
            if (!doesLevelExist) {
                // Marks the level as saved, with the request's success flag as second argument,
                // before persisting it.
                saved.Set(true, result.Value);
                SetLevelLocalState(false);
            }
            LevelEditor.instance.ClearEditorLevel();
            LevelSelection.instance.OpenLastPageOfLevelSelection(CrateType);
        }
    }
    
    /// <summary>
    /// Every task runs as a coroutine on LevelManager and nothing here waits for them; uploads
    /// start only for flags whose IsUploaded reports false and for self-made levels not yet
    /// uploaded.
    /// </summary>
    public void UpdateLevelInfo() {
        LevelManager.instance.StartCoroutine(DownloadMoves());
        LevelManager.instance.StartCoroutine(DownloadLikesAndSaves());

        if (!liked.IsUploaded()) {
            LevelManager.instance.StartCoroutine(UploadLike(liked.Get(), null));
        }

        if (!reported.IsUploaded()) {
            LevelManager.instance.StartCoroutine(UploadReport(reported.Get(), null));
        }

        if (!saved.IsUploaded()) {
            LevelManager.instance.StartCoroutine(UploadStar(saved.Get(), null));
        }

        if (selfMade && !isUploaded) {
            LevelManager.instance.StartCoroutine(UploadEditorLevel());
        }
    }

    /// <summary>
    /// Persists this level through the base class, passing false.
    /// </summary>
    public void SaveLevel () {
        SetLevelLocalState(false);
    }

    /// <summary>
    /// A null node leaves the receiver unchanged; ref lets the new pair replace the field itself.
    /// </summary>
    public void GetUploadVariableFromJSON(JSONNode node, ref UploadableVariable receiver) {
        if (node != null) {
            receiver = new UploadableVariable(node["Value"].AsBool, node["UploadedValue"].AsBool);
        }
    }

    /// <summary>
    /// Writes both bools as strings under stringID, in the shape GetUploadVariableFromJSON reads
    /// back with AsBool.
    /// </summary>
    public void SaveUploadVariable(JSONNode parent, string stringID, UploadableVariable sender) {
        JSONClass temp = new JSONClass();
        temp["Value"] = sender.Get().ToString();
        temp["UploadedValue"] = sender.GetUploaded().ToString();
        parent.Add(stringID, temp);
    }

    /// <summary>
    /// Every load ends in UpdateLevelInfo, so parsing a level also starts its network refresh and
    /// any pending uploads.
    /// </summary>
    public override void ExtendParseCustom(JSONNode loadJSONNode) {
        selfMade = loadJSONNode["SelfMade"].AsBool;
        likes = loadJSONNode["Likes"].AsInt;
        saves = loadJSONNode["Saves"].AsInt;
        selfBestMoves = loadJSONNode["SelfBestMoves"].AsInt;
        isUploaded = loadJSONNode["IsUploaded"].AsBool;
        levelVersion = loadJSONNode["LevelVersion"].AsFloat;

        GetUploadVariableFromJSON(loadJSONNode["Liked"], ref liked);
        GetUploadVariableFromJSON(loadJSONNode["Reported"], ref reported);
        GetUploadVariableFromJSON(loadJSONNode["Saved"], ref saved);

        UpdateLevelInfo();
    }

    /// <summary>
    /// Uses the same keys ExtendParseCustom reads, with values stored as strings.
    /// </summary>
    public override void ExtendJSONSave(JSONNode level) {
        level["SelfMade"] = selfMade.ToString();
        level["Likes"] = likes.ToString();
        level["Saves"] = saves.ToString();
        level["IsUploaded"] = isUploaded.ToString();
        level["LevelVersion"] = levelVersion.ToString();

        SaveUploadVariable(level, "Liked", liked);
        SaveUploadVariable(level, "Reported", reported);
        SaveUploadVariable(level, "Saved", saved);
    }

    /// <summary>
    /// Removal or an unsaved level leaves it only in the unsaved list; a saved level leaves it only
    /// in the selectable list. The Contains checks keep either list free of duplicates.
    /// </summary>
    public override void SetLoadState(bool toRemove) {
        List<CustomLevel> selectableLevels = LevelManager.instance.customLevels;
        List<CustomLevel> unsavedLevels = LevelManager.instance.downloadedAndUnsavedLevels;

        if (toRemove || !saved.Get()) {
            if (selectableLevels.Contains(this)) {
                selectableLevels.Remove(this);
            }

            if (!unsavedLevels.Contains(this)) {
                unsavedLevels.Add(this);
            }
        } else if (saved.Get()) {
            if (unsavedLevels.Contains(this)) {
                unsavedLevels.Remove(this);
            }

            if (!selectableLevels.Contains(this)) {
                selectableLevels.Add(this);
            }
        }
    }
}
