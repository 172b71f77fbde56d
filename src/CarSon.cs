/*
 * Holds a car model's wheels and records, from trigger contacts, whether it hit an obstacle car or
 * a no-parking zone. Once raised, these flags stay set here.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSon : MonoBehaviour
{
    public Transform[] wheels;
    public Text carInfor;
    //物体碰撞信息
    public bool isPark;
    public bool isColl;

    private void OnTriggerEnter(Collider other)
    {
        //碰撞物体与悬空物体碰撞
        if (other.tag == "obstacle_car")
        {
            //碰撞标记
            isColl = true;
        }
        //碰到禁止停车物体
        else if (other.tag == "no_park")
        {
            //碰到停车标记
            isPark = true;
        }
       
       

    }

}
