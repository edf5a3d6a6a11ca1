/*
 * Eases the camera toward a destination every frame; callers switch that destination between the
 * start position and the Player-tagged object's position plus the offset measured in Awake.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    private Vector3 destination;
    private Vector3 originalPos;
    private Vector3 offset;
    private Transform target;
    private float smoothness = 15;

    private void Awake()
    {
        originalPos = destination =  transform.position;//保存原位置
        target = GameObject.FindGameObjectWithTag("Player").transform;
        offset = transform.position - target.position;//增加额外的偏移量
    }

    private void LateUpdate()
    {
        // At 60 fps the factor is 1/60 × 15 = 0.25, so each frame closes a quarter of the
        // remaining gap.
        transform.position = Vector3.Lerp(transform.position, destination, Time.deltaTime * smoothness);
    }

    public void SetDestination()
    {
        destination = offset + target.position;
    }

    public void MoveToOriginal()
    {
        destination = originalPos;
    }

}
