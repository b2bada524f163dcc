/*
 * Builds a new Level for each test, plays moves through Level.Play and checks the hook's fields
 * together with the printed changes. Since Play reports only objects whose state changed, checks
 * look for substrings: "Panel on" marks completion, "destroyed" a removed object, and exact
 * positions a placed load or a moved camera. RodsAtTheirMarkers relies on Level numbering Rod k
 * and Marker k across all moves of a level.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Each test plays the example's level, as the README's command does.
public class LevelTests
{
    /// <summary>
    /// Splits on spaces, plays each move in order and joins their reports.
    /// </summary>
    static string Play(Level level, string actions) => string.Concat(actions.Split(' ').Select(level.Play));

    /// <summary>
    /// For each k, takes the last position reported for Rod k, its final place, and expects Marker
    /// k reported destroyed at that same position, e.g. "Rod 1 on at (6, 5, 10)" needs "Marker 1
    /// destroyed at (6, 5, 10)"; a rod never reported makes Last throw.
    /// </summary>
    static void RodsAtTheirMarkers(string output, int rods)
    {
        for (int k = 1; k <= rods; k++)
        {
            Assert.Contains($"Marker {k} destroyed at {Regex.Matches(output, $@"Rod {k} on at (\(.*?\))").Last().Groups[1]}", output);
        }
    }

    [Theory]
    [InlineData(2, 2)]
    [InlineData(5, 0)]
    public void PickingALoadHoldsItAndQueuesRodsOnRodLevels(int number, int rods)
    {
        var level = new Level(number);
        Play(level, "load:2");
        var load = level.hook.myBox;
        Assert.Equal(level.hook.transform, load.transform.parent);
        Assert.False(load.GetComponent<BoxCollider>().enabled);
        Assert.Null(load.GetComponent<Rigidbody>());
        Assert.Equal(rods, level.hook.placingRods.Count);
        // While a load is held, touching ground or a second load changes nothing, and each move
        // settles in one 0.01 s frame.
        Assert.Equal("ground (0.01 s):\nload:1 (0.01 s):\n", Play(level, "ground load:1"));
    }

    [Fact]
    public void PickingOnLevel14StopsTheCrane()
    {
        var level = new Level(14);
        // The crane is listed only because its position changes each frame; once load:0 is picked
        // it no longer appears, so it has stopped.
        Assert.Contains("  Crane on", Play(level, "ground"));
        Assert.DoesNotContain("  Crane on", Play(level, "load:0 ground"));
    }

    [Fact]
    public void EnteringAnObstacleDestroysIt() => Assert.Contains("DestroyObj destroyed", Play(new Level(5), "obstacle"));

    [Fact]
    public void TheSecondLoadInTheBoxOnLevel8HandsControlToTheLoader()
    {
        var level = new Level(8);
        var output = Play(level, "box load:0 box");
        // The first box, with nothing held, changes nothing, so its report is only the header.
        Assert.StartsWith("box (0.01 s):\nload:0", output);
        Assert.Contains("(30, 1, -1) turn (0, 90, 0) scale (0.5, 0.5, 0.5) in Loader", output);
        Assert.False(level.hook.loaderRCC.canControl);
        output = Play(level, "load:0 box");
        Assert.Contains("(30, 1, 1) turn (0, 90, 0) scale (0.5, 0.5, 0.5) in Loader", output);
        Assert.Contains("CameraRig on at (30, 3, -5) turn (0, 0, 0) scale (1, 1, 1), looks at LoaderCamTarget, wall clip 20", output);
        Assert.True(level.hook.loaderRCC.canControl && level.hook.arrows.activeSelf);
        Assert.False(level.hook.mobileCranRcc.canControl || level.hook.mCranControlls.activeSelf);
    }

    [Fact]
    public void TheSecondDropAtAPositionCompletesTheLevel()
    {
        var level = new Level(5);
        Assert.DoesNotContain("destroyed", Play(level, "position"));
        var output = Play(level, "load:0 position");
        // The dropped load ends at the Position's place, the third move's (6, 0, 10), with its
        // turn and its collider off, while the Position is destroyed.
        Assert.Contains("PickObjects on at (6, 0, 10) turn (0, 90, 0) scale (1, 1, 1), collider off\n  Position destroyed", output);
        Assert.DoesNotContain("Panel", output);
        Assert.Contains("Panel on", Play(level, "load:0 position"));
    }

    [Theory]
    [InlineData(2, 1.0f)]
    [InlineData(10, 0.1f)]
    public void RodsArePlacedOneAfterAnotherThenTheLevelIsComplete(int number, float seconds)
    {
        var level = new Level(number);
        Assert.DoesNotContain("collider off", Play(level, "climber"));
        var output = Play(level, "load:2");
        var started = Time.time;
        output += Play(level, "climber");
        // The climber move takes about 1 s on level 2 and 0.1 s on level 10, allowed 1% below and
        // 25% above.
        Assert.InRange(Time.time - started, seconds * 0.99f, seconds * 1.25f);
        RodsAtTheirMarkers(output, 2);
        Assert.False(level.hook.isPick);
        Assert.Contains("Panel on", output);
    }

    [Fact]
    public void Level9BringsUpTheWallsThenCompletes()
    {
        var level = new Level(9);
        var output = Play(level, "load:3 climber");
        Assert.Contains("Walls on", output);
        Assert.DoesNotContain("Panel", output);
        output += Play(level, "load:4 climber");
        // Rods 1 to 7 span both climber moves, so markers from both moves must match.
        RodsAtTheirMarkers(output, 7);
        Assert.Contains("Panel on", output);
    }

    [Fact]
    public void Level16BringsUpThePlatesThenTheGateThenCompletesThroughTheTowerCrane()
    {
        var level = new Level(16);
        var output = Play(level, "load:2 climber");
        Assert.Contains("Plates on", output);
        output += Play(level, "load:3 climber");
        Assert.Contains("Gate on", output);
        Assert.Contains("TowerCrane on at (-20, 0, 10)", output);
        Assert.Contains("MobileCrane off", output);
        Assert.DoesNotContain("Panel", output);
        // TowerCrane is on now, so this move goes to the tower hook and the rods end under
        // TowerHook.
        output += Play(level, "load:2 climber");
        Assert.Contains("in TowerHook", output);
        RodsAtTheirMarkers(output, 7);
        Assert.Contains("Panel on", output);
    }
}
