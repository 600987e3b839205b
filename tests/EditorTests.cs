/*
 * Drives the LevelEditor scene through Scene.Run's typed and clicked commands, then reads the
 * result from the canvas and from SetColor's static state. A tube is created per typed count, and
 * each colour ball can fill four slots in total. A tube shows red while it is current, green when
 * full and white when untouched. The level file under Resources/Configs is read when each instance
 * is built and written back in Dispose. This is needed because the creatJsonButton check rewrites
 * that file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : IDisposable
{
    /// <summary>
    /// EditorTests implements IDisposable, so xUnit calls Dispose after each Fact. That restores
    /// this file even when a check fails.
    /// </summary>
    static readonly string LevelFile = Path.Combine(Application.dataPath, "Resources", "Configs", "jsonText.json");
    readonly string savedLevels = File.ReadAllText(LevelFile);

    public EditorTests()
    {
        Scene.Start("LevelEditor");
    }

    public void Dispose() => File.WriteAllText(LevelFile, savedLevels);

    static Transform Canvas => GameObject.Find("Canvas").transform;
    /// <summary>
    /// A tube is any canvas Image with a "Text0" child. Its four slot texts, Text0 to Text3, hold a
    /// ball index, or "-1" when empty.
    /// </summary>
    static Image[] Tubes() => Canvas.GetComponentsInChildren<Image>().Where(i => i.transform.Find("Text0") != null).ToArray();
    static string[] Slots(int tube) => Enumerable.Range(0, 4).Select(i => Tubes()[tube].transform.Find("Text" + i).GetComponent<Text>().text).ToArray();

    /// <summary>
    /// The tube count must be typed and confirmed before the ball count, as every caller does.
    /// </summary>
    static void Create(int tubes, int balls) =>
        Scene.Run("type battleInputField " + tubes, "click battleButton", "type colorInputField " + balls, "click colorButton");

    [Fact]
    public void TypedCountsCreateTubesAndColourBallsAndBadCountsAreRefused()
    {
        Create(3, 2);
        Assert.Equal(3, Tubes().Length);
        Assert.Equal(Color.red, Tubes()[0].color);
        // The colours are printed RRGGBBAA: ball 0 is red and ball 1 orange.
        Assert.Equal(new[] { "FF0000FF", "FFA500FF" }, Canvas.GetComponentsInChildren<ColorBallItem>().Select(b => b.GetComponent<Image>().color.ToString()));
        // An empty value, a zero and a non-numeric count are each refused with an error in the
        // log. The field is cleared and the two balls stay.
        foreach (var bad in new[] { "", "0", "2a" })
        {
            string log = Scene.Run("type colorInputField " + bad, "click colorButton");
            Assert.Contains("Error", log);
            Assert.Equal("", Canvas.Find("colorInputField").GetComponent<InputField>().text);
        }
        Assert.Equal(2, Canvas.GetComponentsInChildren<ColorBallItem>().Length);
        // A second tube count, typed once tubes exist, is refused and leaves the three tubes.
        Assert.Contains("Error", Scene.Run("type battleInputField 2", "click battleButton"));
        Assert.Equal(3, Tubes().Length);
    }

    [Fact]
    public void ClickingABallFillsTheTubeFourTimesAtMostThenTheNextTube()
    {
        Create(2, 2);
        // Ball 0 has four uses, so the fifth click changes nothing. Tube 1 stays empty, and red as
        // the current tube.
        Scene.Run("click 0", "click 0", "click 0", "click 0", "click 0");
        Assert.Equal(new[] { "0", "0", "0", "0" }, Slots(0));
        Assert.Equal(new[] { "-1", "-1", "-1", "-1" }, Slots(1));
        Assert.Equal(Color.green, Tubes()[0].color);
        Assert.Equal(Color.red, Tubes()[1].color);
        Scene.Run("click 1", "click 1", "click 1", "click 1");
        // battleDic holds, per tube index, the same slot strings the canvas shows.
        Assert.Equal(new[] { "1", "1", "1", "1" }, SetColor.battleDic[1]);
        Assert.Equal(Color.green, Tubes()[1].color);
    }

    [Fact]
    public void NextTubeMovesOnEvenFromTheLastAndResetClearsTheTubeOrStepsBack()
    {
        Create(3, 2);
        // One ball goes into tube 0, then nextBattle moves on although tube 0 is not full. Two 0s
        // then go into tube 1.
        Scene.Run("click 1", "click nextBattle", "click 0", "click 0");
        Assert.Equal(new[] { "1", "-1", "-1", "-1" }, Slots(0));
        Assert.Equal(new[] { "0", "0", "-1", "-1" }, Slots(1));
        Scene.Run("click resetButton");
        Assert.Equal(new[] { "-1", "-1", "-1", "-1" }, SetColor.battleDic[1]);
        // The reset gave ball 0 its two uses back.
        Scene.Run("click 0", "click 0", "click 0", "click 0", "click 1");
        Assert.Equal(new[] { "0", "0", "0", "0" }, Slots(1));
        Assert.Equal(new[] { "1", "-1", "-1", "-1" }, Slots(2));
        // nextBattle from the last tube moves the index one past it (3 of 3 tubes) without
        // throwing. A reset there clears the last tube and turns it red again.
        Assert.DoesNotContain("Exception", Scene.Run("click nextBattle"));
        Assert.Equal(3, SetColor.battleIndex);
        Assert.Equal(Color.green, Tubes()[2].color);
        Assert.DoesNotContain("Exception", Scene.Run("click resetButton"));
        Assert.Equal(new[] { "-1", "-1", "-1", "-1" }, Slots(2));
        Assert.Equal(Color.red, Tubes()[2].color);

        Scene.Run("click nextBattle", "click resetLevel");
        Create(2, 2);
        // A reset on an empty first tube must not throw.
        Assert.DoesNotContain("Exception", Scene.Run("click resetButton"));
        // The current tube 1 is empty, so reset steps back to tube 0 and clears it. Tube 1, never
        // filled, turns white.
        Scene.Run("click 1", "click nextBattle", "click resetButton");
        Assert.Equal(0, SetColor.battleIndex);
        Assert.Equal(new[] { "-1", "-1", "-1", "-1" }, Slots(0));
        Assert.Equal(Color.red, Tubes()[0].color);
        Assert.Equal(Color.white, Tubes()[1].color);
    }

    [Fact]
    public void NextLevelAndResetLevelClearTheScreenAndOnlyNextLevelKeepsIt()
    {
        // resetLevel clears the screen but keeps the level number and stores nothing. nextButton
        // stores the level under its old number and then shows the next number.
        string level = Canvas.Find("level").GetComponent<Text>().text;
        Create(2, 1);
        Scene.Run("click 0", "click resetLevel");
        Assert.Empty(Tubes());
        Assert.Equal(level, Canvas.Find("level").GetComponent<Text>().text);
        Assert.Empty(SetColor.json);
        Create(2, 1);
        Scene.Run("click 0", "click nextButton");
        Assert.Empty(Tubes());
        Assert.Empty(Canvas.GetComponentsInChildren<ColorBallItem>());
        Assert.Equal((int.Parse(level) + 1).ToString(), Canvas.Find("level").GetComponent<Text>().text);
        // json holds per level a list of tubes, each a list of four slot strings.
        Assert.Equal(new[] { "0", "-1", "-1", "-1" }, SetColor.json[int.Parse(level)][0]);
    }

    [Fact]
    public void TheWrittenLevelFileIsReadBackByTheGame()
    {
        // The new level is numbered after the hundred shipped levels, which the file keeps.
        Assert.Equal("101", Canvas.Find("level").GetComponent<Text>().text);
        // Tubes 0 and 1 are filled with balls 0 and 1, and tube 2 stays empty before the level is
        // stored and written.
        Create(3, 2);
        Scene.Run("click 0", "click 0", "click 0", "click 0", "click 1", "click 1", "click 1", "click 1", "click nextButton");
        Assert.Contains("write success", Scene.Run("click creatJsonButton"));
        Assets.Scripts.Config.ConfigLoader.Load();
        Assert.Equal(101, GameDataUtils.battleList.Count);
        // After ConfigLoader.Load, the new level's slots are read back in one flat list, tube
        // after tube, four per tube.
        Assert.Equal(new[] { "0", "0", "0", "0", "1", "1", "1", "1", "-1", "-1", "-1", "-1" }, GameDataUtils.battleList.Last());
        Assert.Equal(2, GameDataUtils.levelFinishBattleCount.Last().Count);
    }
}
