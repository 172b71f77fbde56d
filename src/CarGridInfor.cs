using UnityEngine;

public class CarGridInfor : MonoBehaviour
{
    /// <summary>
    /// These fields mirror CarInfor, the serialisable record type.
    /// </summary>
    public int carNum;          //汽车分段数
    public int nowScore;        //当前累计得分
    public int carageGridNum;   //玩家经过格子数量

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
