// Stand-in for UnityEngine.Texture: a size and no pixels. Missing art loads as such a blank placeholder.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; } = 64;
		public int height { get; set; } = 64;
	}
}
