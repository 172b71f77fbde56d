/*
 * Checks the garage, the prize draw and the back key against the saved haveCar JSON. Tile gives
 * the car tile in a 1-based garage slot, or null when that slot is empty. Saved reads one car's
 * record from the save, so both reflect the last tap.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The garage, prize draw and back key.
/// </summary>
public class ScreenTests : GameTest
{
    static CarGridInfor Tile(int slot)
    {
        return Game.carGrids[slot - 1].Find("carGrid(Clone)")?.GetComponent<CarGridInfor>();
    }

    static CarInfor Saved(int carNum)
    {
        return JsonUtility.FromJson<CarInfors>(PlayerPrefs.GetString("haveCar")).carInfors.Find(car => car.carNum == carNum);
    }

    [Fact]
    public void GarageLaysTilesMovesAndSwapsCarsAndRefillsTheQueue()
    {
        PlayerPrefs.SetString("haveCar", "{\"carInfors\":[{\"carNum\":1,\"nowScore\":20,\"carageGridNum\":1},{\"carNum\":13,\"nowScore\":60,\"carageGridNum\":2},{\"carNum\":9,\"nowScore\":30,\"carageGridNum\":0}]}");
        Host.Load(1);
        Play("wait 0.02", "tap OpenGarage");
        // Car 9, saved with slot number 0, shows in slot 5 with the tier-2 frame, its own image
        // and its score.
        Assert.Equal(new[] { 1, 13, 0, 0, 9 }, Enumerable.Range(1, 5).Select(slot => Tile(slot)?.carNum ?? 0));
        Assert.Equal("smallTier2", Tile(5).GetComponent<Image>().sprite.name);
        Assert.Equal("9", Tile(5).transform.Find("carImage").GetComponent<Image>().sprite.name);
        Assert.Equal("30分", Tile(5).transform.Find("carText").GetComponent<Text>().text);

        string card = Play("tap GarageCarClick 2", "wait 0.5", "show");
        Assert.Contains("carInfor/carQualityImage: tier3\ncarInfor/sizeSlider: 1\ncarInfor/speedSlider: 1\ncarInfor/carImage: 13\ncarInfor/needScore: 赢得:60分", card);
        // The card opens centred on the 720 × 1280 screen, at (360, 640).
        Assert.Equal(new Vector3(Screen.width / 2, Screen.height / 2, 0), Game.carInfor.position);
        Play("tap GarageCarClickToSmall", "wait 0.5");
        Assert.False(Game.carInfor.gameObject.activeSelf);
        Assert.Equal(13, Tile(2).carNum);

        // Tapping a tile and then another slot moves the car into an empty slot, or swaps two
        // cars. It also closes the card and saves the new slots, here 5, 3 and 1.
        Play("tap GarageCarClick 2", "wait 0.5", "tap GarageCarClick 3", "wait 0.8");
        Assert.False(Game.carInfor.gameObject.activeSelf);
        Assert.Null(Tile(2));
        Assert.Equal(13, Tile(3).carNum);
        Play("tap GarageCarClick 1", "wait 0.5", "tap GarageCarClick 5", "wait 0.8");
        Assert.Equal(9, Tile(1).carNum);
        Assert.Equal(1, Tile(5).carNum);
        Assert.Equal(Vector3.zero, Tile(5).transform.localPosition);
        Assert.Equal(new[] { 5, 3, 1 }, new[] { 1, 13, 9 }.Select(carNum => Saved(carNum).carageGridNum));

        Transform sent = Car.carchild;
        Play("tap SetCar3");
        // SetCar3 refills the queue from cars 9 and 13 only, at haveCars indices 8 and 12, each
        // being the car number minus one. It hides the car already sent and sends a clone of the
        // queue's first car.
        Assert.All(Car.insCar, car => Assert.Contains(car, new[] { Game.haveCars[8], Game.haveCars[12] }));
        Assert.False(sent.gameObject.activeSelf);
        Assert.Equal(Car.insCar[0].name + "(Clone)", Car.carchild.gameObject.name);

        Host.Load(1);
        Play("wait 0.02", "tap OpenGarage");
        // A reload rebuilds the moved layout from the saved slot numbers.
        Assert.Equal(new[] { 9, 0, 13, 0, 1 }, Enumerable.Range(1, 5).Select(slot => Tile(slot)?.carNum ?? 0));
    }

    /// <summary>
    /// Draws once and checks the award against the saved cars from before the draw.
    /// </summary>
    static void Draw()
    {
        Play("tap OpenAward", "wait 0.5");
        // Each strip holds cars 1–8 in its first six images, 9–12 in the next three and 13–16
        // after that.
        foreach (ScrollPanel strip in Host.objects.Select(obj => obj.GetComponent<ScrollPanel>()).Where(strip => strip != null))
        {
            int[] cars = strip.scrollImages.Select(image => int.Parse(image.sprite.name)).ToArray();
            Assert.All(cars.Take(6), car => Assert.InRange(car, 1, 8));
            Assert.All(cars.Skip(6).Take(3), car => Assert.InRange(car, 9, 12));
            Assert.All(cars.Skip(9), car => Assert.InRange(car, 13, 16));
        }
        var centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        // The prize is the strip car nearest the screen centre at the stop; its tier is 0, 1 or 2
        // for cars 1–8, 9–12 or 13–16.
        Transform nearest = Game.scrollCars.OrderBy(car => Vector3.Distance(car.position, centre)).First();
        int chosen = int.Parse(nearest.GetComponent<Image>().sprite.name);
        int tier = chosen < 9 ? 0 : chosen < 13 ? 1 : 2;
        CarInfor before = Saved(chosen);
        Play("tap StopScrollSpeed", "wait 0.02");
        Assert.Equal(0, ScrollPanel.scrollSpeed);
        Assert.Same(nearest.GetComponent<Image>().sprite, Game.earnAwardCarInfor.Find("carImage").GetComponent<Image>().sprite);
        Play("wait 0.7");
        // A new car is saved after 0.7 s with 20, 30 or 60 by tier, and no slot. For an owned car,
        // the card shows its score plus 2, but the save gains 6, 9 or 18 by tier 3.6 s later; a
        // tier-0 car at 10 shows 12 and saves 16.
        if (before == null)
        {
            Assert.Equal(new[] { 20, 30, 60 }[tier], Saved(chosen).nowScore);
            Assert.Equal(0, Saved(chosen).carageGridNum);
        }
        else
        {
            Assert.Equal("赢得:" + (before.nowScore + 2) + "分", Game.earnAwardCarInfor.Find("needScore").GetComponent<Text>().text);
            Assert.Equal(before.nowScore, Saved(chosen).nowScore);
            Play("wait 3.6");
            Assert.Equal(before.nowScore + new[] { 6, 9, 18 }[tier], Saved(chosen).nowScore);
        }
        Assert.True(Game.continueButton.activeSelf);
    }

    [Fact]
    public void PrizeDrawAwardsTheCarNearestTheCentre()
    {
        Host.Load(1);
        Play("wait 0.02");
        Draw();
        var owned = new CarInfors();
        owned.carInfors.AddRange(Enumerable.Range(1, 16).Select(carNum => new CarInfor { carNum = carNum, nowScore = 10, carageGridNum = carNum == 1 ? 1 : 0 }));
        PlayerPrefs.SetString("haveCar", JsonUtility.ToJson(owned));
        Host.Load(1);
        Play("wait 0.02");
        // With all 16 cars owned at score 10, this draw always takes the owned-car branch.
        Draw();
    }

    [Fact]
    public void BackKeyAsksTheActivityToBuy()
    {
        Host.Load(1);
        // The activity is one static object kept across tests, so calls are counted from here:
        // frames add none, and the back key adds one, buy(0).
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        int calls = activity.calls.Count;
        Play("wait 0.1");
        Assert.Equal(calls, activity.calls.Count);
        Play("back");
        Assert.Equal(calls + 1, activity.calls.Count);
        Assert.Equal("buy(0)", activity.calls.Last());
    }
}
