/*
 * Applies one colour to every segment image of a radial bar at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	public class RadialHealthBarWidget : MonoBehaviour
	{
		[SerializeField]
		private Image[] _segments;

		public void SetColor(Color color)
		{
			foreach (var image in _segments)
			{
				image.color = color;
			}
		}
	}
}
