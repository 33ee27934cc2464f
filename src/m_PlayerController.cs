using System;
using UnityEngine;

/// <summary>
/// The player's touch steering. The drag from where the press began, as a share of
/// DRAG_RANGE of the screen height in each axis, steers the shark; on a phone the mouse is the
/// first touch.
/// </summary>
public class m_PlayerController : MonoBehaviour
{
    // Drag for full steering, as a share of the screen height
    private const float DRAG_RANGE = 0.15f;
    // Share of the range from which the drag counts as at its edge
    private const float BORDER_RATIO = 0.9f;

    /// <summary>
    /// Raised at the player's first steering move.
    /// </summary>
    public event Action MoveGuideHandler;

    private m_SharkController sharkController;
    private bool isTouching;
    private bool isMoving;
    private bool isBorder;
    private bool hasMoved;
    private Vector3 pressPosition;

    /// <summary>
    /// True while a drag steers.
    /// </summary>
    public bool IsMovingNow { get { return isMoving; } }

    /// <summary>
    /// True while the drag is at the edge of its range.
    /// </summary>
    public bool IsBorderSpeedChange { get { return isBorder; } }

    private void Awake()
    {
        sharkController = GetComponent<m_SharkController>();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isTouching = true;
            pressPosition = Input.mousePosition;
        }
        if (!isTouching)
            return;
        if (!Input.GetMouseButton(0))
        {
            Release();
            return;
        }

        Vector3 drag = (Input.mousePosition - pressPosition) / (Screen.height * DRAG_RANGE);
        Vector2 dir = new Vector2(Mathf.Clamp(drag.x, -1f, 1f), Mathf.Clamp(drag.y, -1f, 1f));
        if (!isMoving && dir == Vector2.zero)
            return;

        isBorder = Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y)) >= BORDER_RATIO;
        isMoving = true;
        if (!hasMoved)
        {
            hasMoved = true;
            if (MoveGuideHandler != null)
                MoveGuideHandler();
        }

        sharkController.SetMoveDirection(dir);
        if (m_SharkController.curState == m_SharkState.MovingIdel)
            sharkController.SetSharkMoveState(m_SharkState.MovingNormal);
    }

    private void Release()
    {
        bool wasMoving = isMoving;
        StopTouchState();
        if (!wasMoving)
            return;
        sharkController.CheckAndSetRotateAttenuationIfStopMove();
        sharkController.SetSharkMoveState(m_SharkState.MovingIdel, sharkController.moveDirFloat);
        sharkController.ClearMoveDir();
    }

    /// <summary>
    /// Ends the current drag; steering waits for a new press.
    /// </summary>
    public void StopTouchState()
    {
        isTouching = false;
        isMoving = false;
        isBorder = false;
    }
}
