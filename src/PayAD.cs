using UnityEngine;
using UnityEngine.SceneManagement;

public class PayAD : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The back key calls the Android activity's "buy" method with 0. This only works on an
        // Android build.
        if (Input.GetKeyDown(KeyCode.Escape))
        {      //如果按下返回键
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call<string>("buy", 0);  //第二个参数为传递给Android的值
        }
    }
}
