// Stand-in for UnityEngine.Texture2D and TextureFormat (the engine is not available here): a
// pixel array that draws nothing.
namespace UnityEngine
{
	/// <summary>
	/// The constructor ignores the format and mip chain, and Apply is empty, where Unity's uploads
	/// the changed pixels to the GPU.
	/// </summary>
	public class Texture2D : Object
	{
		private readonly Color[] _pixels;

		public int width { get; }
		public int height { get; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				_pixels[x + y * width] = color;
			}
		}

		public Color GetPixel(int x, int y)
		{
			return _pixels[Mathf.Clamp(x, 0, width - 1) + Mathf.Clamp(y, 0, height - 1) * width];
		}

		public Color[] GetPixels()
		{
			return (Color[])_pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			colors.CopyTo(_pixels, 0);
		}

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}
	}

	public enum TextureFormat
	{
		RGBA32,
		ARGB32,
		RGB24
	}
}
