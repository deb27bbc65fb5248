// Stand-in for UnityEngine.Texture: no pixels, only a size. Missing art loads as a blank 64x64 placeholder.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public Texture() { width = height = 64; }
	}
}
