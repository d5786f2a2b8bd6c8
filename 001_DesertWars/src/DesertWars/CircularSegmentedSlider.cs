/*
 * Lays out a ring of segment images as a progress indicator. CreateSlider clears the container,
 * clones the template once per segment around a circle, and lights the first segments that the
 * progress value covers. The template is active only while it is being cloned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class CircularSegmentedSlider : MonoBehaviour
    {
        [SerializeField]
        private Image _segmentImage;

        [SerializeField]
        private int _totalSegments;

        [SerializeField]
        private Transform _segmentsContainer;

        private Image[] _segments;

        public void CreateSlider(float progress)
        {
            // Walks backwards so that removing a child does not shift the indices still to be
            // visited.
            for (var i = _segmentsContainer.childCount - 1; i >= 0; i--)
            {
                if(_segmentsContainer.GetChild(i) != null)
                    DestroyImmediate(_segmentsContainer.GetChild(i).gameObject);
            }

            _segments = new Image[_totalSegments];
            // Integer division, so 360 must split evenly into segments for the ring to close. For
            // example, 12 segments give 30 degrees each.
            int angle = 360 / _totalSegments;
            int segmentsAngle = 0;

            // Counts the segments covered by progress, rounded up. With 12 segments and progress
            // 0.25: 90 / 30 = 3.
            int redSegments = Mathf.CeilToInt(360 * progress / (360 / _totalSegments));
            
            _segmentImage.gameObject.SetActive(true);
            for (int i = 0; i < _segments.Length; i++)
            {
                _segments[i] = Instantiate(_segmentImage, _segmentsContainer, false);
                _segments[i].name = "segment " + i;
                // A pivot outside the image's left edge makes each rotated copy orbit a centre
                // instead of spinning in place.
                _segments[i].rectTransform.pivot = new Vector2(-0.5f, 0.5f);
                _segments[i].rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, segmentsAngle));
                _segments[i].color = Color.gray;
                segmentsAngle += angle;
            }
            
            // Every segment is made gray first, and then the covered ones are made white.
            for (int i = 0; i < _segments.Length & i < redSegments; i++)
            {
                _segments[i].color = Color.white;
            }
            _segmentImage.gameObject.SetActive(false);
        }
    }
}
