/*
 * Starting the Main scene shows level 1 with tutorial tubes of 4, 4 and 0 balls in two ball
 * colours.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainTests
{
    [Fact]
    public void StartingShowsLevelOneAndTheTutorialTubesWithTheirBalls()
    {
        Scene.Start("Main");
        var screen = Host.Screen();
        Assert.Contains("level text \"1\"", screen);
        Assert.Equal(new[] { 4, 4, 0 }, new[] { "0", "1", "2" }.Select(t => GameObject.Find(t).transform.Find("ball").childCount));
        Assert.Contains("renderer(colour E53935FF", screen);
        Assert.Contains("renderer(colour 1E88E5FF", screen);
    }
}
