/*
 * Moves the camera smoothly towards a target plus an offset, only on the axes chosen by the follow
 * flags, after the target has moved each frame.
 */
using UnityEngine;

public class FollowingCamera : MonoBehaviour
{
    public Transform target;

    public Vector3 offset;

    public bool follow_x, follow_y, follow_z;
    private bool gameOver;

    private void Start()
    {
        // Sets z to -1.7 once, and z changes later only when follow_z is on.
        transform.position = new Vector3(transform.position.x, transform.position.y, -1.7f);
    }

    private void LateUpdate()
    {
        Vector3 v = transform.position;

        if (follow_x)
            v.x = target.position.x + offset.x;

        if (follow_y)
            v.y = target.position.y + offset.y;

        if (follow_z)
            v.z = target.position.z + offset.z;

        // Closes the fraction deltaTime*2.5 of the gap per frame, about 4% at 60 fps, so the
        // camera lags behind fast moves.
        transform.position = Vector3.Lerp(transform.position, v, Time.deltaTime * 2.5f);
    }

    private void OnEnable()
    {
        gameOver = false;
    }

    private void OnDisable()
    {
        gameOver = true;
    }
    private void OnDestroy()
    {
        StopAllCoroutines();
        gameOver = true;
    }
}
