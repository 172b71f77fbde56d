/*
 * Runs a braking-and-parking round. A carrier moves along +z at topSpeed each physics step, and a
 * press starts braking with a lane-dependent turn animation. The release measures the car's yaw
 * and either scores a park, plays a wobble, or rolls the car over. After a park, the ChangeCar
 * coroutine brings in the next insCar model from 50 units behind. gameIsOver blocks input during
 * swaps and failures, and noChangeCar stops swaps after a crash until RelifeChangeCar.
 * GetCarInformation must run before any press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CarControl : MonoBehaviour
{
    public Transform targetCar;                                                                 //汽车自身变换
    public Transform carControl;                                                                //汽车控制
    public Transform carchild;                                                                  //汽车模型
    private Animator carAnimator;                                                               //汽车动画控制器

    public Animation turnRight;

    public float topSpeed = 100f;                                                               //汽车速度
    /// <summary>
    /// Cruise speed. Start copies it into topSpeed, discarding the inspector default of 100, and
    /// ChangeCar and the wobble restore it.
    /// </summary>
    float speedLine = 40f;
    [Header("刹车开始")]
    bool isBrake;
    bool animIsPlay;                                                                            //刹车进行标记
    /// <summary>
    /// Indexed in step with carSon.wheels, so it needs at least as many entries as the current
    /// model has wheels.
    /// </summary>
    public Transform[] trails;                                                                  //刹车印记

    /// <summary>
    /// Both lists are read at insCarNum, from 0 to 9, so each needs ten entries for a full round.
    /// </summary>
    public List<GameObject> insCar=new List<GameObject>();                                      //汽车生成信息
    public List<int> insCarScore = new List<int>();                                             //汽车分数信息
    public GameObject carInforT;                                                                //汽车信息表格实例化预制物
    public GameObject explosion;                                                                //汽车爆炸特效实例化预制物
    public CarSon carSon;                                                                       //汽车模型参数脚本

    public AudioSource brakeMusic;                                                              //刹车音乐
    /// <summary>
    /// The next release uses isLeft to flip the angle's sign and then clears it. turnLeft stays set
    /// and picks the roll direction in FanGun.
    /// </summary>
    bool isLeft;                                                                                //汽车是否朝左
    bool turnLeft;                                                                              //改变旋转方向，以便车的旋转正确
    [Header("游戏结束")]
    public GameControl gameControl;                                                             //游戏控制
    public GameObject policeCar;                                                                //警车
    public bool gameIsOver;                                                                     //游戏是否结束

    /// <summary>
    /// Set by a crash or no-parking hit. While it is set, ChangeCar's body and PoinUp's swap branch
    /// do nothing, until RelifeChangeCar clears it.
    /// </summary>
    bool noChangeCar;                                                                           //标记不能更换汽车
    GameObject insPoliceCar;                                                                    //实例化的警车
    int isPerfect;
    [Header("摄像机跟随")]
    public CameraFollow cameraFollow;

    int insCarNum;


    // Start is called before the first frame update
    void Start()
    {
        topSpeed = speedLine;
    }

    // Update is called once per frame
    void Update()
    {
        //刹车使汽车减速
        if (isBrake)
        {
            // Speed falls each second by topSpeed clamped to 10..70: at 40 it loses 40 per second,
            // and below 10 a steady 10, so from 40 it stops in about 2.4 seconds.
            if (topSpeed > 0)
            {
                topSpeed -= Time.deltaTime * Mathf.Clamp(topSpeed, 10, 70);
                //判断动画是否进行
                if (!animIsPlay && topSpeed < 70)
                {
                    carAnimator.SetBool("isTurn", true);
                    animIsPlay = true;
                }
            }
        }

        // Checked every frame, not only on release, so a collision ends the run while driving or
        // braking.
        GameOverCollTest();
    }


    private void FixedUpdate()
    {
        //汽车恒速前移
        ApplyThrottle();
    }
    //获得汽车控制组件
    public void GetCarInformation()
    {
        // Transform.Find needs a direct child named carControl. Its Animator is cached here for
        // every press and release. The first car then arrives without a camera handoff, starting
        // at z = -50.
        carControl = targetCar.Find("carControl");

        carAnimator = carControl.GetComponent<Animator>();


        //第一次改变汽车模型
        ChangeCar(false);
    }

    //改变汽车模型
    public void ChangeCar(bool iscar)
    {
        // True detaches the current model, hides it and schedules its removal, then hands its
        // position to the swap. False starts the swap from the origin.
        if (iscar)
        {
            //到达终点，汽车模型飞走
            carchild.parent = null;
            carchild.gameObject.SetActive(false);
            Destroy(carchild.gameObject, 10);
            StartCoroutine(ChangeCar(carchild.position, iscar));
        }
        else
        {
            StartCoroutine(ChangeCar(Vector3.zero, iscar));
        }
    }
    //汽车恒速前移
    void ApplyThrottle()
    {

        // Inside FixedUpdate, Time.deltaTime gives the fixed step, and Translate moves along
        // targetCar's own forward axis.
        targetCar.Translate(Vector3.forward * topSpeed * Time.deltaTime);
    }

    //是否按下（游戏开始）
    public void PoinDown()
    {
        if (!gameIsOver)
        {
            //第幾个车道
            int num = ((int)targetCar.position.z + 109) / 218;
            num %= 2;
            if (num == 1)
            {
                //朝左转换
                carAnimator.SetFloat("Blend", 0.5f);
                isLeft = true;
                turnLeft = true;
            }
            else if (num == 0)
            {
                //朝右转换
                carAnimator.SetFloat("Blend", 1f);
                turnLeft = false;
            }

            carAnimator.SetBool("isBack", false);
            carAnimator.enabled = true;
            isBrake = true;
            //刹车印记生成
            TrailUp();
            //刹车音乐
            brakeMusic.Play();
        }
    }

    //是否按下（游戏结束）
    public void PoinUp()
    {
        // Runs first, so a no-parking or collision flag ends the car before its angle is scored.
        GameOverTest();
        //没有碰撞
        if (!gameIsOver)
        {
            isBrake = false;
            carAnimator.enabled = false;
            //测试汽车与车道的夹角
            float signedAngle = Vector3.Angle(carControl.forward, Vector3.forward);
            Vector3 cross = Vector3.Cross(carControl.forward, Vector3.forward);
            // The cross product's y equals -sin(yaw), so a car yawed left comes out positive. For
            // example, yaw -90 gives +90, and yaw +90 gives -90.
            signedAngle *= Mathf.Sign(Vector3.Dot(cross, Vector3.up));
            //朝左则角度取反，否则正确对比
            if (isLeft)
            {
                signedAngle *= -1;
                isLeft = false;
            }
            float angle = Mathf.Abs(signedAngle);
            //停车成功(数值通过面向车道时获取)
            if (angle > 135 || signedAngle > 0)
            {
                //判断游戏结束
                if (insCarNum < 10)
                {
                    //评价字符串
                    string perfect = "666";
                    //完美停泊
                    if (angle > 178 && angle < 182)
                    {
                        perfect = "完美！+" + insCarScore[insCarNum]*2;
                        isPerfect = 2;
                    }
                    //优秀停泊
                    else if ((angle > 170 && angle < 178)||(angle > 182 && angle < 190))
                    {
                        // Scores one and a half times the base, truncated; for example, base 15
                        // shows +22.
                        perfect = "优秀！+" + (int)(insCarScore[insCarNum]*1.5f);
                        isPerfect = 1;
                    }
                    //成功停泊
                    else
                    {
                        perfect = "停靠！+" + insCarScore[insCarNum];
                        isPerfect = 0;
                    }

                    //换车节点
                    if (!noChangeCar)
                    {
                        //刹车音乐
                        brakeMusic.Stop();
                        //评载汽车信息预制物实例化
                        GameObject carInforTip = Instantiate(carInforT, new Vector3(0, carchild.position.y, carchild.position.z) + Vector3.up * 18, Quaternion.identity);
                        carInforTip.transform.Find("Panel").Find("tishi1").GetComponent<Text>().text = perfect;
                        Destroy(carInforTip, 10f);

                        Debug.Log("换车");
                        carchild.parent = null;
                        //停车成功，console输出并停止行进
                        topSpeed = 0;
                        gameIsOver = true;
                        //该车飞走
                        Destroy(carchild.gameObject, 10);
                        //更新分数
                        gameControl.GamingScoreControl(insCarNum, isPerfect);
                        //汽车追暂号增加
                        insCarNum++;
                        if (insCarNum < 10)
                        {
                        StartCoroutine(ChangeCar(carchild.position, true));
                        }
                        //刹车印记清楚
                        TrailDown();
                    }

                }
                //汽车到达终点，结束游戏
                else
                {
                    gameControl.GamingScoreControl(insCarNum, isPerfect);
                }

            }
            //无校摇晃
            else if (angle < 20)
            {
                Debug.Log("摇晃");
                gameIsOver = true;
                carAnimator.SetFloat("Blend", 0f);
                carAnimator.enabled = true;
                //刹车音乐
                brakeMusic.Play();
                StartCoroutine(YaoHuangBack());
                // Cruise speed returns at once, so the car drives on during the wobble.
                // YaoHuangBack re-enables input 1.1 seconds later.
                topSpeed = speedLine;
            }
            //翻滚
            else if (angle <= 135)
            {
                Debug.Log("翻滚");
                gameIsOver = true;
                StartCoroutine(FanGun());
            }
            animIsPlay = false;
        }

    }

    //更换汽车
    IEnumerator ChangeCar(Vector3 oldPos, bool isFollow)
    {
        //noChangeCar标记
        if (!noChangeCar)
        {
            // The coroutine does nothing while noChangeCar is set. With isFollow true, the camera
            // stays on the outgoing model until the new car catches up.
            Debug.Log(insCarNum);
            if (isFollow)
            {
                //摄像机跟随转移
                cameraFollow.followTarget = carchild;
            }

            //实例化汽车模型
            var go = Instantiate(insCar[insCarNum], transform.position, insCar[insCarNum].transform.rotation);
            carchild = go.transform;

            //改变控制父类
            carControl.localPosition = Vector3.zero;
            carControl.eulerAngles = Vector3.zero;

            //新的汽车模型位置改变
            carchild.position = carControl.position;
            carchild.parent = carControl;

            //改变目标车辆的位置
            targetCar.position = new Vector3(0, oldPos.y, oldPos.z - 50f);

            //改变速度
            topSpeed = speedLine;
            // targetCar starts 50 units behind the old spot. At speed 40 it covers the 55 units to
            // oldPos.z + 5 in about 1.4 seconds.
            while (targetCar.position.z < oldPos.z+5f)
            {
                yield return null;
            }

            //摄像机跟随转移
            cameraFollow.followTarget = targetCar;
            //换车完毕
            gameIsOver = false;
            carAnimator.Play("putong");

            // carSon switches to the new model only here, so collision and parking flags are read
            // from it from then on.
            carSon = carchild.GetComponent<CarSon>();
            //停车成功，刹车印记清除
            TrailDown();
            Debug.Log("换车完毕");
        }

    }

    //摇晃后归位
    IEnumerator YaoHuangBack()
    {
        //等待一段角度
        yield return new WaitForSeconds(0.8f);
        // Waits 0.8 seconds into the wobble, then switches the animator to its return state. Input
        // is allowed again 0.3 seconds later.
        carAnimator.SetBool("isTurn", false);
        carAnimator.SetBool("isBack", true);
        yield return new WaitForSeconds(0.3f);

        //刹车音乐
        brakeMusic.Stop();
        //刹车印记清楚
        TrailDown();
        //动画取消，游戏结束取消
        gameIsOver = false;
        carAnimator.enabled = false;
    }

    //翻滚
    IEnumerator FanGun()
    {
        //刹车印记清楚
        TrailDown();
        //刹车减速，模型滚翻
        while (topSpeed > 0f)
        {
            // Each frame the model spins about its z axis by 0.3 degrees per unit of speed, or 12
            // degrees at speed 40. Speed decays as in braking, and the police come once it reaches
            // zero.
            yield return null;
            //速度逐渐减低
            topSpeed -= Time.deltaTime*Mathf.Clamp(topSpeed, 10, 70);
            if (turnLeft)
            {
                carchild.Rotate(new Vector3(0, 0, topSpeed * -0.3f));
            }
            else
            {
                carchild.Rotate(new Vector3(0, 0, topSpeed * 0.3f));
            }
        }
        //警车过来
        PoliceCarCome();
    }

    //警车过来
    void PoliceCarCome()
    {
        brakeMusic.Stop();
        Debug.Log("警车来了");
        // The police car spawns 200 units ahead and stops 6 ahead, about 2.4 seconds at 80 units
        // per second, then waits two seconds. The instance is kept so RelifeChangeCar can remove
        // it.
        Vector3 policeCarInsPos = new Vector3(targetCar.position.x, targetCar.position.y, targetCar.position.z + 200);
        Vector3 endPosition = new Vector3(targetCar.position.x, targetCar.position.y, targetCar.position.z + 6);
        insPoliceCar = Instantiate(policeCar, policeCarInsPos, policeCar.transform.rotation);
        StartCoroutine(PoliceCarCome(insPoliceCar, endPosition));
    }

    //警车过来的协程
    IEnumerator PoliceCarCome(GameObject policeCar, Vector3 endPos)
    {
        float distance = Vector3.Distance(policeCar.transform.position, endPos);
        while (distance > 2)
        {
            yield return null;
            policeCar.transform.position = Vector3.MoveTowards(policeCar.transform.position, endPos, 80 * Time.deltaTime);
            distance = Vector3.Distance(policeCar.transform.position, endPos);
        }
        yield return new WaitForSeconds(2f);

        //游戏结束
        gameControl.DeadGameOver();
    }

    void GameOver()
    {
        //返回主界面
        SceneManager.LoadScene("main");
    }

    //开启刹车印记
    void TrailUp()
    {
        // Each trail is parented to the wheel of the same index and centred on it, so it follows
        // that wheel while braking. TrailDown detaches the trails and drops them 3 units.
        int arrayNum = carSon.wheels.Length;
        for (int i = 0; i < arrayNum; i++)
        {
            trails[i].parent = carSon.wheels[i];
            trails[i].localPosition = Vector3.zero;
        }
    }
    //关闭刹车印记
    void TrailDown()
    {

        foreach (var item in trails)
        {
            item.parent = null;
            item.position += new Vector3(0, -3, 0);
        }
    }
    //游戏结束特殊情况测试
    void GameOverTest()
    {
        // The no-parking flag wins over the collision flag. Either one stops the car, shows a tip,
        // calls the police and blocks swaps, but only a collision spawns an explosion.
        if (!gameIsOver && carSon!=null)
        {
            //过车位
            if (carSon.isPark)
            {
                Debug.Log("禁止停车！");
                carAnimator.enabled = false;
                topSpeed = 0;
                //评载汽车信息预制物实例化
                GameObject carInforTip = Instantiate(carInforT, new Vector3(0, carchild.position.y, carchild.position.z) + Vector3.up * 18, Quaternion.identity);
                carInforTip.transform.Find("Panel").Find("tishi1").GetComponent<Text>().text = "禁止停车！";
                PoliceCarCome();
                noChangeCar = true;
                gameIsOver = true;
                //刹车音乐
                brakeMusic.Stop();
                TrailDown();
            }
            //碰撞
            else if (carSon.isColl)
            {
                Debug.Log("碰撞结束！");
                topSpeed = 0;
                //评载汽车信息预制物实例化
                GameObject carInforTip = Instantiate(carInforT, new Vector3(0, carchild.position.y, carchild.position.z) + Vector3.up * 18, Quaternion.identity);
                carInforTip.transform.Find("Panel").Find("tishi1").GetComponent<Text>().text = "哗啦啦！";
                GameObject explosionEffect = Instantiate(explosion, carchild.position, Quaternion.identity);
                Destroy(explosionEffect, 10);
                carAnimator.enabled = false;
                PoliceCarCome();
                noChangeCar = true;
                gameIsOver = true;
                //刹车音乐
                brakeMusic.Stop();
                TrailDown();
            }
        }
    }

    void GameOverCollTest()
    {
        if (!gameIsOver && carSon != null && carSon.isColl)
        {
            Debug.Log("碰撞结束！");
            topSpeed = 0;
            //评载汽车信息预制物实例化
            GameObject carInforTip = Instantiate(carInforT, new Vector3(0, carchild.position.y, carchild.position.z) + Vector3.up * 18, Quaternion.identity);
            carInforTip.transform.Find("Panel").Find("tishi1").GetComponent<Text>().text = "哗啦啦！";
            GameObject explosionEffect = Instantiate(explosion, carchild.position, Quaternion.identity);
            Destroy(explosionEffect, 10);
            carAnimator.enabled = false;
            PoliceCarCome();
            noChangeCar = true;
            gameIsOver = true;
            //刹车音乐
            brakeMusic.Stop();
            TrailDown();
        }
    }
    //广告求生后的效果处理
    public void RelifeChangeCar()
    {
        // Clears the flags and removes the police car and the current model, then brings the same
        // car index in 50 units behind the failure spot. The position is still readable because
        // Unity defers Destroy to the end of the frame.
        carSon.isColl = false;
        noChangeCar = false;
        isBrake = false;
        Destroy(insPoliceCar);
        brakeMusic.Stop();

        Debug.Log("复活");
        carchild.parent = null;
        topSpeed = 0;
        carchild.gameObject.SetActive(false);
        Destroy(carchild.gameObject);
        StartCoroutine(ChangeCar(carchild.position, true));
    }
}
