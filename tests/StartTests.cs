/*
 * Checks the loading scene, the first-run save and start position, the per-level start texts, the
 * tutorial count and the start button.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The loading screen, game start, tutorial and start button.
/// </summary>
public class StartTests : GameTest
{
    [Fact]
    public void LoadingScreenOpensMainJustAfterOneSecond()
    {
        // Main opens after more than 1 s of loading: not at 1.0 s, but by 1.04 s.
        Host.Load(0);
        Play("wait 1");
        Assert.Null(Game);
        Play("wait 0.04");
        Assert.NotNull(Game);
    }

    [Fact]
    public void GameStartSavesTheFirstRunAndSendsTheFirstCar()
    {
        Host.Load(1);
        Play("wait 0.02");
        // A fresh start saves level 1 and a garage of car 1 in slot 1 with 20 points, then queues
        // ten copies of that car.
        Assert.Equal(1, PlayerPrefs.GetInt("levelNum"));
        Assert.Equal("{\"carInfors\":[{\"carNum\":1,\"nowScore\":20,\"carageGridNum\":1}]}", PlayerPrefs.GetString("haveCar"));
        Assert.All(Car.insCar, car => Assert.Same(Game.haveCars[0], car));
        Assert.Equal(10, Car.insCar.Count);
        // The car starts 49.2 behind the origin with no car model, and gets one within 1.5 s of
        // driving. The loading panel still shows at 1.52 s and is gone by 2.02 s.
        Assert.Equal(-49.2f, Car.targetCar.position.z, 3);
        Assert.Null(Car.carSon);
        Play("wait 1.5");
        Assert.True(Car.targetCar.position.z > 5);
        Assert.NotNull(Car.carSon);
        Assert.Contains("loadPanel", Play("show"));
        Play("wait 0.5");
        Assert.DoesNotContain("loadPanel", Play("show"));

        PlayerPrefs.SetInt("levelNum", 3);
        Host.Load(1);
        string screen = Play("wait 0.02", "show");
        Assert.Contains("levelText: 第3关", screen);
        Assert.Contains("levelNeedText: 赚取150分", screen);
        Assert.Contains("levelImage: level3", screen);
    }

    [Fact]
    public void TutorialStopsShowingFromTheThirdDismissal()
    {
        for (int i = 1; i <= 3; i++)
        {
            Host.Load(1);
            Assert.Contains("teacherPanel", Play("wait 0.02", "show"));
            Assert.DoesNotContain("teacherPanel", Play("tap TecherPanelCanCel", "show"));
            // Each cancel raises teacherNum by one; once it reaches 3, the tutorial no longer
            // opens.
            Assert.Equal(i, PlayerPrefs.GetInt("teacherNum"));
        }
        Host.Load(1);
        Assert.DoesNotContain("teacherPanel", Play("wait 0.02", "show"));
    }

    [Fact]
    public void StartButtonShowsTheGamingPanel()
    {
        Host.Load(1);
        string screen = Play("wait 0.02", "tap GameBegin", "show");
        Assert.DoesNotContain("starGamePanel", screen);
        Assert.Contains("gamingPanel", screen);
        Assert.Contains("remainText: 10", screen);
    }
}
