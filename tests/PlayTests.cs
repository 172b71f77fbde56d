/*
 * Plays the main scene at level 1 or at a preset saved level, and checks driving, the road,
 * braking, the release judgement and the level result. Park presses, turns the car to an angle and
 * releases it, then returns the printed screen; the tests wait 1.6 s between parks for the next
 * car.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Driving and camera, endless road, brake, release, scoring and level end.
/// </summary>
public class PlayTests : GameTest
{
    static string Park(float angle)
    {
        return Play("down", "drift " + angle, "up", "show");
    }

    [Fact]
    public void CarDrivesAt40AndTheCameraFollowsBehind()
    {
        Host.Load(1);
        Vector3 cameraStart = Program.Find<CameraFollow>().transform.position;
        Play("wait 0.02");
        Transform camera = Car.cameraFollow.transform;
        // The camera moves 180 units per second, so one 0.02 s frame takes it 3.6 units.
        Assert.Equal(180 * 0.02f, Vector3.Distance(cameraStart, camera.position), 3);
        Play("wait 2");
        float z = Car.targetCar.position.z;
        Play("wait 1");
        Assert.Equal(z + 40, Car.targetCar.position.z, 2);
        // The camera settles 40 units from the car along (0, 40, -15) normalised. That vector's
        // length is about 42.72, which puts the camera about 37.45 up and 14.04 back.
        Vector3 behind = new Vector3(0, 40, -15).normalized * 40 + Car.targetCar.position;
        Assert.Equal(0, camera.position.x);
        Assert.Equal(behind.y, camera.position.y, 2);
        Assert.Equal(behind.z, camera.position.z, 2);
    }

    [Fact]
    public void EnteringARoadPiecePlacesTheNextOneAndDropsTheEnteredOne()
    {
        Host.Load(1);
        GameObject[] Pieces() => Host.objects.Where(obj => obj.activeInHierarchy && obj.GetComponent<road>() != null).ToArray();
        Play("wait 0.04");
        GameObject entered = Pieces()[0];
        // Pieces are 218 apart. The fourth piece has one left parked car hidden and every right
        // one showing, and the fifth, at 872, hides one right car instead.
        Assert.Equal(new[] { 0f, 218, 436, 654 }, Pieces().Select(piece => piece.transform.position.z));
        Assert.Single(Pieces()[3].GetComponent<Ground>().leftCar, car => !car.activeSelf);
        Assert.All(Pieces()[3].GetComponent<Ground>().rightCar, car => Assert.True(car.activeSelf));
        Play("wait 4");
        Assert.Equal(872, Pieces().Last().transform.position.z);
        Assert.Single(Pieces().Last().GetComponent<Ground>().rightCar, car => !car.activeSelf);
        Play("wait 5.9");
        // The first entered piece is dropped between 9.94 and 10.14 s into the run.
        Assert.Contains(entered, Host.objects);
        Play("wait 0.2");
        Assert.DoesNotContain(entered, Host.objects);
    }

    [Fact]
    public void BrakeTurnsByPieceLaysTrailsAndSlows()
    {
        Host.Load(1);
        Play("wait 1.5", "down", "wait 0.5");
        Animator animator = Car.carControl.GetComponent<Animator>();
        Assert.Equal(1f, animator.GetFloat("Blend"));
        Assert.True(animator.GetBool("isTurn"));
        Assert.True(Car.brakeMusic.isPlaying);
        Assert.Equal(Car.carSon.wheels, Car.trails.Select(trail => trail.parent));
        Assert.InRange(Car.topSpeed, 20, 30);
        Play("up", "wait 4", "down");
        // The range 109 to 327 spans 109 either side of the piece at 218. There, braking sets
        // Blend to 0.5 rather than the 1 seen on the first piece.
        Assert.InRange(Car.targetCar.position.z, 109, 327);
        Assert.Equal(0.5f, animator.GetFloat("Blend"));
    }

    [Fact]
    public void ReleaseJudgesTheAngleToTheRoad()
    {
        PlayerPrefs.SetInt("levelNum", 5);
        Host.Load(1);
        Play("wait 1.5");
        Transform parked = Car.carchild;
        // Release angles score 180 as +40, 175 as +30 and 150 as +20. The released car is
        // unparented, and the next car starts 50 behind it.
        Assert.Contains("tishi1: 完美！+40", Park(180));
        Assert.Null(parked.parent);
        Assert.Equal(parked.position.z - 50, Car.targetCar.position.z, 2);
        Assert.NotSame(parked, Car.carchild);
        Play("wait 1.6");
        Assert.Contains("tishi1: 优秀！+30", Park(175));
        Play("wait 1.6");
        Assert.Contains("tishi1: 停靠！+20", Park(150));
        Play("wait 1.6");
        // Three parts means the text shows twice: the earlier line for 150 and a new +20 line for
        // 250.
        Assert.Equal(3, Park(250).Split("停靠！+20").Length);
        Play("wait 1.6");
        Transform wobbling = Car.carchild;
        string screen = Park(10);
        // At 10 there is no release: no fifth popup line appears, the same car stays, the speed is
        // still 40, and the game counts as over until 1.2 s later.
        Assert.Equal(4, screen.Split("tishi1").Length - 1);
        Assert.Same(wobbling, Car.carchild);
        Assert.Equal(40, Car.topSpeed);
        Assert.True(Car.gameIsOver);
        Play("wait 1.2");
        Assert.False(Car.gameIsOver);
    }

    [Fact]
    public void EachParkScoresAndTheTenthCarWithoutTheGoalLoses()
    {
        PlayerPrefs.SetInt("levelNum", 6);
        Host.Load(1);
        Play("wait 1.5", "tap GameBegin");
        for (int n = 1; n <= 10; n++)
        {
            string screen = Park(150);
            Assert.Contains("remainText: " + (10 - n), screen);
            Assert.Contains("earnScoreText: " + n * 20 + "分", screen);
            // The bar is the score over the level-6 goal of 300, with at most two decimals: n = 1
            // gives 20/300 ≈ 0.0667, shown as 0.07.
            Assert.Contains("earnScoreSlider: " + (n * 20 / 300f).ToString("0.##"), screen);
            Play("wait 1.6");
        }
        string end = Play("wait 2", "show");
        Assert.Contains("gameOverScoreText: 200/300", end);
        Assert.Contains("gameOverLevelText: 第6关", end);
        Assert.Contains("gameOverButton0", end);
        Assert.Equal(6, PlayerPrefs.GetInt("levelNum"));
    }

    [Fact]
    public void WinningTheLevelCountsTheBarToTheScoreAndSavesTheNextLevel()
    {
        PlayerPrefs.SetInt("levelNum", 3);
        Host.Load(1);
        Play("wait 1.5");
        for (int n = 0; n < 4; n++)
        {
            Park(180);
            Play("wait 1.6");
        }
        string end = Play("wait 2", "show");
        // Four +40 parks make 160 against the level-3 goal of 150. So the bar is full, the panel
        // shows level 4 with its 200 goal, and levelNum is saved as 4.
        Assert.Contains("gameOverScoreText: 160/150", end);
        Assert.Contains("gameOverSlider: 1", end);
        Assert.Contains("gameOverLevelText: 第4关", end);
        Assert.Contains("gameOveNeedScore: 赚取200分", end);
        Assert.Contains("gameOverImage: level4", end);
        Assert.Contains("gameOverButton1", end);
        Assert.Equal(4, PlayerPrefs.GetInt("levelNum"));
    }
}
