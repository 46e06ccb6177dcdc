// Stand-in for UnityEngine.TextAsset (the engine is not available here): a text or binary asset.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] _bytes;

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
		{
		}

		public TextAsset(byte[] bytes)
		{
			_bytes = bytes;
		}

		public byte[] bytes
		{
			get { return _bytes; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(_bytes); }
		}
	}
}
