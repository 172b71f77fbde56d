/*
 * Drives main-scene runs into failed turns and checks what follows at fixed times: police arrival,
 * the revive panel, revive and reloads. Police finds the police car by its clone name, so it is
 * null until one is spawned.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Failed turns: the roll-over, crashes, no-parking, the police, revive and restart.
/// </summary>
public class FailTests : GameTest
{
    static Transform Police()
    {
        return Host.objects.FirstOrDefault(obj => obj.name == "policeCar(Clone)")?.transform;
    }

    /// <summary>
    /// Each row gives the expected popup, then the input lines; the roll-over row, with no popup
    /// text, checks a tilted car instead.
    /// </summary>
    [Theory]
    [InlineData("翻滚", "wait 1.5", "down", "drift 90", "up")]
    [InlineData("哗啦啦！", "wait 7.4", "drift 0 12", "wait 0.02")]
    [InlineData("禁止停车！", "wait 6.7", "down", "drift 0 12", "wait 0.1", "up")]
    public void FailedTurnStopsTheCarAndBringsThePolice(string popup, params string[] lines)
    {
        Host.Load(1);
        string screen = Play(lines) + Play("show");
        Assert.True(Car.gameIsOver);
        if (popup == "翻滚")
        {
            Play("wait 2.3");
            Assert.Null(Police());
            Assert.True(Car.carchild.rotation.z != 0);
        }
        else
        {
            Assert.Contains("tishi1: " + popup, screen);
            Assert.Equal(popup == "哗啦啦！", screen.Contains("explosion(Clone)"));
        }
        // Up to 50 frames are stepped until the police car exists.
        for (int i = 0; i < 50 && Police() == null; i++)
        {
            Host.Frame();
        }
        Assert.True(Car.topSpeed <= 0);
        float carZ = Car.targetCar.position.z;
        // The police spawns 200 ahead of the car and closes to 6 to 8 ahead within 4.3 s; the
        // revive panel opens between 4.3 and 4.5 s after the spawn.
        Assert.Equal(carZ + 200, Police().position.z, 2);
        Play("wait 4.3");
        Assert.InRange(Police().position.z - carZ, 6, 8);
        Assert.DoesNotContain("reLifePanel", Play("show"));
        Assert.Contains("reLifePanel", Play("wait 0.2", "show"));
    }

    [Fact]
    public void ReviveRetriesTheSameCarOfTheQueueElseMainReloads()
    {
        PlayerPrefs.SetString("haveCar", "{\"carInfors\":[{\"carNum\":1,\"nowScore\":20,\"carageGridNum\":1},{\"carNum\":9,\"nowScore\":30,\"carageGridNum\":2}]}");
        Host.Load(1);
        string screen = Play("tap GameBegin", "wait 7.4", "drift 0 12", "wait 4.6", "show");
        Assert.Contains("reLifePanel", screen);
        Assert.DoesNotContain("noThanksButton", screen);
        Assert.Contains("noThanksButton", Play("wait 2", "show"));
        string crashed = Car.carchild.gameObject.name;
        Play("tap GameRelife", "wait 1.5");
        Assert.Null(Police());
        Assert.Equal(crashed, Car.carchild.gameObject.name);
        Assert.False(Car.gameIsOver);
        // A park after the revive leaves 9 of the 10 cars, so the crash and the revive use up no
        // car.
        Assert.Contains("remainText: 9", Play("down", "drift 180", "up", "show"));
        GameControl game = Game;
        Play("wait 8");
        Assert.Same(game, Game);

        Host.Load(1);
        game = Game;
        // Without a revive, the main scene reloads between 12.3 and 12.5 s after the crash lines;
        // restart reloads it within one frame.
        Play("wait 7.4", "drift 0 12", "wait 12.3");
        Assert.Same(game, Game);
        Play("wait 0.2");
        Assert.NotSame(game, Game);
        game = Game;
        Play("tap GameRestar", "wait 0.02");
        Assert.NotSame(game, Game);
    }
}
