/*
 * Eases a camera toward a fixed offset above and behind a followed transform each frame, always
 * keeping the camera at x = 0 whatever the target's x.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [Header("汽车跟随")]
    public Transform camera_this;
    public Transform followTarget;
    private Vector3 followPos;
    private Vector3 offset;
    public float camDistance;

    // Start is called before the first frame update
    void Start()
    {
        offset = new Vector3(0, 40, -15);
        camDistance = 40;
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void FixedUpdate()
    {
    }

    private void LateUpdate()
    {
        if (followTarget != null)
        {
            followPos = new Vector3(0, followTarget.position.y, followTarget.position.z);
            // The offset normalizes to about (0, 0.936, -0.351), so with camDistance 40 the goal
            // sits about 37.4 above and 14.0 behind the target. The camera approaches it at up to
            // 180 units per second.
            camera_this.position = Vector3.MoveTowards(camera_this.position, (offset.normalized * camDistance) + followPos, 180 * Time.deltaTime);
        }
        
    }

}
