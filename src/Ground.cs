/*
 * When a road segment is created, hides one random car on it so a lane is not crowded. The
 * segment's index, its z divided by 218, decides the side: odd indexes hide a car from leftCar and
 * even ones from rightCar. For example, z = 654 gives index 3, so a left-side car is hidden.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{

    /// <summary>
    /// 让该划分块上某一个位置的车不运动，防止赛车道上有多辆车  
    /// </summary>
    public GameObject[] leftCar;       //汽车数组  
    public GameObject[] rightCar;

    void Start()
    {
        CancelSomeCar();        
    }

    void CancelSomeCar()
    {
        float roadPos = transform.position.z;
        int roadn = (int)Mathf.Round(roadPos) / 218;
        roadn %= 2;
        if(roadn == 1)      //左右两边车辆出现情况  
        {
            int carNum = UnityEngine.Random.Range(0, leftCar.Length);
            leftCar[carNum].SetActive(false);
        }
        else if(roadn == 0)
        {
            int carNum = UnityEngine.Random.Range(0, rightCar.Length);
            rightCar[carNum].SetActive(false);
        }
    }
}
