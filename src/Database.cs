using System;
using System.Collections;
using System.Collections.Generic;
using IXVELIX.Webhandling;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The game's link to its level server: every request is a form posted to the server address on
/// LevelManager, answered in JSON.
/// </summary>
public static class Database {
	/// <summary>
	/// The server's requests; each name is also the path it is posted to.
	/// </summary>
	public enum Request { GetLevel, GetRandomLevel, UploadLevel, SaveLevel, LikeLevel, Report, CompleteLevel, GetBestMoves, GetLikesAndSaves }

	/// <summary>
	/// Raised when the server turns a notifying request down because this version of the game is
	/// too old.
	/// </summary>
	public static event Action OnVersionOutdated;

	private static LevelManager levelManager;

	/// <summary>
	/// Keeps the level manager, whose serverAddress names the server.
	/// </summary>
	public static void Initialize(LevelManager levelManager) {
		Database.levelManager = levelManager;
	}

	/// <summary>
	/// Posts the request's form, with the game version added, to the server. Yields null until the
	/// answer is in, then one KeyValuePair&lt;JSONNode, bool&gt;: the answer and whether the request
	/// succeeded. A failed transfer, an answer that is not a JSON object, or an outdated version
	/// fails; the answer is then an empty JSONClass, or the server's answer when it was outdated.
	/// </summary>
	/// <param name="request">The request.</param>
	/// <param name="notify">Raise OnVersionOutdated if the server says the version is outdated.</param>
	/// <param name="keysAndValues">The form: key, value, key, value, ...</param>
	public static IEnumerator SendRequest(Request request, bool notify, params string[] keysAndValues) {
		string[] form = new string[keysAndValues.Length + 2];
		keysAndValues.CopyTo(form, 0);
		form[form.Length - 2] = "version";
		form[form.Length - 1] = Application.version;

		WWW www = WebHandler.Post(levelManager.serverAddress.TrimEnd('/') + "/" + request, form);
		while (!www.isDone) {
			yield return null;
		}

		JSONClass answer = null;
		if (string.IsNullOrEmpty(www.error)) {
			try {
				answer = JSON.Parse(www.text) as JSONClass;
			} catch (Exception) {
				// Text that is not JSON is a failed answer, like a failed transfer.
			}
		}

		if (answer == null) {
			yield return new KeyValuePair<JSONNode, bool>(new JSONClass(), false);
		} else if (answer["Outdated"].AsBool) {
			if (notify && OnVersionOutdated != null) {
				OnVersionOutdated();
			}
			yield return new KeyValuePair<JSONNode, bool>(answer, false);
		} else {
			yield return new KeyValuePair<JSONNode, bool>(answer, true);
		}
	}
}
