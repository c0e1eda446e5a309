using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide settings and state: the current stage, the interaction locks, the stamp colours and
/// crate names, and deleting all saved content.
/// </summary>
public class Master : Singleton<Master>
{
    /// <summary>
    /// The colour of each stamp type. Set in the scene.
    /// </summary>
    public Color[] stampColors;

    /// <summary>
    /// The name of each crate size, smallest first. Set in the scene.
    /// </summary>
    public string[] crateNames;

    /// <summary>
    /// The stage the player is in; set by Previewer.
    /// </summary>
    public static Stage Stage = Stage.Nothing;

    /// <summary>
    /// The highlight text colour of the tile selector.
    /// </summary>
    public static readonly Color green = new Color(0.2f, 0.75f, 0.3f);

    /// <summary>
    /// The normal text colour of the tile selector.
    /// </summary>
    public static readonly Color blue = new Color(0.2f, 0.45f, 0.85f);

    private static readonly HashSet<string> locks = new HashSet<string>();

    /// <summary>
    /// True while any interaction lock is held.
    /// </summary>
    public static bool IsLocked()
    {
        return locks.Count > 0;
    }

    /// <summary>
    /// Holds the lock of the given name. Holding it twice still needs one unlock.
    /// </summary>
    public static void LockInteraction(string name)
    {
        locks.Add(name);
    }

    /// <summary>
    /// Releases the lock of the given name; a lock not held is ignored.
    /// </summary>
    public static void UnlockInteraction(string name)
    {
        locks.Remove(name);
    }

    /// <summary>
    /// True: the game sells skins and no ads through the store.
    /// </summary>
    public static bool ImplementsInAppPurchases()
    {
        return true;
    }

    /// <summary>
    /// Eases t in 0..1 so it starts and ends slowly.
    /// </summary>
    public static float SmoothStep(float t)
    {
        return t * t * (3 - 2 * t);
    }

    /// <summary>
    /// Deletes all saved data, the saved levels and progress with it, and loads the levels again.
    /// </summary>
    public static void DeleteAllContent()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        LevelManager.instance.Initialize();
    }
}
