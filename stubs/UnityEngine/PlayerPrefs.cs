// Stand-in for UnityEngine.PlayerPrefs (the engine is not available here): the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Ints, floats and strings by key, in memory. The player hands it a file with Open; Save writes
	/// every key there with its kind, so that a restart reads back the same values and kinds. A Get
	/// of a key that holds another kind gives the default, as Unity.
	/// </summary>
	public static class PlayerPrefs
	{
		const string IntsSection = "ints";
		const string FloatsSection = "floats";
		const string StringsSection = "strings";
		const string ClockLeadKey = "clockLead";

		static readonly object gate = new object();
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string filePath;
		/// <summary>The engine's clock lead that the file kept (Engine.ClockLead); 0 without one.</summary>
		internal static double clockLead;

		/// <summary>
		/// For the host: forgets every key, then reads the keys saved in the file at path if there is
		/// one. Save writes to that path from then on; null keeps the keys in memory only.
		/// InvalidDataException when the file is not one that Save wrote.
		/// </summary>
		internal static void Open(string path)
		{
			lock (gate)
			{
				values.Clear();
				clockLead = 0;
				filePath = path;
				if (path == null || !File.Exists(path))
				{
					return;
				}
				string text = File.ReadAllText(path);
				try
				{
					Load(text);
				}
				catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
				{
					values.Clear();
					throw new InvalidDataException("The prefs file " + path + " can't be read: " + e.Message, e);
				}
			}
		}

		static void Load(string text)
		{
			using (JsonDocument document = JsonDocument.Parse(text))
			{
				JsonElement root = document.RootElement;
				if (root.ValueKind != JsonValueKind.Object)
				{
					throw new FormatException("not a JSON object");
				}
				if (root.TryGetProperty(ClockLeadKey, out JsonElement lead))
				{
					clockLead = lead.GetDouble();
				}
				if (root.TryGetProperty(IntsSection, out JsonElement ints))
				{
					foreach (JsonProperty p in ints.EnumerateObject())
					{
						values[p.Name] = p.Value.GetInt32();
					}
				}
				if (root.TryGetProperty(FloatsSection, out JsonElement floats))
				{
					foreach (JsonProperty p in floats.EnumerateObject())
					{
						// NaN and the infinities are kept as strings (JSON has no numbers for them).
						values[p.Name] = p.Value.ValueKind == JsonValueKind.String
							? float.Parse(p.Value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture)
							: p.Value.GetSingle();
					}
				}
				if (root.TryGetProperty(StringsSection, out JsonElement strings))
				{
					foreach (JsonProperty p in strings.EnumerateObject())
					{
						values[p.Name] = p.Value.GetString();
					}
				}
			}
		}

		/// <summary>
		/// Writes every key to the host's file, if it gave one, with the engine's clock lead:
		/// {"ints": {...}, "floats": {...}, "strings": {...}, "clockLead": seconds}.
		/// </summary>
		public static void Save()
		{
			lock (gate)
			{
				if (filePath == null)
				{
					return;
				}
				JsonWriterOptions options = new JsonWriterOptions
				{
					Indented = true,
					NewLine = "\n",
					Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
				};
				string directory = Path.GetDirectoryName(Path.GetFullPath(filePath));
				Directory.CreateDirectory(directory);
				// Written beside the file, then moved over it, so that a crash never leaves half a file.
				string temporary = filePath + ".tmp";
				using (FileStream stream = new FileStream(temporary, FileMode.Create, FileAccess.Write))
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
				{
					writer.WriteStartObject();
					writer.WriteStartObject(IntsSection);
					foreach (KeyValuePair<string, object> pair in values)
					{
						if (pair.Value is int i)
						{
							writer.WriteNumber(pair.Key, i);
						}
					}
					writer.WriteEndObject();
					writer.WriteStartObject(FloatsSection);
					foreach (KeyValuePair<string, object> pair in values)
					{
						if (pair.Value is float f)
						{
							if (float.IsFinite(f))
							{
								writer.WriteNumber(pair.Key, f);
							}
							else
							{
								writer.WriteString(pair.Key, f.ToString(CultureInfo.InvariantCulture));
							}
						}
					}
					writer.WriteEndObject();
					writer.WriteStartObject(StringsSection);
					foreach (KeyValuePair<string, object> pair in values)
					{
						if (pair.Value is string s)
						{
							writer.WriteString(pair.Key, s);
						}
					}
					writer.WriteEndObject();
					writer.WriteNumber(ClockLeadKey, Engine.ClockLead);
					writer.WriteEndObject();
				}
				File.Move(temporary, filePath, true);
			}
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static bool HasKey(string key)
		{
			if (key == null)
			{
				return false;
			}
			lock (gate)
			{
				return values.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			if (key == null)
			{
				return;
			}
			lock (gate)
			{
				values.Remove(key);
			}
		}

		public static void DeleteAll()
		{
			lock (gate)
			{
				values.Clear();
			}
		}

		static void Set(string key, object value)
		{
			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}
			lock (gate)
			{
				values[key] = value;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			if (key == null)
			{
				return defaultValue;
			}
			lock (gate)
			{
				if (values.TryGetValue(key, out object stored) && stored is T value)
				{
					return value;
				}
				return defaultValue;
			}
		}
	}
}
