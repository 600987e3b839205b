/*
 * Checks the static number helpers of GameDataUtils and a few pieces of shared game state in the
 * Main scene. Covered are the level cost tables held as BigInteger at a scale of one million, the
 * integer square root, and the shortened number strings. Also covered are the scaled
 * multiplications, language lookups, cached resources, the signature check and the keyed
 * LogicScheduler. Several checks assign static fields directly (m_ProductionMathfNew,
 * currentLevel). They rely on the constructor restarting the scene before each Fact.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using LogicSchedule;
using UnityEngine;
using Xunit;

public class DataTests
{
    public DataTests()
    {
        Scene.Start("Main");
    }

    [Fact]
    public void LevelCostsMultiplyOneTableFactorADigitAtOneScale()
    {
        var table = new ProductionMathfNew();
        // Each factor is stored times a million, so 1.5 becomes 1500000 and 7 becomes 7000000.
        foreach (var (step, factor) in new[] { (1, 1.5), (4, 7), (30, 5), (200, 3), (1000, 2), (10000, 4) })
            table.MathfNub[step] = new BigInteger(factor * 1000000);
        GameDataUtils.m_ProductionMathfNew = new List<ProductionMathfNew> { table };
        // 1234 is split as 1000 + 200 + 30 + 4. The table factors at those keys are 2, 3, 5 and 7,
        // and 2·3·5·7 = 210. Kept at the million scale, that gives 210000000.
        Assert.Equal(new BigInteger(210000000), GameDataUtils.SplitLevelGetCost(1234));
        // Level 0 takes only the factor at key 1, which is 1.5, stored as 1500000.
        Assert.Equal(new BigInteger(1500000), GameDataUtils.BigIntegerPowMutil(0));
        // Above ten thousand: the 10000 factor times one 1000 factor per extra thousand.
        Assert.Equal(new BigInteger(16000000), GameDataUtils.BigIntegerPowMutil(12000));
        // The two-argument overload is a plain power: 2 to the 10th is 1024.
        Assert.Equal(new BigInteger(1024), GameDataUtils.SplitLevelGetCost(new BigInteger(2), 10));
    }

    [Fact]
    public void SqrtIsTheFloorOfTheRootAndRefusesNegatives()
    {
        Assert.Equal(BigInteger.Zero, GameDataUtils.Sqrt(0));
        Assert.Equal(new BigInteger(9), GameDataUtils.Sqrt(99));
        Assert.Equal(new BigInteger(10), GameDataUtils.Sqrt(100));
        // 10^40 + 5 floors to exactly 10^20, because (10^20 + 1)² is already above it.
        Assert.Equal(BigInteger.Pow(10, 20), GameDataUtils.Sqrt(BigInteger.Pow(10, 40) + 5));
        Assert.Throws<ArithmeticException>(() => GameDataUtils.Sqrt(-1));
    }

    [Fact]
    public void NumbersShortenWithTheConfigsUnitSuffixes()
    {
        Assert.Equal("0", GameDataUtils.getUnitOnePointString(0));
        Assert.Equal("500", GameDataUtils.getUnitOnePointString(500));
        // The asserted strings show that values from 1000 up are divided by 1000. 12345 gives
        // 12.34 and 1000 gives "1", while 500 stays as it is. After that, each further thousand
        // steps to the config's next suffix, with two decimals kept (1234567 becomes 1.23K).
        Assert.Equal("12.34", GameDataUtils.getUnitOnePointString(12345));
        Assert.Equal("1", GameDataUtils.getUnitOnePointString(1000));
        Assert.Equal("1.23K", GameDataUtils.getUnitOnePointString(1234567));
        Assert.Equal("1.20K", GameDataUtils.getUnitOnePointString(1200000));
        Assert.Equal("1.23T", GameDataUtils.getUnitOnePointString(BigInteger.Parse("1234567890123456")));
        Assert.Equal("1.234", GameDataUtils.getUnitOnePointString(BigInteger.Pow(10, 27) * 1234));
        // The space form also divides by 1000, then groups digits with commas. 1234567890000
        // becomes 1,234,567,890, shown as "1,234M".
        Assert.Equal("1,234M", GameDataUtils.getUnitSpaceString(1234567890000, 2));
        Assert.Equal("1,234", GameDataUtils.getUnitSpaceString(1234567, 2));
    }

    [Fact]
    public void BigNumberHelpersScaleIndexAndParse()
    {
        // Each multiply divides the product by its own scale. 2000·3000/1000 = 6000, 2e6·3e6/1e6 =
        // 6e6, and 2e9·3/1e9 = 6.
        Assert.Equal(new BigInteger(6000), GameDataUtils.MultiplyBigInteger(2000, 3000));
        Assert.Equal(new BigInteger(6000000), GameDataUtils.MultiplyBigInteger_W(2000000, 3000000));
        Assert.Equal(new BigInteger(6), GameDataUtils.MultiplyBigInteger_WW(2000000000, 3));
        Assert.Equal(1, GameDataUtils.getBigIntegerIndex(123456789));
        Assert.Equal(0, GameDataUtils.getBigIntegerIndex(12345));
        // 5 at index 2 is 5·1000², kept at the million scale: 5000000.
        Assert.Equal(new BigInteger(5000000), GameDataUtils.getBigInteger(5, 2));
        Assert.Equal(new BigInteger(123), GameDataUtils.GetBigIntegerInString("123"));
    }

    [Fact]
    public void LanguageTextsResourcesAndLevelsComeFromTheSharedState()
    {
        Assert.Equal("Complete!", GameDataUtils.GetUnitLanguageStr("complete"));
        // A key with no language entry comes back unchanged.
        Assert.Equal("nothing", GameDataUtils.GetUnitLanguageStr("nothing"));
        var ball = GameDataUtils.GetRes<GameObject>("battle/ball", "cached");
        // The second argument is a cache key. A different path under the same key returns the
        // object loaded first.
        Assert.Same(ball, GameDataUtils.GetRes<GameObject>("battle/battle", "cached"));
        Assert.NotNull(GameDataUtils.GetRes<CheckBall>("battle/battle", "", false));
        // Index 0 is level one, which has the three tubes that MainTests sees.
        Assert.Equal(3, GameDataUtils.GetBattleCount(0));
        GameDataUtils.currentLevel = 5;
        Assert.Equal(5, GameDataUtils.SetLevel());
        GameDataUtils.currentLevel = 100;
        Assert.Equal(25, GameDataUtils.SetLevel());
    }

    [Fact]
    public void TheSignatureCheckRefusesWithNoAndroidDevice()
    {
        // The host has no Android device, so ComPare comes back false.
        Assert.False(EndGame.ComPare());
    }

    [Fact]
    public void ScheduledCallsRunOnceAfterTheirDelayAndAKeyReplacesItsPendingCall()
    {
        var scheduler = new LogicScheduler();
        var calls = new List<string>();
        // "b" replaces "a" under the same key. The two empty keys do not replace each other, so
        // "c" and "d" both stay. UnSchedule drops "e".
        scheduler.Schedule(() => calls.Add("a"), 1f, "key");
        scheduler.Schedule(() => calls.Add("b"), 1f, "key");
        scheduler.Schedule(() => calls.Add("c"), 0.5f, "");
        scheduler.Schedule(() => calls.Add("d"), 0.5f, "");
        scheduler.Schedule(() => calls.Add("e"), 0.5f, "gone");
        scheduler.UnSchedule("gone");
        scheduler.Update(0.4f);
        Assert.Empty(calls);
        // At 1.1 seconds all three calls are due in one update. They run in the asserted order,
        // "b" first even though its delay is longer. The 5-second update adds nothing, so each
        // runs only once.
        scheduler.Update(0.7f);
        scheduler.Update(5f);
        Assert.Equal(new[] { "b", "c", "d" }, calls);
    }
}
