// Stand-in for Edy's Vehicle Physics' EVP.WheelData: the running state of a wheel (with no physics it never touches ground nor spins).
namespace EVP
{
	public class WheelData
	{
		public Wheel wheel;
		public bool grounded;
		public float angularVelocity;
	}
}
