// Stand-in for Unity's UnityEngine.Transform: position, rotation and scale in a parent-child hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		private Vector3 _localPosition;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;

		// Only GameObject makes transforms.
		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentTransform is null ? _localPosition : parentTransform.TransformPoint(_localPosition); }
			set { _localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform is null ? _localRotation : parentTransform.rotation * _localRotation; }
			set { _localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
				return parentTransform is null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.InverseTRS(_localPosition, _localRotation, _localScale);
				return parentTransform is null ? local : local * parentTransform.worldToLocalMatrix;
			}
		}

		internal Vector3 lossyScale
		{
			// Internal in this stub, while Unity's lossyScale is public.
			get { return parentTransform is null ? _localScale : Vector3.Scale(parentTransform.lossyScale, _localScale); }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform current = this;
				while (current.parentTransform is not null)
				{
					current = current.parentTransform;
				}
				return current;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here, while
			// Unity throws a UnityException for a child out of bounds.
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		// A child by name, or a path of names separated by '/', one level per name.
		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next is null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		// With worldPositionStays the object keeps its world position, rotation and scale; otherwise its local ones.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, parentTransform))
			{
				return;
			}
			for (Transform current = parent; current is not null; current = current.parentTransform)
			{
				if (ReferenceEquals(current, this))
				{
					Debug.LogError("Can't make " + name + " a child of its own descendant " + parent.name);
					return;
				}
			}
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			parentTransform?.children.Remove(this);
			parentTransform = parent;
			if (parent is not null)
			{
				parent.children.Add(this);
				gameObject.SetScene(parent.gameObject.sceneHandle);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent is null ? Vector3.one : parent.lossyScale;
				_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			if (wasActive != gameObject.activeInHierarchy)
			{
				Lifecycle.RefreshTree(gameObject);
			}
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public void SetSiblingIndex(int index)
		{
			// A root object stays where it is in this stub, while Unity moves it among its scene's
			// root objects.
			if (parentTransform is null)
			{
				return;
			}
			List<Transform> siblings = parentTransform.children;
			siblings.Remove(this);
			siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
		}

		// Turns the object about its own axes: z, then x, then y degrees.
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			_localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (position - this.position);
			Vector3 scale = lossyScale;
			return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
		}

		/// <summary>
		/// Internal in this stub, while Unity's TransformPoint is public.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 localPoint)
		{
			return position + rotation * Vector3.Scale(lossyScale, localPoint);
		}

		// The local values a clone or a replacing RectTransform takes over.
		internal virtual void CopyLocalFrom(Transform source)
		{
			_localPosition = source._localPosition;
			_localRotation = source._localRotation;
			_localScale = source._localScale;
		}

		private static float Divide(float value, float by)
		{
			return by == 0f ? 0f : value / by;
		}
	}
}
