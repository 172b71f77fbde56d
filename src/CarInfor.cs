using System.Collections.Generic;
using UnityEngine;

//汽车信息存储
[System.Serializable]
public class CarInfor
{
    public int carNum;             //汽车分段数
    public int nowScore;        //当前累计得分
    /// <summary>
    /// 0 means stored; 1-4 are the active garage slots.
    /// </summary>
    public int carageGridNum;   //玩家经过格子数量
}
/// <summary>
/// This wrapper exists because JsonUtility cannot serialise a bare list at the top level.
/// Serialized through JsonUtility into the "haveCar" PlayerPrefs key.
/// </summary>
[System.Serializable]
public class CarInfors
{
     public List<CarInfor> carInfors=new List<CarInfor>();
}
