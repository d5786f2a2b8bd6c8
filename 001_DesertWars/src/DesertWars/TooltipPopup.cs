/*
 * Positions a tooltip text popup next to a target RectTransform and points its arrow at it;
 * Tooltip fills the text with SetText and then calls DoShow. The arrow offsets and rotations are
 * lists indexed by the integer value of Tooltip.Side, built once in Awake from the popup's size at
 * that moment. The popup closes through Gui when its close button is clicked or on any left mouse
 * press.
 */
using DraviBex.Localization;
using DraviBex.UI;
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	public class TooltipPopup : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _popup;

		[SerializeField]
		private RectTransform _arrow;

		[SerializeField]
		private TextMeshProUGUI _text;

		[SerializeField]
		private Button _close;

		[Dependency]
		private Gui _gui;

		[Dependency]
		private DefinitionsContainer _definitions;

		[Dependency]
		private LocalizationData _localizationData;

		[Dependency]
		private global::Rarity _rarity;

		private List<Quaternion> _angles;

		private List<Vector3> _positions;

		private int _side;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			_close.onClick.AddListener(Close);
			// The order matches Tooltip.Side: Up, Down, Left, Right. For example, Left (2) rotates
			// the arrow 90 degrees and places it half the popup width plus 10 to the right of
			// centre.
			_angles = new List<Quaternion>
			{
				Quaternion.Euler(0f, 0f, 0f),
				Quaternion.Euler(0f, 0f, 180f),
				Quaternion.Euler(0f, 0f, 90f),
				Quaternion.Euler(0f, 0f, -90f)
			};
			_positions = new List<Vector3>
			{
				new Vector3(0f, 0f - (_popup.rect.height / 2f + 10f), 0f),
				new Vector3(0f - (_popup.rect.height / 2f + 10f), 0f, 0f),
				new Vector3(_popup.rect.width / 2f + 10f, 0f, 0f),
				new Vector3(0f - (_popup.rect.width / 2f + 10f), 0f, 0f)
			};
		}

		private void OnDestroy()
		{
			_close.onClick.RemoveAllListeners();
		}

		public void DoShow(global::Tooltip.Side side, RectTransform parentRectTransform, Vector3 offset)
		{
			_side = (int)side;
			// Converts the target's world position into the root transform's local space, which is
			// the frame the popup's localPosition is then set from.
			Vector3 targetPosition = parentRectTransform.root.InverseTransformPoint(parentRectTransform.position);
			switch (side)
			{
			case global::Tooltip.Side.Down:
				throw new NotImplementedException($"side {side} is not implemented");
			case global::Tooltip.Side.Left:
				_popup.localPosition = new Vector3(targetPosition.x - parentRectTransform.rect.width / 2f - _popup.rect.width / 2f - 50f, targetPosition.y, targetPosition.z);
				_arrow.anchoredPosition = _positions[_side];
				break;
			case global::Tooltip.Side.Right:
				throw new NotImplementedException($"side {side} is not implemented");
			case global::Tooltip.Side.Up:
				// Centres the popup above the target with a 50-unit gap and shifts it by offset;
				// the arrow is shifted back by the same offset so it stays over the target.
				_popup.localPosition = new Vector3(targetPosition.x, targetPosition.y + parentRectTransform.rect.height / 2f + _popup.rect.height / 2f + 50f, targetPosition.z) + offset;
				_arrow.anchoredPosition = _positions[_side] - offset;
				break;
			default:
				throw new ArgumentOutOfRangeException("side", side, null);
			}
			_arrow.localRotation = _angles[_side];
		}

		public void SetText(StringBuilder stringBuilder)
		{
			_text.SetText(stringBuilder);
		}

		public void Close()
		{
			_gui.Close(base.gameObject);
		}

		private void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				Close();
			}
		}
	}
}
