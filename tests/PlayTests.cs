/*
 * Plays the Main scene through Scene.Run commands: taps and drags on tubes, and clicks on buttons.
 * It then reads ball counts, texts and shared GameDataUtils state. Most Facts start with
 * Scene.PastTutorial, which leaves the game on level two. The move lists below solve levels two
 * and three, which brings up the UIGift screen with its coins, chest progress and ad offers. Ads
 * and vibration are checked through the lines they write to the run's log.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// The moves that solve levels two and three, replayed by several Facts.
    /// </summary>
    static readonly string[] LevelTwo = Scene.Taps((0, 2), (0, 2), (1, 0), (2, 1), (2, 0));
    static readonly string[] LevelThree = Scene.Taps((0, 3), (0, 4), (1, 0), (1, 4), (2, 1), (2, 4), (2, 0), (2, 4), (3, 1));

    /// <summary>
    /// Balls counts the children under a tube's "ball" object. Shown treats a name GameObject.Find
    /// cannot reach as hidden.
    /// </summary>
    static int Balls(string tube) => GameObject.Find(tube).transform.Find("ball").childCount;
    static string Text(string path) => Scene.Find(path).GetComponent<Text>().text;
    static bool Shown(string name) => GameObject.Find(name) != null;

    [Fact]
    public void TutorialGuidesFiveMovesThenItsGiftScreenEndsIt()
    {
        Scene.Start("Main");
        Assert.True(Shown("Image"));
        // During the tutorial, none of these four buttons can be found.
        Assert.DoesNotContain(new[] { "reset", "skip", "changeMesh", "language" }, Shown);
        // The tutorial's first step has not been taken, so a tap on tube 0 lifts nothing.
        Scene.Run("tap 0");
        Assert.Equal(4, Balls("0"));
        Scene.Run(Scene.Tutorial);
        Assert.True(Shown("UIGift"));
        Assert.False(Shown("UIMain"));
        Scene.Run("click nextLevel");
        Assert.False(GameDataUtils.isGuide);
        Assert.False(Shown("UIGift"));
        Assert.True(new[] { "reset", "skip", "changeMesh", "language" }.All(Shown));
        Assert.False(Shown("Image"));
        Assert.Equal("2", Text("UIMain/top/levelTitle/level"));
        // Level two has four tubes, with 4, 4, 0 and 0 balls.
        Assert.Equal(new[] { 4, 4, 0, 0 }, new[] { "0", "1", "2", "3" }.Select(Balls));
    }

    [Fact]
    public void TapsLiftDropAndSendBackFromAFullTube()
    {
        Scene.PastTutorial();
        // The top ball is lifted out of tube 0, leaving 3, and hovers at y 5.71 as the only root
        // carrying BallMove.
        Scene.Run("tap 0");
        Assert.Equal(3, Balls("0"));
        Assert.Equal(5.71f, Engine.Roots.Single(r => r.GetComponent<BallMove>() != null).transform.position.y, 2);
        Scene.Run("tap 2");
        Assert.Equal(new[] { 3, 4, 1 }, new[] { "0", "1", "2" }.Select(Balls));
        // A ball lifted from tube 0 and dropped on the full tube 1 goes back to tube 0, so the
        // counts do not change.
        Scene.Run("tap 0", "tap 1");
        Assert.Equal(new[] { 3, 4, 1 }, new[] { "0", "1", "2" }.Select(Balls));
        // Tube 3 is empty, so the first tap there lifts nothing. The ball lifted from 0 is then
        // dropped into it, giving 2, 4, 1, 1.
        Scene.Run("tap 3", "tap 0", "tap 3");
        Assert.Equal(new[] { 2, 4, 1, 1 }, new[] { "0", "1", "2", "3" }.Select(Balls));
    }

    [Fact]
    public void DraggingFromATubeToAnotherDropsTheBallThere()
    {
        Scene.PastTutorial();
        Scene.Run("drag 0 3");
        Assert.Equal(new[] { 3, 4, 0, 1 }, new[] { "0", "1", "2", "3" }.Select(Balls));
    }

    [Fact]
    public void CompletingALevelVibratesAndShowsItsCoinsAndChestProgress()
    {
        Scene.PastTutorial();
        var before = GameDataUtils.CurrentMoney;
        string log = Scene.Run(LevelTwo);
        // Two a move, three for the first full tube, five for the finish.
        Assert.Equal(18, Regex.Matches(log, "Vibrate").Count);
        var earned = GameDataUtils.CurrentMoney - before;
        // The coins earned vary between runs, so only a range is checked.
        Assert.InRange((int)earned, 3000, 7000);
        // The title puts two spaces between the word and the number.
        Assert.Equal("Level  2", Text("UIGift/top/levelTitle"));
        Assert.Equal(GameDataUtils.getUnitOnePointString(earned), Text("UIGift/gold"));
        Assert.Equal(32, GameDataUtils.giftSchedule);
        Assert.Equal("32%", Text("UIGift/giftBG/gift/percentage"));
    }

    [Fact]
    public void EveryThirdCompletionWithoutAChestOffersTenTimesTheCoins()
    {
        Scene.PastTutorial();
        Scene.Run(LevelTwo);
        // Level two is the second completion, counting the tutorial, so no ×10 offer appears.
        // Level three is the third, so it does.
        Assert.False(Shown("ADSX10"));
        Scene.Run("click nextLevel");
        var before = GameDataUtils.CurrentMoney;
        Scene.Run(LevelThree);
        Assert.True(Shown("ADSX10"));
        var earned = GameDataUtils.CurrentMoney - before;
        Assert.Contains("Ad shown: type 2", Scene.Run("click ADSX10"));
        // The video ad (type 2) brings the total for the level to ten times what it earned. The
        // gift screen then closes straight onto level 4.
        Assert.Equal(before + earned * 10, GameDataUtils.CurrentMoney);
        Assert.False(Shown("UIGift"));
        Assert.Equal("4", Text("UIMain/top/levelTitle/level"));
    }

    [Fact]
    public void NextLevelShowsAnInterstitialOnlyWhenItsConditionsHold()
    {
        Scene.Start("Main");
        Scene.Run(Scene.Tutorial);
        // No interstitial follows the tutorial. After level two, one is shown (type 1) and the
        // cooldown starts.
        Assert.DoesNotContain("Ad shown", Scene.Run("click nextLevel"));
        Scene.Run(LevelTwo);
        Assert.Contains("Ad shown: type 1", Scene.Run("click nextLevel"));
        Assert.Equal("3", Text("UIMain/top/levelTitle/level"));
        Assert.Equal(new[] { 4, 4, 4, 0, 0 }, new[] { "0", "1", "2", "3", "4" }.Select(Balls));
        // The cooldown starts at 10 and counts down once a second.
        Engine.Step(30);
        Assert.Equal(7, GameController._instance.adsCountDown);
        Scene.Run(LevelThree);
        // The countdown has reached 0 by the end of level three. With HasScreenADS false, no ad is
        // shown and the level still advances.
        Assert.Equal(0, GameController._instance.adsCountDown);
        SDKSupervisorDemo._ins.HasScreenADS = false;
        Assert.DoesNotContain("Ad shown", Scene.Run("click nextLevel"));
        Assert.Equal("4", Text("UIMain/top/levelTitle/level"));
    }

    [Fact]
    public void AFullChestIsDeclinedByTheFirstNextLevelPress()
    {
        Scene.PastTutorial();
        // At 90, the progress from level two fills the chest, which replaces the ×10 offer and the
        // gold.
        GameDataUtils.giftSchedule = 90;
        Scene.Run(LevelTwo);
        Assert.True(Shown("ADSGetGift"));
        Assert.False(Shown("ADSX10"));
        Assert.False(Scene.Find("UIGift/gold").gameObject.activeSelf);
        Assert.Equal("No, thanks", Text("UIGift/nextLevel/Text"));
        Scene.Run("click nextLevel");
        Assert.True(Shown("ADSX10"));
        Assert.False(Shown("ADSGetGift"));
        Assert.True(Scene.Find("UIGift/gold").gameObject.activeSelf);
        Assert.Equal("Next level", Text("UIGift/nextLevel/Text"));
        Scene.Run("click nextLevel");
        Assert.False(Shown("UIGift"));
        Assert.Equal("3", Text("UIMain/top/levelTitle/level"));
    }

    [Fact]
    public void TheChestUnlocksARandomTubeSkinAndShowsIt()
    {
        Scene.PastTutorial();
        GameDataUtils.giftSchedule = 90;
        Scene.Run(LevelTwo);
        // Taking the chest through the video ad picks a skin other than 0. It makes that skin
        // current and shows its sprite, and the tube mesh then carries the same "battle" name.
        Assert.Contains("Ad shown: type 2", Scene.Run("click ADSGetGift"));
        int skin = GameDataUtils.currentBattleMesh;
        Assert.NotEqual(0, skin);
        Assert.False(GameDataUtils.allBattleUnlock[skin]);
        Assert.True(Shown("unlockBG"));
        Assert.False(Shown("giftBG"));
        Assert.Equal("battle" + skin, Scene.Find("UIGift/unlockBG/unlockBattle").GetComponent<Image>().sprite.name);
        Assert.Equal("battle" + skin, Scene.Find("0/mesh1").GetComponent<MeshFilter>().sharedMesh.name);
        Scene.Run("click nextLevel");
        Assert.False(Shown("UIGift"));
        Assert.Equal("3", Text("UIMain/top/levelTitle/level"));
    }

    [Fact]
    public void ResetRebuildsTheLevelAsItStartedAndRecoloursTheWater()
    {
        Scene.PastTutorial();
        Scene.Run("tap 0", "tap 2", "tap 0");
        // Reset shows no ad here. It rebuilds level two as it started, with the ball colours in
        // their original slots.
        Assert.DoesNotContain("Ad shown", Scene.Run("click reset"));
        Assert.Equal(new[] { 4, 4, 0, 0 }, new[] { "0", "1", "2", "3" }.Select(Balls));
        var colours = Enumerable.Range(0, 4).Select(i => Scene.Find("0/ball").GetChild(i).GetComponent<Renderer>().sharedMaterial.color.ToString());
        Assert.Equal(new[] { "1E88E5FF", "1E88E5FF", "E53935FF", "1E88E5FF" }, colours);
        var water = GameObject.Find("water").GetComponent<Renderer>().sharedMaterial.color.ToString();
        // Colours print as RRGGBBAA. The first six characters must match one of the RRGGBB values
        // in allWaterColor.
        Assert.Contains(water.Substring(0, 6), GameDataUtils.allWaterColor.Values);
        Scene.Run(LevelTwo);
        Assert.True(Shown("UIGift"));
    }

    [Fact]
    public void SkipMovesOnThroughTheVideoAdAndResetThenGoesThroughTheInterstitial()
    {
        Scene.PastTutorial();
        // Skip goes through the video ad and jumps to level 3. A reset right after it goes through
        // the interstitial and keeps level 3's layout.
        Assert.Contains("Ad shown: type 2", Scene.Run("click skip"));
        Assert.Equal("3", Text("UIMain/top/levelTitle/level"));
        Assert.Equal(new[] { 4, 4, 4, 0, 0 }, new[] { "0", "1", "2", "3", "4" }.Select(Balls));
        Assert.Contains("Ad shown: type 1", Scene.Run("click reset"));
        Engine.Step(30);
        Assert.Equal(7, GameController._instance.adsCountDown);
        Assert.Equal(new[] { 4, 4, 4, 0, 0 }, new[] { "0", "1", "2", "3", "4" }.Select(Balls));
    }

    [Fact]
    public void LanguageSwitchesTheTitleAndTheGiftScreenFollows()
    {
        Scene.PastTutorial();
        Scene.Run("click language");
        // The switch changes the main title at once. The gift title then uses the same word, and a
        // second switch brings English back.
        Assert.Equal("关卡", Text("UIMain/top/levelTitle"));
        Scene.Run(LevelTwo);
        Assert.Equal("关卡  2", Text("UIGift/top/levelTitle"));
        Scene.Run("click nextLevel", "click language");
        Assert.Equal("Level", Text("UIMain/top/levelTitle"));
    }

    [Fact]
    public void EachLevelLaysItsTubesOutInOneTwoOrThreeRowsByCount()
    {
        Scene.PastTutorial();
        // The game is on level two here, and GetBattleCount takes a zero-based index, so level
        // index 1 matches it. Skip moves on each round.
        for (int level = 1; level < 10; level++)
        {
            var tubes = GameController._instance._CreatBattle.GetBattle().Where(t => t.gameObject.activeSelf).ToList();
            Assert.Equal(GameDataUtils.GetBattleCount(level), tubes.Count);
            int rows = tubes.Select(t => t.transform.position.z).Distinct().Count();
            // Rows are counted by distinct z values: up to 5 tubes take one row, up to 10 take
            // two, and more take three. For example, 7 tubes take two rows.
            Assert.Equal(tubes.Count <= 5 ? 1 : tubes.Count <= 10 ? 2 : 3, rows);
            Assert.Equal(tubes.Count, tubes.Select(t => t.transform.position).Distinct().Count());
            // Every tube must be distinct in position and fall inside a screen width of 0 to 1080.
            Assert.All(tubes, t => Assert.InRange(Camera.main.WorldToScreenPoint(t.transform.position).x, 0, 1080));
            Scene.Run("click skip");
        }
    }
}
