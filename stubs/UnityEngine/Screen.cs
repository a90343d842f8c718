// Stands in for Unity's engine (UnityEngine): a screen of fixed size (the host may set another).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1136;
		public static int height { get; internal set; } = 640;
	}
}
