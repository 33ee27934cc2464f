/*
 * Offers static helpers: relayering a hierarchy, a viewport test against the main camera, a
 * quadratic Bezier point, and squared distance.
 */
using UnityEngine;


public class m_Tools
{ 
		public static void ChangeObjsLayer (Transform target, int layer)
		{
				// Includes the target itself and inactive children.
				Transform[] objs = target.GetComponentsInChildren<Transform>(true);
				
				for (int i = 0; i < objs.Length; i++) {
						objs [i].gameObject.layer = layer;
				}
		}
        public static bool IsPosInView(Vector3 position)
        {
            Vector3 viewportPosition = Camera.main.WorldToViewportPoint(position);
            // The bounds are strict, so a point exactly on an edge counts as outside. Only x and y
            // are tested, not depth.
            return (viewportPosition.x > 0 && viewportPosition.x < 1 && viewportPosition.y > 0 && viewportPosition.y < 1);
        }

		public static Vector3 BezierCurve (Vector3 start, Vector3 middle, Vector3 end,float normalization){
				// Returns 0 at start, 1 at end, and 0.5 at 0.25 start + 0.5 middle + 0.25 end.
				float inverseNormalization = 1.0f-normalization;
				return start * inverseNormalization * inverseNormalization + 
						2.0f*normalization*inverseNormalization*middle + normalization * normalization * end;
		}
		
		public static float GetDistanceSqr(Vector3 pos1,Vector3 pos2){
				Vector3 pos3 = pos1-pos2;
				// Skips the square root. Compare the result with a squared radius, for example 9
				// for a range of 3.
				return pos3.x * pos3.x + pos3.y * pos3.y + pos3.z * pos3.z;
		}
		
}
