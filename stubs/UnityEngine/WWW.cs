// Stand-in for UnityEngine.WWW (the engine is not available here): there is no network, so a
// request is done at once. Its answer is the file DIR/HOST/PATH when the player's `--www DIR`
// (Engine.WwwRoot) holds one; otherwise it fails as offline, with an error and an empty text.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		public WWW(string url)
		{
			this.url = url;
			if (Engine.WwwRoot == null || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
			{
				return;
			}
			string file = Path.Combine(Engine.WwwRoot, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
			if (File.Exists(file))
			{
				bytes = File.ReadAllBytes(file);
				text = Encoding.UTF8.GetString(bytes);
				error = null;
			}
		}

		public string url { get; }

		public bool isDone
		{
			get { return true; }
		}

		public string error { get; } = "no network";

		public string text { get; } = string.Empty;

		public byte[] bytes { get; } = new byte[0];
	}
}
