using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene through the host with the game's shared statics as a fresh run has them.</summary>
static class Scene
{
    public static void Start(string name)
    {
        GameDataUtils.CurrentLanguage = "EN";
        GameDataUtils.currentBallMesh = 0;
        GameDataUtils.currentBattleMesh = 0;
        GameDataUtils.CurrentMoney = 0;
        SDKSupervisorDemo._ins = new SDKSupervisorDemo();
        SetColor.json.Clear();
        SetColor.battleIndex = 0;
        SetColor.battleTextIndex = 0;
        SetColor.isNextBattle = false;
        Engine.LoadScene(name);
        Host.Run("show");
    }

    public static readonly string[] Tutorial = Taps((1, 2), (1, 2), (1, 2), (0, 2), (1, 0));

    public static string[] Taps(params (int from, int to)[] moves) => moves.SelectMany(m => new[] { "tap " + m.from, "tap " + m.to }).ToArray();

    /// <summary>Starts Main and plays the tutorial through to level 2.</summary>
    public static void PastTutorial()
    {
        Start("Main");
        Run(Tutorial);
        Run("click nextLevel");
    }

    /// <summary>Runs the host commands and returns what the engine logged meanwhile.</summary>
    public static string Run(params string[] commands)
    {
        var log = new StringWriter();
        var before = Console.Error;
        Console.SetError(log);
        try
        {
            foreach (var command in commands)
                Host.Run(command);
        }
        finally
        {
            Console.SetError(before);
        }
        return log.ToString();
    }

    public static Transform Find(string path) => GameObject.Find(path.Split('/')[0]).transform.Find(path.Substring(path.IndexOf('/') + 1));
}
