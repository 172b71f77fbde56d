/*
 * When a collider tagged "car" enters this trigger, it asks GameControl to retire myobj and build
 * the next road segment.
 */
using UnityEngine;

public class road : MonoBehaviour
{
    public GameControl gameControl;
    public GameObject myobj;
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "car")
        {
            gameControl.RoadReflash(myobj);

        }

    }
}
