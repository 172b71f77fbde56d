/*
 * Runs the menus and scoring of a driving game. It covers the loading and tutorial panels, the
 * garage grid of owned cars, a scrolling prize draw, the per-car score during play, and the
 * game-over tally with its revive countdown. Progress lives in PlayerPrefs under "levelNum",
 * "teacherNum" and "haveCar", which holds a JsonUtility dump of carInfors. Start loads the level
 * labels and the saved cars, then hands CarControl its ten cars through SetCar. Each garage or
 * prize change edits carInfors and writes the whole list back to "haveCar". The isChange flag
 * stays true while a popup animation runs, so garage clicks are ignored until it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GameControl : MonoBehaviour {

    /// <summary>
    /// RoadReflash picks one of these prefabs at random for each new road segment.
    /// </summary>
    [Header("道路安装")]
    public GameObject[] roads;  //反复刷新的地面  

    /// <summary>
    /// 游戏界面开始
    /// </summary>
    [Header("游戏开始界面")]
    public GameObject loadPanel;
    //老师界面
    public GameObject teacherPanel;
    //开始游戏界面
    public GameObject starGamePanel;
    public Image levelImage;
    /// <summary>
    /// Indexed by levelNum % 5, so the level picture repeats every five levels and the array needs
    /// at least five entries.
    /// </summary>
    public Sprite[] levelSprites;
    public Text levelNeedText;
    public Text levelText;
    //正在游戏中的界面数据
    public GameObject gamingPanel;

    //车库界面

    [Header("车库")]
    public GameObject garagePanel;
    /// <summary>
    /// Entries 0–3 are the four active slots, saved as carageGridNum 1–4, and only cars there are
    /// driven in play. Entries from index 4 on are storage slots.
    /// </summary>
    public Transform[] carGrids;
    /// <summary>
    /// Indexed by carNum - 1, so car numbers start at 1. Cars 1–8, 9–12 and 13–16 form quality
    /// tiers 0, 1 and 2.
    /// </summary>
    public Sprite[] carSprites;
    public GameObject carGrid;
    public Transform carInfor;
    public GameObject carInforBg;
    public Sprite[] carQuanlitySprites;
    public Sprite[] carLittleQualitySprites;
    /// <summary>
    /// Set by CarClik and CarInforClick for the length of their animation. GarageCarClick does
    /// nothing while it is true.
    /// </summary>
    bool isChange;

    [Header("点击事件")]
    Transform clickCar;

    //抽卡界面
    [Header("滚动抽奖")]
    public GameObject scrollAwardPanel;
    public GameObject earnAwardPanel;
    public Transform earnAwardCarInfor;
    public Text earnAddScoreText;
    public GameObject continueButton;
    /// <summary>
    /// When the draw stops, the entry nearest the screen centre is the prize. Its sprite name is
    /// parsed as the car number.
    /// </summary>
    public Transform[] scrollCars;

    //车辆设置
    [Header("车辆设置")]
    public GameObject[] haveCars;
    //车辆控制
    public CarControl carControl;

    //赚取分数设置
    [Header("游戏界面控制")]
    int earnScore;
    public Text remainText;
    public Text earnScoreText;
    public Slider earnScoreSlider;

    
    //游戏结束界面
    [Header("游戏结束")]
    public GameObject gameOverPanel;
    public Text gameOveNeedScore;
    public Text gameOverLevelText;
    public Image gameOverImage;
    public Slider gameOverSlider;
    public Text gameOverScoreText;
    public GameObject[] gameOverButtons;

    //复活界面设置
    [Header("复活界面")]
    public GameObject reLifePanel;        //复活界面
    public GameObject noThanksButton;

    /// <summary>
    /// CarInforGet must run here because it fills carInfors and passes the chosen cars to
    /// carControl before play begins.
    /// </summary>
    void Start()
    {
        GameBeginTest();
        CarInforGet();
        StartCoroutine(LoadPanelCancel());
        TeaCherPanleTest();
    }

    void Update()
    {

    }

    IEnumerator LoadPanelCancel()
    {
        yield return new WaitForSeconds(2);
        loadPanel.SetActive(false);
    }

    /// <summary>
    /// Once the tutorial has been closed three or more times, it is hidden at start.
    /// </summary>
    void TeaCherPanleTest()
    {
        if (PlayerPrefs.HasKey("teacherNum"))
        {
            int teacherNum = PlayerPrefs.GetInt("teacherNum");
            if (teacherNum >= 3)
            {
                teacherPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Counts each close of the tutorial. The first close stores 1.
    /// </summary>
    public void TecherPanelCanCel()
    {
        teacherPanel.SetActive(false);
        if (PlayerPrefs.HasKey("teacherNum"))
        {
            int teacherNum = PlayerPrefs.GetInt("teacherNum");
            teacherNum++;
            PlayerPrefs.SetInt("teacherNum", teacherNum);
        }
        else
        {
            PlayerPrefs.SetInt("teacherNum", 1);
        }
    }
 

    /// <summary>
    /// 地面生成  
    /// </summary>
    public List<GameObject> roadPool = new List<GameObject>();
    /// <summary>
    /// Index of the next segment to spawn. Segments sit 218 units apart on z, so the first spawn is
    /// at 3 × 218 = 654 and the next at 872.
    /// </summary>
    private int roadPosNum = 3;
    /// <summary>
    /// Called by a road trigger when a car enters. It destroys the passed segment after 10 s and
    /// builds a random segment one step further, so the road keeps running ahead of the car.
    /// </summary>
    public void RoadReflash(GameObject gameObject)
    {
        StartCoroutine(RoadHide(gameObject));
        int needNum = UnityEngine.Random.Range(0, roads.Length);
        Vector3 roadPos = new Vector3(0, 0, roadPosNum * 218);
        var g = Instantiate(roads[needNum], roadPos, roads[needNum].transform.rotation);
        g.SetActive(true);
        roadPosNum++;
    }

    IEnumerator RoadHide(GameObject go)
    {
        yield return new WaitForSeconds(10f);
        Destroy(go);
    }

    /// <summary>
    /// When "levelNum" exists, the labels show the level and its goal of levelNum × 50, e.g. level
    /// 3 needs 150. On a first run only level 1 is saved.
    /// </summary>
    void GameBeginTest()
    {
        //判断玩家是否是第一次玩
        if (PlayerPrefs.HasKey("levelNum"))
        {
            int levelNum = PlayerPrefs.GetInt("levelNum");
            levelImage.sprite = levelSprites[levelNum % 5];
            levelText.text = "第" + levelNum + "关";
            levelNeedText.text = "赚取" + levelNum * 50 + "分";
        }
        else
        {
            PlayerPrefs.SetInt("levelNum", 1);
        }
    }

    /// <summary>
    /// 车库界面开始  
    /// </summary>
    public void GarageCarClick(Transform clickcar)
    {
        // There are two modes. With the popup closed and no animation running, a click on an
        // occupied grid opens the info popup. With the popup open and no animation running, a
        // click shrinks the popup toward the clicked grid and moves the shown car there.
        if (isChange == false && carInfor.gameObject.activeSelf == false)
        {
            if (clickcar.childCount != 0)     //点击的格子有车  
            {
                clickCar = clickcar;
                Transform go = clickCar.Find("carGrid(Clone)");
                CarGridInfor carInfor = go.GetComponent<CarGridInfor>();
                // The popup starts on the grid at a quarter of its size. CarClik then grows it
                // toward the screen centre.
                this.carInfor.position = clickcar.position;
                this.carInfor.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                // Tier by car number: 1–8 gets quality 0 and bars at 0.37, 9–12 gets quality 1 and
                // 0.71, 13–16 gets quality 2 and full bars. Higher numbers keep whatever the popup
                // showed before.
                if(carInfor.carNum < 9)
                {
                    this.carInfor.Find("carQualityImage").GetComponent<Image>().sprite = carQuanlitySprites[0];
                    this.carInfor.Find("sizeSlider").GetComponent<Slider>().value = 0.37f;
                    this.carInfor.Find("speedSlider").GetComponent<Slider>().value = 0.37f;
                }
                else if(carInfor.carNum < 13)
                {
                    this.carInfor.Find("carQualityImage").GetComponent<Image>().sprite = carQuanlitySprites[1];
                    this.carInfor.Find("sizeSlider").GetComponent<Slider>().value = 0.71f;
                    this.carInfor.Find("speedSlider").GetComponent<Slider>().value = 0.71f;
                }
                else if (carInfor.carNum < 17)
                {
                    this.carInfor.Find("carQualityImage").GetComponent<Image>().sprite = carQuanlitySprites[2];
                    this.carInfor.Find("sizeSlider").GetComponent<Slider>().value = 1;
                    this.carInfor.Find("speedSlider").GetComponent<Slider>().value = 1;
                }
                this.carInfor.Find("carImage").GetComponent<Image>().sprite = carSprites[carInfor.carNum - 1];
                this.carInfor.Find("needScore").GetComponent<Text>().text = "赢得:" + carInfor.nowScore + "分";
                carInforBg.SetActive(true);
                this.carInfor.gameObject.SetActive(true);
                // Centre of the screen in pixels, used as a position for the screen-space popup.
                Vector3 worldPos = new Vector3(Screen.width/2, Screen.height / 2, 0);
                StartCoroutine(CarClik(this.carInfor,worldPos));
            }
        }
        else
        {
            if (isChange == false)
            {
                StartCoroutine(CarInforClick(clickcar.position));
                //点击的位置没有车  则进行格子的移动  
                if (clickcar.childCount == 0)
                {
                    // An empty target grid simply receives the selected car.
                    CarGridChange(clickCar, clickcar);
                }
                else if (clickcar.childCount == 1)
                {
                    // An occupied target takes part in a swap. The first call moves the selected
                    // car into the clicked grid, and the second sends the clicked grid's car back
                    // into the selected grid.
                    CarGridChange(clickCar, clickcar);
                    CarGridChange(clickcar, clickCar);
                }
            }
        }
    }
    /// <summary>
    /// 查看车库序号  
    /// </summary>
    int GridFindKey(Transform grid)
    {
        // Linear search. It gives the array index of the grid, or -1 when the transform is not in
        // carGrids.
        for (int i = 0; i < carGrids.Length; i++)
        {
            if (grid == carGrids[i])
            {
                return i;
            }
        }
        return -1;
    }

    IEnumerator CarGridMove(Transform cargrid)
    {
        // Slides the car toward its parent's origin at 1000 units/s. It stops within 0.5 units
        // rather than snapping exactly to the origin.
        float distance = Vector3.Distance(cargrid.localPosition, Vector3.zero);
        while (distance > 0.5f)
        {
            yield return null;
            cargrid.localPosition = Vector3.MoveTowards(cargrid.localPosition, Vector3.zero, 1000f * Time.deltaTime);
            distance = Vector3.Distance(cargrid.localPosition, Vector3.zero);
        }
    }

    /// <summary>
    /// 改变汽车  
    /// </summary>
    void CarGridChange(Transform starGrid, Transform endGrid)
    {
        // Saved slot numbers are the array index plus one, so carGrids[0] is slot 1.
        int grid = GridFindKey(endGrid);
        Transform needGo = starGrid.Find("carGrid(Clone)");
        needGo.GetComponent<CarGridInfor>().carageGridNum = grid + 1;
        needGo.SetParent(carGrids[grid]);
        StartCoroutine(CarGridMove(needGo));

        int currentCarNum = needGo.GetComponent<CarGridInfor>().carNum;
        // Finds the saved entry by carNum, which assumes each car number appears once in the list.
        // Only the first match is updated before the whole list is saved.
        foreach (CarInfor carInfor in carInfors.carInfors)
        {
            if (carInfor.carNum == currentCarNum)
            {
                carInfor.carageGridNum = grid + 1;
                string carInforsJson = JsonUtility.ToJson(carInfors);
                PlayerPrefs.SetString("haveCar", carInforsJson);
                break;
            }
        }
    }

    /// <summary>
    /// Keeps isChange set until the popup is within 1 unit of the centre and its scale reaches 1.
    /// Scale moves toward 1.1 at 20 per second, so from 0.25 it needs about 0.04 s.
    /// </summary>
    IEnumerator CarClik(Transform carInfor,Vector3 worldPos)
    {
        isChange = true;
        float distance = Vector3.Distance(worldPos, carInfor.position);
        while (distance > 1f|| carInfor.localScale.x < 1f)
        {
            yield return null;
            carInfor.position = Vector3.MoveTowards(carInfor.transform.position, worldPos, 2000 * Time.deltaTime);
            carInfor.localScale = Vector3.MoveTowards(carInfor.localScale, new Vector3(1.1f, 1.1f, 1.1f),20* Time.deltaTime);
            distance = Vector3.Distance(worldPos, carInfor.position);
        }
        isChange = false;
    }

    /// <summary>
    /// Closes the popup without moving a car, shrinking it back onto the grid it came from.
    /// </summary>
    public void GarageCarClickToSmall()
    {
        StartCoroutine(CarInforClick(clickCar.position));
    }

    /// <summary>
    /// Reverse of CarClik: it moves the popup back to the given point and shrinks it to 0.25. Only
    /// then does it hide the popup and its backdrop and clear isChange.
    /// </summary>
    IEnumerator CarInforClick(Vector3 origiPos)
    {
        isChange = true;
        float distance = Vector3.Distance(origiPos, carInfor.position);
        while (distance > 1f||carInfor.localScale.x > 0.25f)
        {
            yield return null;
            carInfor.position = Vector3.MoveTowards(carInfor.position, origiPos, 2000 * Time.deltaTime);
            carInfor.localScale = Vector3.MoveTowards(carInfor.localScale, new Vector3(0.25f, 0.25f, 0.25f), 20 * Time.deltaTime);
            distance = Vector3.Distance(origiPos, carInfor.position);
        }
        carInfor.gameObject.SetActive(false);
        carInforBg.SetActive(false);
        isChange = false;
    }

    public void GameBegin()
    {
        starGamePanel.SetActive(false);
        gamingPanel.SetActive(true);
    }

    /// <summary>
    /// Reloading the scene resets every field, earnScore included. Only PlayerPrefs data survives.
    /// </summary>
    public void GameRestar()
    {
        SceneManager.LoadScene("main");
    }

    /// <summary>
    /// In-memory copy of the owned cars. Every change to it is followed by writing the JSON back to
    /// "haveCar".
    /// </summary>
    CarInfors carInfors = new CarInfors();   //车辆的相关信息赋值  
    /// <summary>
    /// On a first run the player gets car 1 worth 20 points in slot 1, and this is saved at once.
    /// Either way SetCar then fills carControl.
    /// </summary>
    void CarInforGet()
    {
        //判断玩家是否是第一次玩
        if (PlayerPrefs.HasKey("haveCar"))
        {
            string carInfoString = PlayerPrefs.GetString("haveCar");
            CarInfors carInfoClass = JsonUtility.FromJson<CarInfors>(carInfoString);
            foreach (CarInfor carInfor in carInfoClass.carInfors)
            {
                carInfors.carInfors.Add(carInfor);
            }
        }
        else
        {
            CarInfor carInfor = new CarInfor();
            carInfor.carNum = 1;
            carInfor.nowScore = 20;
            carInfor.carageGridNum = 1;
            carInfors.carInfors.Add(carInfor);
            string carInfoString = JsonUtility.ToJson(carInfors);
            PlayerPrefs.SetString("haveCar", carInfoString);
        }
        SetCar();
    }

    /// <summary>
    /// Builds a fresh grid object for every owned car each time the garage opens.
    /// </summary>
    public void OpenGarage()
    {
        garagePanel.SetActive(true);
        if (carInfors.carInfors.Count > 0)   //拿到的汽车数量  
        {
            // Scale is relative to a 720-pixel-wide layout, e.g. a 1080-wide screen gives 1.5.
            float scaleNum = Screen.width / 720f;
            foreach (CarInfor carInfoClass in carInfors.carInfors)
            {
                GameObject carGrid = Instantiate(this.carGrid, Vector3.zero, Quaternion.identity);
                carGrid.transform.localScale = new Vector3(scaleNum, scaleNum, scaleNum);
                // Cars saved in slots 1–4 go to their own slot. Any other value, such as 0 for a
                // car just won, takes the first empty storage grid from index 4 on. When none is
                // free, the grid is left unparented.
                if (carInfoClass.carageGridNum > 0 && carInfoClass.carageGridNum < 5)
                {
                    carGrid.transform.SetParent(carGrids[carInfoClass.carageGridNum - 1]);
                    carGrid.transform.localPosition = Vector3.zero;
                }
                else
                {
                    int noneNum = -1;
                    for(int i = 4; i< carGrids.Length; i++)
                    {
                        if(carGrids[i].childCount == 0)
                        {
                            noneNum = i;
                            break;
                        }
                    }
                    if(noneNum >= 0)
                    {
                        carGrid.transform.SetParent(carGrids[noneNum]);
                        carGrid.transform.localPosition = Vector3.zero;
                    }
                }
                carGrid.transform.Find("carImage").GetComponent<Image>().sprite = carSprites[carInfoClass.carNum - 1];
                carGrid.transform.Find("carText").GetComponent<Text>().text = carInfoClass.nowScore + "分";
                if (carInfoClass.carNum < 9)
                {
                    carGrid.GetComponent<Image>().sprite = carLittleQualitySprites[0];
                }
                else if(carInfoClass.carNum < 13)
                {
                    carGrid.GetComponent<Image>().sprite = carLittleQualitySprites[1];
                }
                else if (carInfoClass.carNum <17)
                {
                    carGrid.GetComponent<Image>().sprite = carLittleQualitySprites[2];
                }
                carGrid.GetComponent<CarGridInfor>().carNum = carInfoClass.carNum;
                carGrid.GetComponent<CarGridInfor>().nowScore = carInfoClass.nowScore;
                carGrid.GetComponent<CarGridInfor>().carageGridNum = carInfoClass.carageGridNum;
            }
        }
    }

    /// <summary>
    /// scrollSpeed is static, so this restarts every ScrollPanel instance together.
    /// </summary>
    public void OpenAward()
    {
        ScrollPanel.scrollSpeed = 2000;
        scrollAwardPanel.SetActive(true);
    }

    /// <summary>
    /// Stops all scroll strips and hides the continue button and bonus text until ScrollStopTest
    /// finishes.
    /// </summary>
    public void StopScrollSpeed()
    {
        ScrollPanel.scrollSpeed = 0;
        continueButton.SetActive(false);
        earnAddScoreText.gameObject.SetActive(false);
        Vector3 worldPos = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        int chooseNum = 0;
        float disNum = Vector3.Distance(scrollCars[0].position,worldPos);
        for(int i = 0;i< scrollCars.Length; i++)
        {
            float dis = Vector3.Distance(scrollCars[i].position, worldPos);
            if (disNum > dis)
            {
                disNum = dis;
                chooseNum = i;
            }
        }
        // The chosen sprite's name must be an integer string, or int.Parse throws. The base score
        // shown is 20, 30 or 60 by tier.
        chooseNum = int.Parse(scrollCars[chooseNum].GetComponent<Image>().sprite.name);
        if(chooseNum < 9)
        {
            earnAwardCarInfor.GetComponent<Image>().sprite = carQuanlitySprites[0];
            earnAwardCarInfor.Find("sizeSlider").GetComponent<Slider>().value = 0.37f;
            earnAwardCarInfor.Find("speedSlider").GetComponent<Slider>().value = 0.37f;
            earnAwardCarInfor.Find("needScore").GetComponent<Text>().text = "赢得:" + 20 + "分";
        }
        else if (chooseNum < 13)
        {
            earnAwardCarInfor.GetComponent<Image>().sprite = carQuanlitySprites[1];
            earnAwardCarInfor.Find("sizeSlider").GetComponent<Slider>().value = 0.71f;
            earnAwardCarInfor.Find("speedSlider").GetComponent<Slider>().value = 0.71f;
            earnAwardCarInfor.Find("needScore").GetComponent<Text>().text = "赢得:" + 30 + "分";
        }
        else if (chooseNum < 17)
        {
            earnAwardCarInfor.GetComponent<Image>().sprite = carQuanlitySprites[2];
            earnAwardCarInfor.Find("sizeSlider").GetComponent<Slider>().value = 1;
            earnAwardCarInfor.Find("speedSlider").GetComponent<Slider>().value = 1;
            earnAwardCarInfor.Find("needScore").GetComponent<Text>().text = "赢得:" + 60 + "分";
        }
        earnAwardCarInfor.Find("carImage").GetComponent<Image>().sprite = carSprites[chooseNum - 1];
        StartCoroutine(ScrollStopTest(chooseNum));
        earnAwardPanel.SetActive(true);
    }

    /// <summary>
    /// After 0.3 s, a car not yet owned is added with its tier's base score in slot 0, so the
    /// garage puts it in storage. A car already owned gains 6, 9 or 18 points instead.
    /// </summary>
    IEnumerator ScrollStopTest(int chooseNum)
    {
        yield return new WaitForSeconds(0.3f);
        int haveCarNum = -1;
        for (int i = 0; i < carInfors.carInfors.Count; i++)
        {
            if (carInfors.carInfors[i].carNum == chooseNum)
            {
                haveCarNum = i;
                break;
            }
        }
        if (haveCarNum < 0)
        {
            CarInfor carInfo = new CarInfor();
            carInfo.carNum = chooseNum;
            if (chooseNum < 9)
            {
                carInfo.nowScore = 20;
            }
            else if (chooseNum < 13)
            {
                carInfo.nowScore = 30;
            }
            else if (chooseNum < 17)
            {
                carInfo.nowScore = 60;
            }
            carInfo.carageGridNum = 0;
            carInfors.carInfors.Add(carInfo);
            string carInforsJson = JsonUtility.ToJson(carInfors);
            PlayerPrefs.SetString("haveCar", carInforsJson);
        }
        else
        {
            Text needScoretext = earnAwardCarInfor.Find("needScore").GetComponent<Text>();
            needScoretext.text = "赢得:" + carInfors.carInfors[haveCarNum].nowScore + "分";
            int addScore = 0;
            if (chooseNum < 9)
            {
                earnAddScoreText.text = "+" + 6;
                addScore = 6;
            }
            else if (chooseNum < 13)
            {
                earnAddScoreText.text = "+" + 9;
                addScore = 9;
            }
            else if (chooseNum < 17)
            {
                earnAddScoreText.text = "+" + 18;
                addScore = 18;
            }
            earnAddScoreText.gameObject.SetActive(true);
            // The bonus is counted up one point every 0.2 s, e.g. a tier-2 duplicate takes 3.6 s.
            // The list is saved only after the count ends.
            while (addScore > 0)
            {
                yield return new WaitForSeconds(0.2f);
                carInfors.carInfors[haveCarNum].nowScore++;
                needScoretext.text = "赢得:" + carInfors.carInfors[haveCarNum].nowScore + "分";
                addScore--;
            }
            string jsonStr = JsonUtility.ToJson(carInfors);
            PlayerPrefs.SetString("haveCar", jsonStr);
        }
        continueButton.SetActive(true);
    }

    /// <summary>
    /// The order matters: carControl reads insCar and insCarScore, so they must be filled first.
    /// </summary>
    void SetCar()
    {
        SetCarSon();
        carControl.GetCarInformation();     //汽车车库确定好之后，将该汽车的信息赋值给汽车操作脚本  
    }

    /// <summary>
    /// Draws ten cars at random, with repeats, from the cars in slots 1–4. It needs at least one
    /// car in those slots. insCar and insCarScore stay parallel, so index i in both describes the
    /// same car.
    /// </summary>
    void SetCarSon()
    {
        List<CarInfor> carInforList = new List<CarInfor>();
        foreach (CarInfor carInfor in carInfors.carInfors)
        {
            if (carInfor.carageGridNum < 5 && carInfor.carageGridNum > 0)
            {
                carInforList.Add(carInfor);
            }
        }
        carControl.insCar.Clear();
        carControl.insCarScore.Clear();
        for (int i = 0; i < 10; i++)
        {
            int needNum = UnityEngine.Random.Range(0, carInforList.Count);
            carControl.insCar.Add(haveCars[carInforList[needNum].carNum - 1]);
            carControl.insCarScore.Add(carInforList[needNum].nowScore);
        }
    }

    public void SetCar3()
    {
        SetCarSon();
        carControl.ChangeCar(true);     //会调用车辆控制中随机停车的事件  
    }

    /// <summary>
    /// remainCarNum is the index of the car just parked, 0–9. It picks that car's score from
    /// insCarScore, and the label shows 9 - remainCarNum cars left.
    /// </summary>
    public void GamingScoreControl(int remainCarNum,int isPerfect)    //判断现在剩余的车辆数  
    {
        remainText.text = 9 - remainCarNum + "";
        int levelNum = PlayerPrefs.GetInt("levelNum");
        int addscore = carControl.insCarScore[remainCarNum];     //停车之后的分数  
        // isPerfect 2 doubles the score. isPerfect 1 multiplies it by 1.5 and truncates, e.g. 25
        // becomes 37.
        if(isPerfect == 2)
        {
            addscore *= 2;
        }
        else if(isPerfect == 1)
        {
            addscore = (int)(addscore * 1.5f);
        }
        earnScore += addscore;
        earnScoreText.text = earnScore + "分"; 
        float sliderNum = earnScore / (levelNum * 50f);   
        sliderNum = Mathf.Clamp(sliderNum, 0, 1);
        earnScoreSlider.value = sliderNum;
        // A win needs more than the goal, e.g. 101 at level 2. Exactly 100 is not enough. The win
        // test comes first, so a winning tenth car counts as a win.
        if (earnScore > levelNum * 50)
        {
            GameOver(1);
            return;
        }
        else if (remainCarNum >= 9)
        {
            GameOver(0);
            return;
        }
    }

    /// <summary>
    /// 游戏结束  
    /// </summary>
    public void GameOver(int num)    //车辆全部停止  
    {
        // Sets gameIsOver on carControl, then runs the delayed tally.
        carControl.gameIsOver = true;
        StartCoroutine(GameOvering(num));
    }

    /// <summary>
    /// addNum is 1 for a win and 0 for a loss, and is added to the saved level. The bar counts up
    /// levelNum points per frame and stops at earnScore. gameOverButtons[1] is shown when the
    /// score meets the previous level's goal, and [0] otherwise.
    /// </summary>
    IEnumerator GameOvering(int addNum)
    {
        yield return new WaitForSeconds(1);
        float gameScore = 0;
        int levelNum = PlayerPrefs.GetInt("levelNum");
        gameOverImage.sprite = levelSprites[levelNum % 5];
        gameOveNeedScore.text = "赚取" + levelNum * 50 + "分";
        gameOverLevelText.text = "第" + levelNum + "关";
        gameOverPanel.SetActive(true);
        while (gameScore < earnScore)
        {
            // The bar rises by levelNum points per frame, e.g. at level 4 a score of 150 takes
            // about 38 frames.
            gameScore = Mathf.Min(gameScore + levelNum, earnScore);
            float sliderNum = gameScore / (levelNum * 50f);
            sliderNum = Mathf.Clamp(sliderNum, 0, 1);
            gameOverSlider.value = sliderNum;
            gameOverScoreText.text = gameScore + "/" + levelNum * 50;
            yield return null;
        }
        yield return new WaitForSeconds(0.2f);
        levelNum += addNum;
        gameOverImage.sprite = levelSprites[levelNum % 5];
        gameOveNeedScore.text = "赚取" + levelNum * 50 + "分";
        gameOverLevelText.text = "第" + levelNum + "关";
        yield return new WaitForSeconds(0.2f);
        if (earnScore >= (levelNum - 1) * 50)
        {
            gameOverButtons[1].SetActive(true);
        }
        else
        {
            gameOverButtons[0].SetActive(true);
        }
        // The new level is saved only when the tally finishes. Restarting before then keeps the
        // old level.
        PlayerPrefs.SetInt("levelNum", levelNum);
    }

    //玩家主动死亡  
    public void DeadGameOver()
    {
        // The revive panel opens with its decline button hidden for the first 2 s.
        noThanksButton.SetActive(false);
        reLifePanel.SetActive(true);
        // Started by name because StopCoroutine with a string only stops coroutines started with
        // that same string. GameRelife depends on this.
        StartCoroutine("DeadGameOverIeu");
    }
    IEnumerator DeadGameOverIeu()
    {
        // Unless GameRelife stops it, the scene restarts 8 s after the panel opens.
        yield return new WaitForSeconds(2);
        noThanksButton.SetActive(true);
        yield return new WaitForSeconds(6f);
        GameRestar();
    }
    public void GameRelife()
    {
        // Cancels the pending restart, then lets carControl put a car back into play.
        StopCoroutine("DeadGameOverIeu");
        reLifePanel.SetActive(false);
        carControl.RelifeChangeCar();
    }
}
