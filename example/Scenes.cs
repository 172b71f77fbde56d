/*
 * Registers the game's two scenes in Host's list and builds the main one as a tree of GameObjects.
 * Small helpers create an object under a parent, attach one component and set its text, sprite or
 * tag. BuildMain wires the resulting panels, labels, sliders, garage slots, prize-draw strips,
 * car, camera and prefabs into the fields of GameControl, CarControl and the other scripts.
 * Templates for cloning hang under the inactive Prefabs object, so Host neither runs their scripts
 * nor checks their colliders. Three road pieces are placed live along z.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code, as the engine's scene files would, with blank placeholder
/// art: sprites that have only a name.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Clearing first keeps the indices at 0 and 1 if Register is called again.
        Host.scenes.Clear();
        Host.scenes.Add(("load", () => Make<LoadController>("LoadController", null)));
        Host.scenes.Add(("main", BuildMain));
    }

    static GameObject Make(string name, Transform parent, bool active = true)
    {
        var obj = new GameObject(name);
        // SetParent keeps world placement, so the new object stays at the world origin wherever
        // the parent is. Callers that need a spot set localPosition or position afterwards.
        obj.transform.SetParent(parent);
        // An inactive object also hides its whole subtree, since activeInHierarchy checks every
        // ancestor.
        obj.SetActive(active);
        return obj;
    }

    static T Make<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        Text label = Make<Text>(name, parent, active);
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, Sprite sprite = null, bool active = true)
    {
        Image picture = Make<Image>(name, parent, active);
        picture.sprite = sprite;
        return picture;
    }

    /// <summary>
    /// A panel or button: its blank background picture is named after it, so show lists it.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active = true)
    {
        // For example, Panel("garagePanel", canvas) is listed by Show as "Canvas/garagePanel:
        // garagePanel" while it is active.
        return Picture(name, parent, new Sprite { name = name }, active).gameObject;
    }

    static Sprite[] Sprites(string prefix, int first, int count)
    {
        // Names run from prefix plus first: ("tier", 1, 3) gives tier1 to tier3, and an empty
        // prefix gives plain numbers.
        return Enumerable.Range(first, count).Select(i => new Sprite { name = prefix + i }).ToArray();
    }

    /// <summary>
    /// A car card: its tier on itself and as carQualityImage, size and speed bars, picture and score.
    /// </summary>
    static Transform Card(string name, Transform parent, bool active)
    {
        // The card's own Image starts without a sprite, so Show leaves it out until one is
        // assigned.
        Transform card = Make<Image>(name, parent, active).transform;
        Picture("carQualityImage", card);
        Make<Slider>("sizeSlider", card);
        Make<Slider>("speedSlider", card);
        Picture("carImage", card);
        Label("needScore", card, "");
        return card;
    }

    static GameObject Box(string tag, Transform parent, Vector3 position, Vector3 size)
    {
        // The object is named after its tag, and the tag plus the collider is what Show's nearby
        // list picks up.
        GameObject box = Make(tag, parent);
        box.tag = tag;
        // Local to the parent, so a box moves with the road piece it belongs to.
        box.transform.localPosition = position;
        box.AddComponent<BoxCollider>().size = size;
        return box;
    }

    /// <summary>
    /// A road piece 218 long, centred on its z: a trigger over the whole piece, six parked cars in
    /// each lane and a no-parking zone in the middle of each lane.
    /// </summary>
    static void Road(Transform parent, GameControl game, float z)
    {
        road piece = Make<road>("road", parent);
        piece.transform.position = new Vector3(0, 0, z);
        piece.gameControl = game;
        piece.myobj = piece.gameObject;
        // The trigger spans z-109 to z+109, so pieces 218 apart meet exactly. Host's overlap test
        // uses strict comparisons, so neighbouring triggers do not count as touching.
        piece.gameObject.AddComponent<BoxCollider>().size = new Vector3(40, 10, 218);
        Ground ground = piece.gameObject.AddComponent<Ground>();
        // Parking spaces lie in both directions from the centre. A parked box 8 long at ±30
        // reaches ±26, just clear of the no-parking box that covers -20 to 20.
        int[] spaces = { -90, -60, -30, 30, 60, 90 };
        ground.leftCar = spaces.Select(at => Box("obstacle_car", piece.transform, new Vector3(-12, 0, at), new Vector3(4, 4, 8))).ToArray();
        ground.rightCar = spaces.Select(at => Box("obstacle_car", piece.transform, new Vector3(12, 0, at), new Vector3(4, 4, 8))).ToArray();
        Box("no_park", piece.transform, new Vector3(-12, 0, 0), new Vector3(4, 4, 40));
        Box("no_park", piece.transform, new Vector3(12, 0, 0), new Vector3(4, 4, 40));
    }

    static void BuildMain()
    {
        Transform prefabs = Make("Prefabs", null, false).transform;
        Transform canvas = Make("Canvas", null).transform;
        GameControl game = Make<GameControl>("GameControl", null);
        Make<PayAD>("PayAD", null);
        game.levelSprites = Sprites("level", 0, 5);
        game.carSprites = Sprites("", 1, 16);
        game.carQuanlitySprites = Sprites("tier", 1, 3);
        game.carLittleQualitySprites = Sprites("smallTier", 1, 3);

        // Start, tutorial and play
        game.loadPanel = Panel("loadPanel", canvas);
        game.teacherPanel = Panel("teacherPanel", canvas);
        game.starGamePanel = Panel("starGamePanel", canvas);
        game.levelImage = Picture("levelImage", game.starGamePanel.transform, game.levelSprites[1]);
        game.levelText = Label("levelText", game.starGamePanel.transform, "第1关");
        game.levelNeedText = Label("levelNeedText", game.starGamePanel.transform, "赚取50分");
        game.gamingPanel = Panel("gamingPanel", canvas, false);
        game.remainText = Label("remainText", game.gamingPanel.transform, "10");
        game.earnScoreText = Label("earnScoreText", game.gamingPanel.transform, "0分");
        game.earnScoreSlider = Make<Slider>("earnScoreSlider", game.gamingPanel.transform);

        // Garage: slots 1-4 in play, 5-16 storage, four to a row
        game.garagePanel = Panel("garagePanel", canvas, false);
        game.carGrids = Enumerable.Range(0, 16).Select(i => Make("grid" + (i + 1), game.garagePanel.transform).transform).ToArray();
        for (int i = 0; i < 16; i++)
        {
            // The slots form four columns 170 apart from x 105 and rows 220 apart down from y
            // 1100. Index 5 (grid6) goes to x 275, y 880.
            game.carGrids[i].position = new Vector3(105 + i % 4 * 170, 1100 - i / 4 * 220, 0);
        }
        game.carInforBg = Panel("carInforBg", game.garagePanel.transform, false);
        game.carInfor = Card("carInfor", game.garagePanel.transform, false);
        // A tile template under the inactive Prefabs, so its CarGridInfor gets no Start or Update.
        CarGridInfor tile = Make<CarGridInfor>("carGrid", prefabs);
        tile.gameObject.AddComponent<Image>();
        Picture("carImage", tile.transform);
        Label("carText", tile.transform, "");
        game.carGrid = tile.gameObject;

        // Prize draw: two strips of 12 pictures side by side along x
        game.scrollAwardPanel = Panel("scrollAwardPanel", canvas, false);
        var scrollCars = new List<Transform>();
        for (int n = 1; n <= 2; n++)
        {
            ScrollPanel strip = Make<ScrollPanel>("scrollPanel" + n, game.scrollAwardPanel.transform);
            strip.scrollNum = n;
            strip.carImages = game.carSprites;
            strip.scrollImages = Enumerable.Range(0, 12).Select(i => Picture("scrollCar", strip.transform)).ToArray();
            for (int i = 0; i < 12; i++)
            {
                // Pictures are 4000/12, about 333.3, apart along x within each strip, so index 3
                // sits at 1000. scrollCars gathers all 24, with strip 1's twelve first.
                strip.scrollImages[i].transform.localPosition = new Vector3(i * 4000 / 12f, 0, 0);
                scrollCars.Add(strip.scrollImages[i].transform);
            }
        }
        game.scrollCars = scrollCars.ToArray();
        game.earnAwardPanel = Panel("earnAwardPanel", game.scrollAwardPanel.transform, false);
        // It is active itself but inside the inactive earnAwardPanel, so it appears only when that
        // panel is switched on.
        game.earnAwardCarInfor = Card("earnAwardCarInfor", game.earnAwardPanel.transform, true);
        game.earnAddScoreText = Label("earnAddScoreText", game.earnAwardPanel.transform, "", false);
        game.continueButton = Panel("continueButton", game.earnAwardPanel.transform, false);

        // Level end and revive
        game.gameOverPanel = Panel("gameOverPanel", canvas, false);
        game.gameOverImage = Picture("gameOverImage", game.gameOverPanel.transform);
        game.gameOverLevelText = Label("gameOverLevelText", game.gameOverPanel.transform, "");
        game.gameOveNeedScore = Label("gameOveNeedScore", game.gameOverPanel.transform, "");
        game.gameOverSlider = Make<Slider>("gameOverSlider", game.gameOverPanel.transform);
        game.gameOverScoreText = Label("gameOverScoreText", game.gameOverPanel.transform, "");
        game.gameOverButtons = new[] { Panel("gameOverButton0", game.gameOverPanel.transform, false), Panel("gameOverButton1", game.gameOverPanel.transform, false) };
        game.reLifePanel = Panel("reLifePanel", canvas, false);
        game.noThanksButton = Panel("noThanksButton", game.reLifePanel.transform);

        // The car: targetCar with its "carControl" child, and the camera behind it
        Transform targetCar = Make("targetCar", null).transform;
        // The script sits on the child, so Program's drift command can turn and shift it inside
        // targetCar while targetCar carries the world position.
        CarControl control = Make<CarControl>("carControl", targetCar);
        control.gameObject.AddComponent<Animator>();
        control.brakeMusic = control.gameObject.AddComponent<AudioSource>();
        control.targetCar = targetCar;
        control.trails = Enumerable.Range(1, 4).Select(i => Make("trail" + i, control.transform).transform).ToArray();
        control.gameControl = game;
        game.carControl = control;
        CameraFollow follow = Make<CameraFollow>("Main Camera", null);
        // Starts above and behind the car, 37 up and 14 back along z.
        follow.transform.position = new Vector3(0, 37, -14);
        follow.camera_this = follow.transform;
        follow.followTarget = targetCar;
        control.cameraFollow = follow;

        // Prefabs: the 16 cars, the popup, the explosion, the police car and the road piece
        game.haveCars = new GameObject[16];
        for (int n = 1; n <= 16; n++)
        {
            // Templates car1 to car16 in haveCars order, each tagged "car" with a 4 by 4 by 8 box.
            // Because they sit under Prefabs, their colliders are never checked.
            GameObject car = game.haveCars[n - 1] = Box("car", prefabs, Vector3.zero, new Vector3(4, 4, 8));
            car.name = "car" + n;
            car.AddComponent<CarSon>().wheels = Enumerable.Range(1, 4).Select(i => Make("wheel" + i, car.transform).transform).ToArray();
        }
        control.carInforT = Make("carInforT", prefabs);
        Label("tishi1", Make("Panel", control.carInforT.transform).transform, "");
        control.explosion = Panel("explosion", prefabs);
        control.policeCar = Panel("policeCar", prefabs);
        Road(prefabs, game, 0);
        // Prefabs holds one child named "road", the template built just above.
        game.roads = new[] { prefabs.Find("road").gameObject };
        for (int i = 0; i < 3; i++)
        {
            // Three live pieces at z 0, 218 and 436 with no parent, so they run and their
            // colliders are checked.
            Road(null, game, i * 218);
        }
    }
}
