// Stand-in for Edy's Vehicle Physics' EVP.SmoothFollowSettings: the settings of the camera's follow mode, with the project's second target the camera keeps in view.
using System;
using UnityEngine;

namespace EVP
{
	[Serializable]
	public class SmoothFollowSettings
	{
		public Transform secondaryTarget;
	}
}
