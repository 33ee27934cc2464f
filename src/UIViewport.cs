using UnityEngine;

// Attaching this script to a camera will make it always match the specified viewport rectangle.
// There are two common uses for it:
// - Have an NGUI interface on-screen at all times, no matter the resolution. Attach it to a sibling camera.
// - Add more cameras to your interface by creating them as children of the root. Attach this script to them
//   and assign the proper top-left and bottom-right anchors.
// - Scale a camera by using its full size % property

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;
	
	void Start ()
	{
		mCam = camera;
		
		if (sourceCamera == null)
		{
			// Falls back to Camera.main when no source camera is set.
			sourceCamera = Camera.main;
		}
	}
	
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 topLeftScreen = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 BottomRIghtScreen = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
			// Viewport rects start at the bottom-left, so y comes from bottomRight. Example: a
			// 1000x1000 screen with points (100,700) and (500,300) gives (0.1, 0.3, 0.4, 0.4).
			Rect newRect = new Rect(topLeftScreen.x / Screen.width, BottomRIghtScreen.y / Screen.height,
			                        (BottomRIghtScreen .x - topLeftScreen.x) / Screen.width,
			                        (topLeftScreen.y - BottomRIghtScreen.y) / Screen.height);
			// Scales with the height fraction. Example: fullSize 1 and height 0.4 give 0.4.
			float newOrthographicSize = fullSize * newRect.height;
			
			// Assigns only on change, since this runs every frame.
			if (newRect != mCam.rect) mCam.rect = newRect;
			if (mCam.orthographicSize != newOrthographicSize) mCam.orthographicSize = newOrthographicSize;
		}
	}
}
