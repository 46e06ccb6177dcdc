// Stand-in for UnityEngine.WWW (the engine is not available here): there is no network, so a
// request is done at once, with an error and an empty text.
namespace UnityEngine
{
	public class WWW
	{
		public WWW(string url)
		{
			this.url = url;
		}

		public string url { get; }

		public bool isDone
		{
			get { return true; }
		}

		public string error
		{
			get { return "no network"; }
		}

		public string text
		{
			get { return string.Empty; }
		}

		public byte[] bytes
		{
			get { return new byte[0]; }
		}
	}
}
