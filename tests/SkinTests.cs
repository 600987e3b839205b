/*
 * Tests for the skin screen, run through Scene's shared setup: most start past the tutorial, issue
 * host commands and then inspect scene objects and GameDataUtils statics. Marked reads an entry's
 * selection mark and Balls collects the ball meshes under the object named "0", so each test
 * checks both the board and the skin list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkinTests
{
    /// <summary>
    /// An entry counts as selected when the Image on its "Image" child is enabled.
    /// </summary>
    static bool Marked(string entry) => GameObject.Find(entry).transform.Find("Image").GetComponent<Image>().enabled;
    static MeshFilter[] Balls() => GameObject.Find("0").transform.Find("ball").GetComponentsInChildren<MeshFilter>();

    [Fact]
    public void TheSkinScreenBlocksTheBoardAndCloseGivesPlayBack()
    {
        Scene.PastTutorial();
        Scene.Run("click changeMesh");
        Assert.NotNull(GameObject.Find("UIMesh"));
        Assert.Null(GameObject.Find("UIMain"));
        // While the skin screen is open, tapping "1" leaves its four balls in place; after close,
        // the same tap takes one away, leaving three.
        Scene.Run("tap 1");
        Assert.Equal(4, GameObject.Find("1").transform.Find("ball").childCount);
        Scene.Run("click close");
        Assert.Null(GameObject.Find("UIMesh"));
        Assert.NotNull(GameObject.Find("UIMain"));
        Scene.Run("tap 1");
        Assert.Equal(3, GameObject.Find("1").transform.Find("ball").childCount);
    }

    [Fact]
    public void AnOpenBallSkinReskinsTheBallsAndALockedOrSelectedOneDoesNothing()
    {
        Scene.PastTutorial();
        Scene.Run("click changeMesh", "click ball1");
        Assert.All(Balls(), b => Assert.Equal("ball1", b.sharedMesh.name));
        Assert.All(Balls(), b => Assert.Equal(new Vector3(-90, 0, 0), b.transform.localEulerAngles));
        Assert.True(Marked("ball1"));
        Assert.False(Marked("ball0"));
        // ball2 is the locked entry and ball1 is already selected, so neither click changes the
        // choice or the marks.
        Scene.Run("click ball2", "click ball1");
        Assert.Equal(1, GameDataUtils.currentBallMesh);
        Assert.False(Marked("ball2"));
        Assert.True(Marked("ball1"));
        Scene.Run("click close");
        Assert.Contains("mesh ball1", Host.Screen());
    }

    [Fact]
    public void AnUnlockedTubeSkinReskinsAndTintsTheTubes()
    {
        Scene.PastTutorial();
        Scene.Run("click changeMesh", "click close");
        // The flag is changed between two openings, so only the second opening of the screen
        // reflects it.
        GameDataUtils.allBattleUnlock[1] = false;
        Scene.Run("click changeMesh");
        Assert.False(GameObject.Find("battle1").transform.Find("BG/what").GetComponent<Text>().enabled);
        Scene.Run("click battle1");
        var tube = GameObject.Find("2").transform;
        Assert.Equal("battle1", tube.Find("mesh1").GetComponent<MeshFilter>().sharedMesh.name);
        Assert.Equal("battle1top", tube.Find("mesh2").GetComponent<MeshFilter>().sharedMesh.name);
        var tinted = tube.Find("mesh1").GetComponent<Renderer>().sharedMaterial;
        Assert.Equal("2", tinted.name);
        Assert.Equal("4FC3F779", tinted.color.ToString());
        Assert.Equal(new Vector3(-90, 0, 0), tube.Find("mesh1").localEulerAngles);
        Assert.True(Marked("battle1"));
        Assert.False(Marked("battle0"));
    }

    [Fact]
    public void RandomBallUnlocksALockedSkinForItsPriceAndNothingOnceNoneIsLocked()
    {
        Scene.Start("Main");
        var skins = GameController._instance.GetUIMesh(true);
        // Money starts at 0, so paying 500 leaves -500; ball2 is the only locked skin, so it is
        // the one picked.
        skins.RandomBall(true, 500);
        Assert.Equal(-500, (int)GameDataUtils.CurrentMoney);
        Assert.Equal(2, GameDataUtils.currentBallMesh);
        Assert.DoesNotContain(true, GameDataUtils.allBallUnlock);
        Assert.All(Balls(), b => Assert.Equal("ball2", b.sharedMesh.name));
        // With nothing locked, the second call charges nothing and leaves no UIMesh in the scene.
        skins.RandomBall(true, 500);
        Assert.Equal(-500, (int)GameDataUtils.CurrentMoney);
        Assert.Null(GameObject.Find("UIMesh"));
    }
}
