/// <summary>
/// Modes a level can be set up in. The value is the level's index among the medium levels.
/// </summary>
public enum Mode
{
    /// <summary>
    /// The instructions level played on the first run: the first medium level.
    /// </summary>
    Instructions
}
