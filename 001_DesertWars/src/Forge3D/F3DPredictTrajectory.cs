/*
 * Predicts where to aim a projectile of speed pSpeed so it meets a target moving at its last-frame
 * velocity.
 */
using UnityEngine;

namespace Forge3D
{
	public class F3DPredictTrajectory : MonoBehaviour
	{
		public static Vector3 Predict	(Vector3 sPos, Vector3 tPos, Vector3 tLastPos, float pSpeed)
		{
			Vector3 tVel = (tPos - tLastPos) / Time.deltaTime;

			float time = GetProjFlightTime(tPos - sPos, tVel, pSpeed);

			if(time > 0) {
				return tPos + time * tVel;
			}
			else {
				return tPos;
			}
		}

		private static float GetProjFlightTime(Vector3 dist, Vector3 tVel, float pSpeed)
		{
			// Quadratic in flight time t from |dist + tVel·t| = pSpeed·t.
			float a = Vector3.Dot(tVel, tVel) - pSpeed * pSpeed;
			float b = 2 * Vector3.Dot(tVel, dist);
			float c = Vector3.Dot(dist, dist);

			float d = b * b - 4 * a * c;

			if(d > 0) {
				// Root written as 2c/(√d − b).
				return 2 * c / (Mathf.Sqrt(d) - b);
			}
			else {
				return -1;
			}
		}
	}
}
