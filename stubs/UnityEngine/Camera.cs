// Stand-in for Unity's UnityEngine.Camera: renders nothing; keeps its settings and projects points as a perspective camera would.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject gameObject in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera camera = gameObject.GetComponent<Camera>();
					if (camera != null && camera.enabled)
					{
						return camera;
					}
				}
				return null;
			}
		}

		// x and y from 0 to 1 across the view, z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float aspect = Screen.width * rect.width / (Screen.height * rect.height);
			float halfHeight = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * local.z;
			if (halfHeight == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
		}
	}
}
