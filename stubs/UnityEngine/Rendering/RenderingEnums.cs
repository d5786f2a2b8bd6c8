// Stand-in for Unity's UnityEngine.Rendering enums BlendMode, LightProbeUsage, ReflectionProbeUsage and ShadowCastingMode.
namespace UnityEngine.Rendering
{
	public enum BlendMode
	{
		SrcAlpha = 5
	}

	public enum LightProbeUsage
	{
		Off = 0,
		BlendProbes = 1
	}

	public enum ReflectionProbeUsage
	{
		Off = 0,
		BlendProbes = 1
	}

	public enum ShadowCastingMode
	{
		Off = 0,
		ShadowsOnly = 3
	}
}
