using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: the tilting of the crates, level strings and stamps.
/// </summary>
public class RuleTests
{
    [Fact]
    public void CratesTipByTheirSize()
    {
        Sandbox.Run(CratesTipByTheirSizeScenario);
    }

    private static void CratesTipByTheirSizeScenario()
    {
        Sandbox.NewWorld();
        BaseCharacter crate = new GameObject("Crate").AddComponent<BaseCharacter>();
        Vector3 medium = new Vector3(1, 2, 1);
        List<Vector2> standing = new List<Vector2> { Vector2.zero };

        // Standing, the crate falls over onto the next two tiles; lying along the move it rolls up onto one.
        List<Vector2> lying = crate.CalcNewFields(medium, standing, Directions.Right);
        Assert.Equal(new[] { new Vector2(-1, 0), new Vector2(-2, 0) }, lying);
        Assert.Equal(new[] { new Vector2(-3, 0) }, crate.CalcNewFields(medium, lying, Directions.Right));
        Assert.Equal(new[] { Vector2.zero }, crate.CalcNewFields(medium, lying, Directions.Left));
        // Lying across the move it rolls sideways and keeps its footprint.
        Assert.Equal(new[] { new Vector2(-1, 1), new Vector2(-2, 1) }, crate.CalcNewFields(medium, lying, Directions.Down));
        Assert.Equal(new[] { new Vector2(0, -1), new Vector2(0, -2), new Vector2(0, -3) }, crate.CalcNewFields(new Vector3(1, 3, 1), standing, Directions.Up));
        Assert.Equal(new[] { new Vector2(0, -1) }, crate.CalcNewFields(Vector3.one, standing, Directions.Up));
        // On ice the footprint slides one tile without turning.
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(-1, 0) }, crate.CalcNewFields(medium, lying, Directions.Left, true));
    }

    [Fact]
    public void LevelStringsRoundTripAndMerge()
    {
        string[,] matrix = { { "s", "d" }, { "p", "e" }, { "i", "" } };
        string levelString = Level.GetLevelStringFromMatrix(matrix);
        Assert.Equal("s,p,i;d,e,;", levelString);
        Assert.Equal(matrix, Level.GetLevelMultiString(levelString));

        Level level = new Level("d,d,d;d,d,d;");
        level.MergeLevelInto("p,s,;e,p,w;");
        Assert.Equal("d,s,d;e,d,w;", level.GetLevelString());
    }

    [Fact]
    public void StampsComeFromMovesAgainstTheBest()
    {
        Sandbox.Run(StampsScenario);
    }

    private static void StampsScenario()
    {
        Sandbox.NewWorld();
        Level level = new Level(7, 1, 20, true, "s,e;");
        Assert.Equal(3, Complete(level, 20));
        Assert.Equal(2, Complete(level, 30));
        Assert.Equal(1, Complete(level, 31));
        Assert.Equal(3, level.stampsReceived);
        Assert.Equal(20, level.selfBestMoves);

        // A short level gives two stamps up to eight moves over the best.
        Level shortLevel = new Level(8, 1, 4, true, "s,e;");
        Assert.Equal(2, Complete(shortLevel, 12));
        Assert.Equal(1, Complete(shortLevel, 13));
    }

    private static int Complete(Level level, int moves)
    {
        CharacterManager.instance.moves = moves;
        return level.LevelComplete();
    }
}
