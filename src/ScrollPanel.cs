/*
 * Moves a strip of car images left across the screen for the prize draw and wraps it back to the
 * right once it passes the left edge. Strips 1 and 2 start further right, at 2000 and 6000 layout
 * units scaled by screen width, so the strips follow one another.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScrollPanel : MonoBehaviour
{

    public int scrollNum;
    /// <summary>
    /// Static and shared by every strip. GameControl sets it to 2000 to start and 0 to stop.
    /// </summary>
    public static float scrollSpeed = 2000;
    public Image[] scrollImages;
    public Sprite[] carImages;
    private int scrollLineNum;
    private float scaleNum;

    void Start()
    {
        scaleNum = Screen.width / 720f;
        if (scrollNum == 1)
        {
            transform.position = new Vector3(2000 * scaleNum + Screen.width, Screen.height / 2, 0);
        }
        else if (scrollNum == 2)
        {
            transform.position = new Vector3(6000 * scaleNum + Screen.width, Screen.height / 2, 0);
        }
        // A strip wraps after moving 2000 scaled units past the left edge, e.g. x < -3000 on a
        // 1080-wide screen.
        scrollLineNum = (int)(-2000 * scaleNum);
        ImageIns();
        Debug.Log(scrollNum);
    }

    void Update()
    {
        transform.Translate(Vector3.left * scrollSpeed * Time.deltaTime);
        if (transform.position.x < scrollLineNum)
        {
            // Wraps to 6000 scaled units, so the strips keep following one another in a loop.
            transform.position = new Vector3(6000 * scaleNum, Screen.height / 2, 0);
        }
    }

    void ImageIns()
    {
        // Random.Range with ints excludes the upper bound. The first six images draw from
        // carImages 0–7, the next three from 8–11, and the rest from 12–15, matching the three car
        // tiers.
        for (int i = 0; i < scrollImages.Length; i++)
        {
            if (i < 6)      //开始是random
            {
                int dianshu = UnityEngine.Random.Range(0, 8);
                scrollImages[i].sprite = carImages[dianshu];
            }
            else if (i < 9)
            {
                int dianshu = UnityEngine.Random.Range(8, 12);
                scrollImages[i].sprite = carImages[dianshu];
            }
            else
            {
                int dianshu = UnityEngine.Random.Range(12, 16);
                scrollImages[i].sprite = carImages[dianshu];
            }

        }
    }



}
