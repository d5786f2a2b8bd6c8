/*
 * Drives a main-menu camera that slides along its z axis between a row of car slots. It keeps the
 * index of the current slot in a static field that other code can read. Each frame, Update turns
 * single-touch horizontal drags into a velocity. After release it either lets the camera coast
 * with deceleration or picks a target slot and eases toward it. Finally, it scales each car slot's
 * light intensity by how close the camera is to that slot.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Serializable pairing of a car type with a float amount, editable in the Unity inspector.
/// </summary>
[Serializable]
public class SlotSizePreset
{
	public CarType type;

	public float amount;
}

public class MainMenuCameraController : MonoBehaviour
{
	public static MainMenuCameraController instance;

	public static int slotId;

	public Transform[] slots;

	public SlotSizePreset[] positionPresets;

	public SlotSizePreset[] intensityPresets;

	public float slotsSpacing = 5.25f;

	private float _sensivityX = 0.006f;

	private float _sensivityY = 0.1f;

	private float _minDeltaAngleY = -15f;

	private float _maxDeltaAngleY = 25f;

	private float _freeDecceleration = 90f;

	private float _holdDecceleration = 500f;

	private float _decelerationSpeedMultipler = 0.08f;

	private float _maxAcceleration = 100f;

	private float _maxSpeed = 100f;

	public float baseOffset = 0.9f;

	private float _speedX;

	private float _accelerateX;

	private Vector2 lastPosition = default(Vector2);

	private float deceleration;

	private bool dragging;

	private bool snapping;

	private int initialSlot;

	private float angle;

	private float offset;

	private void Awake()
	{
		// Converts the camera's yaw from degrees to radians and measures it from π. For example, a
		// yaw of 135° gives angle = π − 3π/4 = π/4.
		angle = (float)Math.PI - base.transform.rotation.eulerAngles.y * ((float)Math.PI / 180f);
		float slotOffsetX = slots[0].position.x - base.transform.position.x;
		// The z offset between a slot and the camera that frames it. It comes from the x distance
		// over tan(angle), plus 2. With angle π/4 (tan = 1) and an x distance of 3, offset = 5.
		// Every slot-to-camera comparison below adds this offset to the slot's z.
		offset = slotOffsetX / Mathf.Tan(angle) + 2f;
		instance = this;
	}

	/// <summary>
	/// Sets the static slotId to the slot whose framing position is nearest the camera's z. On a
	/// tie, the lower index wins because the comparison is strict.
	/// </summary>
	private void SetSlotIdToClosest()
	{
		float closestDistance = float.MaxValue;
		for (int i = 0; i < slots.Length; i++)
		{
			Transform slot = slots[i];
			float distance = Mathf.Abs(slot.position.z - base.transform.position.z + offset);
			if (distance < closestDistance)
			{
				closestDistance = distance;
				slotId = i;
			}
		}
	}

	private void Update()
	{
		if (Input.GetMouseButtonUp(0))
		{
			deceleration = _freeDecceleration;
			dragging = false;
			float releaseSpeed = Mathf.Abs(_speedX);
			if (releaseSpeed > 0.5f)
			{
				snapping = true;
				// The base step is one slot in the direction of the fling, minus any slots already
				// passed during the drag. For example, with a speed of 20, initialSlot 3 and
				// current slotId 2, the result is 1 − 1 = 0. Because 20 > 12.5, round((20 − 10) /
				// 5) = 2 is added, so slotsToMove = 2 and slotId becomes clamp(2 − 2) = 0.
				int slotsToMove = (int)Mathf.Sign(_speedX) - (initialSlot - slotId);
				if (releaseSpeed > 12.5f)
				{
					slotsToMove += Mathf.RoundToInt(Mathf.Sign(_speedX) * (releaseSpeed - 10f) / 5f);
				}
				slotId = Mathf.Clamp(slotId - slotsToMove, 0, slots.Length - 1);
			}
		}
		// Input is read only for exactly one touch that is not over a UI element, while the press
		// and drag themselves come from the mouse-button and mouse-position APIs.
		if (Input.touchCount == 1 && EventSystem.current != null && !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
		{
			if (Input.GetMouseButtonDown(0))
			{
				lastPosition = Input.mousePosition;
				deceleration = _holdDecceleration;
				dragging = true;
				snapping = false;
				_speedX = 0f;
				initialSlot = slotId;
			}
			if (dragging && Input.GetMouseButton(0))
			{
				Vector2 mousePosition = Input.mousePosition;
				Vector2 delta = lastPosition - mousePosition;
				if (Mathf.Abs(delta.x) > 0f)
				{
					float dragFactor = 1f;
					// When dragging past the first or last slot, the drag is damped by distance
					// beyond that slot. With slotsSpacing 5.25, the factor is 0.5 at the slot
					// itself, 0 at 2.625 away, and negative further out, so the drag then pushes
					// back.
					if ((slotId == 0 && delta.x < 0f) || (slotId == slots.Length - 1 && delta.x > 0f))
					{
						Transform endSlot = slots[slotId];
						float pastEndDistance = Mathf.Abs(endSlot.position.z + offset - base.transform.position.z);
						dragFactor = (slotsSpacing / 2f - pastEndDistance) / slotsSpacing;
					}
					// Screen delta is turned into a z speed per second by dividing by the unscaled
					// frame time, so the speed does not depend on frame rate or time scale.
					_speedX = -delta.x * _sensivityX / Time.unscaledDeltaTime * dragFactor;
				}
				lastPosition = mousePosition;
			}
		}
		if ((!snapping && Mathf.Abs(_speedX) > 2f) || dragging)
		{
			base.transform.position = base.transform.position + new Vector3(0f, 0f, _speedX) * Time.unscaledDeltaTime;
			SetSlotIdToClosest();
			Transform currentSlot = slots[slotId];
			float slotDistance = Mathf.Abs(currentSlot.position.z + offset - base.transform.position.z);
			float slotOffsetZ = currentSlot.position.z + offset - base.transform.position.z;
			// The brake is weaker near the closest slot and stronger approaching the midpoint
			// between slots. At distance 0 the factor is 2.625 / 5.25 / 2 = 0.25. Past either end,
			// the factor is replaced with 8 to pull the camera back hard.
			float brakingFactor = (slotsSpacing / 2f - slotDistance) / slotsSpacing / 2f;
			if ((slotId == 0 && slotOffsetZ < 0f) || (slotId == slots.Length - 1 && slotOffsetZ > 0f))
			{
				brakingFactor = 8f;
			}
			// The acceleration always opposes the current speed. Its size is the base deceleration
			// plus (|speed| × 0.08)², capped at _maxAcceleration, then scaled by the brake factor.
			_accelerateX = (0f - Mathf.Sign(_speedX)) * Mathf.Min(deceleration + Mathf.Pow(Mathf.Abs(_speedX) * _decelerationSpeedMultipler, 2f), _maxAcceleration) * brakingFactor;
			_speedX += _accelerateX * Time.unscaledDeltaTime;
			_speedX = Mathf.Sign(_speedX) * Mathf.Min(Mathf.Abs(_speedX), _maxSpeed);
			// If this frame's acceleration has reversed the speed, the speed is zeroed instead, so
			// braking stops the camera rather than sending it backwards.
			if (Mathf.Sign(_speedX) == Mathf.Sign(_accelerateX))
			{
				_speedX = 0f;
			}
		}
		else
		{
			Vector3 position = base.transform.position;
			position.z = slots[slotId].position.z + offset;
			// When the camera is neither dragging nor coasting fast enough, it eases each frame by
			// a factor of 4 × scaled deltaTime toward the framing position of slotId.
			base.transform.position = Vector3.Lerp(base.transform.position, position, 4f * Time.deltaTime);
		}
		for (int i = 0; i < MenuCarSlot.slots.Length; i++)
		{
			MenuCarSlot menuCarSlot = MenuCarSlot.slots[i];
			float slotCameraZ = MenuCarSlot.slots[i].transform.position.z + offset;
			float z = base.transform.position.z;
			// Intensity is full when the camera is at a slot's framing position and falls linearly
			// to 0 at slotsSpacing away. For example, at 2.625 units away it is half of
			// maxLightIntensity. This loop walks MenuCarSlot's static slot list, not this
			// component's slots array.
			float intensity = Mathf.InverseLerp(slotsSpacing, 0f, Mathf.Abs(z - slotCameraZ)) * menuCarSlot.maxLightIntensity;
			for (int j = 0; j < menuCarSlot.lights.Length; j++)
			{
				menuCarSlot.lights[j].intensity = intensity;
			}
		}
	}
}
