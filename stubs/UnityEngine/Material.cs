// Stand-in for Unity's UnityEngine.Material: keeps the colours, floats, vectors, offsets and keywords set on it; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Shader _shader;
		private Dictionary<int, object> _properties = new Dictionary<int, object>();
		private HashSet<string> _keywords = new HashSet<string>();

		// A blank material, as a placeholder for one the code loads.
		private Material()
		{
		}

		public Material(Shader shader)
		{
			_shader = shader;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void EnableKeyword(string keyword)
		{
			_keywords.Add(keyword);
		}

		public void DisableKeyword(string keyword)
		{
			_keywords.Remove(keyword);
		}

		// Whether a value was set for it (a blank material has no shader that would declare it).
		public bool HasProperty(string name)
		{
			return _properties.ContainsKey(Shader.PropertyToID(name));
		}

		public Color GetColor(string name)
		{
			return Get<Color>(name);
		}

		public int GetInt(string name)
		{
			object value;
			if (!_properties.TryGetValue(Shader.PropertyToID(name), out value))
			{
				return 0;
			}
			return value is float ? (int)(float)value : value is int ? (int)value : 0;
		}

		public Vector4 GetVector(string name)
		{
			return Get<Vector4>(name);
		}

		public void SetVector(string name, Vector4 value)
		{
			_properties[Shader.PropertyToID(name)] = value;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			_properties[Shader.PropertyToID(name + "_ST.offset")] = value;
		}

		public void SetColor(string name, Color value)
		{
			SetColor(Shader.PropertyToID(name), value);
		}

		public void SetColor(int nameID, Color value)
		{
			_properties[nameID] = value;
		}

		public void SetFloat(string name, float value)
		{
			SetFloat(Shader.PropertyToID(name), value);
		}

		public void SetFloat(int nameID, float value)
		{
			_properties[nameID] = value;
		}

		internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy._properties = new Dictionary<int, object>(_properties);
			copy._keywords = new HashSet<string>(_keywords);
			return copy;
		}

		private T Get<T>(string name)
		{
			object value;
			return _properties.TryGetValue(Shader.PropertyToID(name), out value) && value is T ? (T)value : default(T);
		}
	}
}
