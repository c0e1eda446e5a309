// Part of the stand-in for the Unity engine: scene management (UnityEngine.SceneManagement). The game imports the
// namespace but loads no scene; the host builds the one scene.
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads scenes; the game never asks it to.
    /// </summary>
    public static class SceneManager
    {
    }
}
