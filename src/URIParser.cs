/*
 * Receives a message string. If the string parses as an integer, it subscribes to three
 * LevelManager outcome events and requests that level. Each handler first removes all three
 * subscriptions. On a download, it plays the success sound, sets up the level with its crate type
 * and moves Previewer to the Level stage.
 */
using UnityEngine;

public class URIParser : MonoBehaviour {

    AndroidJavaClass androidClass;

	public void ParseURI(string message)
    {
        IXVELIX.Debugging.DebugConsole.instance.Log("Message Received: " + message);

        int levelCode = -1;

        // Non-numeric input such as "abc" fails TryParse, so nothing is subscribed or requested.
        if(int.TryParse(message, out levelCode))
        {
            // Subscribing before the request means an outcome raised during GetSpecificLevel still
            // reaches these handlers.
            SubscribeLevelEvents();
            LevelManager.instance.GetSpecificLevel(levelCode);
        }
    }

    void SubscribeLevelEvents()
    {
        LevelManager.instance.OnSpecificLevelDownloaded += instance_OnSpecificLevelDownloaded;
        LevelManager.instance.OnSpecificLevelNotFound += instance_OnSpecificLevelNotFound;
        LevelManager.instance.OnNoConnection += instance_OnNoConnection;
    }

    void UnsubscribeLevelEvents()
    {
        LevelManager.instance.OnSpecificLevelDownloaded -= instance_OnSpecificLevelDownloaded;
        LevelManager.instance.OnSpecificLevelNotFound -= instance_OnSpecificLevelNotFound;
        LevelManager.instance.OnNoConnection -= instance_OnNoConnection;
    }

    void instance_OnNoConnection()
    {
        UnsubscribeLevelEvents();
        Debug.Log("No Connection");
    }

    void instance_OnSpecificLevelNotFound()
    {
        UnsubscribeLevelEvents();
        Debug.Log("Level Not Found");
    }

    void instance_OnSpecificLevelDownloaded(Level level)
    {
        UnsubscribeLevelEvents();
        AudioManager.Play(AudioType.Succese);
        LevelManager.instance.SetupLevel(level.CrateType, level);
        Previewer.instance.GoToStageVertical(Stage.Level);
    }
}
