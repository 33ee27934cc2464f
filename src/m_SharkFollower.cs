/*
 * In LateUpdate, after Update has moved other objects, snaps this object to a follow target's
 * position and turns it toward a look-at target. Both targets come from SetFollowTarget, and
 * nothing moves until both are set.
 */
using UnityEngine;

public class m_SharkFollower : MonoBehaviour
{
    const float MIN_MOVE_DISTANCE = 0.5f;

    const float deltaAngle_X = 0.43633232f;
    const float deltaAngle_Y = 0.34906584f;

    const float maxAngle_X = 0.2617994f;
    const float maxAngle_Y = 0.17453292f;

    private Transform m_Trans;
    private Transform followTarget;
    private Transform lookAtTarget;
    private float followDis;

    void Awake()
    {
        m_Trans = transform;
    }

    void LateUpdate()
    {
        FollowLerp();
    }

    private void FollowLerp()
    {
        if (followTarget == null || lookAtTarget == null)
        {
            return;
        }

        // The position is copied outright, with no smoothing or distance check.
        m_Trans.position = followTarget.position;
        m_Trans.LookAt(lookAtTarget.position);
    }

    public void SetFollowTarget(Transform followTarget, Transform lookAtTarget)
    {
        this.followTarget = followTarget;
        this.lookAtTarget = lookAtTarget;
    }
}
