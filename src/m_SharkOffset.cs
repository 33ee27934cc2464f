/*
 * Turns and shifts this object in local space from a 2D input. It yaws toward dir.x and pitches
 * toward -dir.y at up to 70 degrees per second, and shifts sideways in proportion to the yaw.
 * Awake zeroes the local pose, and MoveOffset is then called per frame or per fixed step, with
 * isFixedTime choosing the delta time.
 */
using UnityEngine;

public class m_SharkOffset : MonoBehaviour
{
    const float DIS_OFFSET_X = 0.2f;
    const float DELTA_DIS_X = 0.01f;

    const float deltaAngle_X = 70f;
    const float maxAngle_X = 40f;

    const float deltaDis_X = 0.05f;
    const float maxDis_X = 1f;

    const float deltaAngle_Y = 70f;
    const float maxAngle_Y_UP = 10f;
    const float maxAngle_Y_DOWN = 30f;

    const float deltaDis_Y = 0.05f;
    const float maxDis_Y = 1f;

    private Transform m_Trans;
	// Use this for initialization
	void Awake () 
    {
        Initiate();
	}

    private void Initiate()
    {
        m_Trans = transform;
        m_Trans.localPosition = Vector3.zero;
        m_Trans.localEulerAngles = Vector3.zero;
    }

    public void MoveOffset(Vector2 dir, bool isFixedTime)
    {
        float deltaTime = isFixedTime ? Time.fixedDeltaTime : Time.deltaTime;

        float targetX = dir.x;
        float curX = m_Trans.localEulerAngles.y;

        // Unity reports Euler angles in 0 to 360, so this maps 350 to -10, letting the sign show
        // the turn direction.
        if (curX > 180)
        {
            curX -= 360;
        }

        // Current yaw as a fraction of 40 degrees, on the same scale as dir.x.
        float ratio = curX / maxAngle_X;

        #region X angle Change

        float angle_X = targetX * maxAngle_X;

        float deltaDis = targetX * DIS_OFFSET_X;


        if (ratio > targetX)
        {
            // The largest of the three values stops the step at the target angle or at -40,
            // whichever comes first.
            angle_X = Mathf.Max(curX - deltaAngle_X * deltaTime, 
                                           -maxAngle_X, 
                                           targetX * maxAngle_X);
        }
        else if (ratio < targetX)
        {
            // Example: curX 0, dir.x 0.5 at 60 fps gives min(1.17, 40, 20), so the yaw rises by
            // 1.17 degrees this call.
            angle_X = Mathf.Min(curX + deltaAngle_X * deltaTime, 
                                           maxAngle_X, 
                                           targetX * maxAngle_X);
        }

        // The shift follows the yaw actually reached, not the input: a full 40 degrees gives 0.2
        // units.
        deltaDis = angle_X/maxAngle_X * DIS_OFFSET_X;

        #endregion

        #region Y angle change

        float targetY = -dir.y;
        float curY = m_Trans.localEulerAngles.x;

        if (curY > 180)
        {
            curY -= 360;
        }

        float ratio_Y;

        // Negative pitch is scaled by the 10-degree up limit and positive pitch by the 30-degree
        // down limit, so the input tilts further down than up.
        if (curY < 0)
        {
            ratio_Y = curY / maxAngle_Y_UP;
        }
        else if (curY == 0)
        {
            ratio_Y = 0;
        }
        else
        {
            ratio_Y = curY / maxAngle_Y_DOWN;
        }

        float angle_Y;

        if (targetY > 0)
        {
            angle_Y = targetY * maxAngle_Y_DOWN;
        }
        else
        {
            angle_Y = targetY * maxAngle_Y_UP;
        }

        if (ratio_Y > targetY)
        {
            // Same capped stepping as for yaw, with -10 and 30 degrees as the limits.
            angle_Y = Mathf.Max(curY - deltaAngle_Y * deltaTime, 
                                           -maxAngle_Y_UP,
                                           angle_Y);
        }
        else if (ratio_Y < targetY)
        {
            angle_Y = Mathf.Min(curY + deltaAngle_Y * deltaTime, 
                                           maxAngle_Y_DOWN,
                                           angle_Y);
        }

        #endregion

        // Pitch goes on X and yaw on Y, and roll is reset to 0 on every call.
        m_Trans.localEulerAngles = new Vector3(angle_Y, angle_X, 0);
        // Only X is offset, so any Y or Z offset returns to 0 on each call.
        m_Trans.localPosition = new Vector3(deltaDis, 0, 0);
    }
}
