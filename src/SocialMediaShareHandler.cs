/*
 * Shares a screenshot and a text message through an Android share intent. Share builds the message
 * from the current stage and level, encodes the screen as PNG and writes it under the persistent
 * data path. It then starts the share activity, attaching the file when it exists.
 */
#pragma warning disable 618

using UnityEngine;
using System;
using System.IO;

public class SocialMediaShareHandler
{
	public static void Share ()
	{
		string message = GetMessage ();
		byte[] screenshot = GetScreenshot ();

		// Each share overwrites the same file.
		string fileName = Application.persistentDataPath + "/MyImage.png";
		File.WriteAllBytes (fileName, screenshot);

		ShareToPlatform (fileName, message);
	}

	public static byte[] GetScreenshot ()
	{
		int imageWidth = Screen.width;
		int imageHeight = Screen.height;
		// A screen-sized RGB24 texture without mipmaps receives the pixels from the current render
		// target; it is destroyed after PNG encoding so it does not stay in memory.
		Texture2D screenShot = new Texture2D (imageWidth, imageHeight, TextureFormat.RGB24, false);
		screenShot.ReadPixels (new Rect (0, 0, imageWidth, imageHeight), 0, 0);
		screenShot.Apply ();
		byte[] png = screenShot.EncodeToPNG ();
		UnityEngine.Object.Destroy (screenShot);
		return png;
	}

	public static string GetMessage ()
	{
		string message = string.Empty;

		// Inside a level the message names the level and its crate type, and adds the best move
		// count once the level is completed; elsewhere it only invites players to get the game.
		if (Master.Stage == Stage.Level) {
			message += "Tryout making a Midnight Delivery in ";

			Level level = LevelManager.instance.CurrentLevel;
	
			string levelInfo = GetLevelInfo(level);

			// crateNames is indexed by |CrateType| - 1, so crate type 2 or -2 picks crateNames[1].
			message += GetLevelInfo (level) + " (" + Master.instance.crateNames [Mathf.Abs (level.CrateType) - 1] + "). ";

			if (level.isCompleted) {
				message += "My best is " + level.selfBestMoves + " moves";
			} else {
				message += "I'm still figuring it out";
			}

			message += "\n\nGet the game: http://studio.example/md";
		} else {
			message += "Get the game: http://studio.example/md";
		}

		return message;
	}

	public static void ShareToPlatform (string imagePath, string message)
	{
		// Get intent, action and MIME type
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");

		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject> ("setType", "image/*");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), "Midnight Delivery Share");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TITLE"), "Sharing");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), message);

		AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
		AndroidJavaObject fileObject = new AndroidJavaObject ("java.io.File", imagePath);
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("fromFile", fileObject);

		bool fileExist = fileObject.Call<bool> ("exists");
		Debug.Log ("File exist : " + fileExist);
		// Without the file, the intent still opens carrying only the text.
		if (fileExist) {
			intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
		}

		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);
	}

	static string GetLevelInfo (Level level)
	{
		// Custom levels also copy their Id to the clipboard and are named by Id; other levels use
		// sublevel + 1, so sublevel 0 reads "level 1".
		if (level.GetType () == typeof(CustomLevel)) {
			UniPasteBoard.SetClipBoardString (level.Id.ToString ());
			return "custom level " + level.Id;
		} else {
			return "level " + (LevelManager.instance.sublevel + 1);
		}
	}
}
