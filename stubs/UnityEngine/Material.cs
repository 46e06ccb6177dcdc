// Stand-in for UnityEngine.Material (the engine is not available here): holds the shader values
// the code sets; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public Material(string name = "Material")
		{
			this.name = name;
		}

		private T Get<T>(string key)
		{
			return _values.TryGetValue(key, out var v) && v is T t ? t : default(T);
		}

		public void SetFloat(string key, float value) { _values[key] = value; }
		public float GetFloat(string key) { return Get<float>(key); }
		public void SetColor(string key, Color value) { _values[key] = value; }
		public Color GetColor(string key) { return Get<Color>(key); }
		public void SetTexture(string key, Texture2D value) { _values[key] = value; }
		public Texture2D GetTexture(string key) { return Get<Texture2D>(key); }
		/// <summary>
		/// The stub keeps only the offset under the key plus _ST; Unity stores tiling and offset
		/// together there.
		/// </summary>
		public void SetTextureOffset(string key, Vector2 value) { _values[key + "_ST"] = value; }
		public Vector2 GetTextureOffset(string key) { return Get<Vector2>(key + "_ST"); }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}
	}
}
