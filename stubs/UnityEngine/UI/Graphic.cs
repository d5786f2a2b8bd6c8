// Stand-in for Unity UI's Graphic: the base of the drawn UI elements; headless it holds their colour and material.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		// The material every graphic without its own shares, made on first use.
		private static Material s_DefaultUIMaterial;

		[SerializeField]
		private Color m_Color = Color.white;

		[SerializeField]
		private Material m_Material;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		/// <summary>The graphic's own material, or the default one while it has none.</summary>
		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set { m_Material = value; }
		}

		public virtual Material defaultMaterial
		{
			get
			{
				if (s_DefaultUIMaterial == null)
				{
					s_DefaultUIMaterial = new Material(Shader.Find("UI/Default"));
				}

				return s_DefaultUIMaterial;
			}
		}

		/// <summary>The graphic's transform, which is a RectTransform since the graphic requires one.</summary>
		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}
}
