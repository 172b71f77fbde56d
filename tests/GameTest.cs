using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in holds one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts afresh, with the scenes built as the example builds them, and plays typed lines.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        File.Delete("PlayerPrefs.json");
        Scenes.Register();
    }

    protected static string Play(params string[] lines)
    {
        return string.Concat(lines.Select(Program.Do));
    }

    protected static GameControl Game => Program.Find<GameControl>();
    protected static CarControl Car => Game.carControl;
}
