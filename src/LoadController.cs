using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadController : MonoBehaviour
{

    private float _time;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        _time += Time.deltaTime;
        // Waits just over one second before loading build scene index 1.
        if (_time > 1)
        {
            SceneManager.LoadScene(1); //跳转到游戏场景
        }
    }
}
