// Stand-in for the GameAnalytics SDK plug-in (analytics service): a game of a studio account,
// as src/GameAnalyticsSDK/Studio.cs lists them.

namespace GameAnalyticsSDK
{
    /// <summary>
    /// A game registered with the analytics service.
    /// </summary>
    public class Game
    {
        public Game(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
