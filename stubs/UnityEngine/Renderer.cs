// Stand-in for Unity's UnityEngine.Renderer: draws nothing and is never visible; keeps its settings and materials.
using UnityEngine.Rendering;

namespace UnityEngine
{
	// A renderer with no material gets a blank one, as Unity's always has one.
	public class Renderer : Component
	{
		private Material[] _materials;

		public bool enabled { get; set; } = true;

		public bool isVisible
		{
			get { return false; }
		}

		public Material material
		{
			get { return materials[0]; }
			set { _materials = new[] { value }; }
		}

		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}

		public Material[] materials
		{
			get
			{
				if (_materials == null || _materials.Length == 0)
				{
					Material blank = new Material((Shader)null);
					blank.name = "Default-Material";
					_materials = new[] { blank };
				}
				return _materials;
			}
			set { _materials = value; }
		}

		public Material[] sharedMaterials
		{
			get { return materials; }
			set { materials = value; }
		}

		public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;

		public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

		public ShadowCastingMode shadowCastingMode { get; set; }

		public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }

		public bool receiveShadows { get; set; } = true;
	}
}
