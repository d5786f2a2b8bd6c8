// Stand-in for Unity UI's MaskableGraphic: a Graphic that a mask can clip; headless nothing is clipped.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
	}
}
