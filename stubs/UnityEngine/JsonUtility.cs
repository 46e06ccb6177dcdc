// Stand-in for UnityEngine.JsonUtility (the engine is not available here): the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Unity's JSON of an object's serialised fields, handed on to System.Text.Json. Serialised are
	/// the fields of the type and of its base classes (base first, in declaration order) that are
	/// public or marked [SerializeField], and are not static, const, readonly or [NonSerialized],
	/// of these kinds: numbers, bools, strings, enums (written as numbers), one-dimensional arrays
	/// and List&lt;T&gt; of the others, and nested [Serializable] classes and structs (Vector3 and the
	/// other engine structs among them), which are written the same way. Fields of other kinds
	/// (references to engine objects, dictionaries, interfaces...) are skipped. As in Unity, a null
	/// string is written as "", a null array or list as [], a null nested object as one with its
	/// defaults, and nesting stops at ten levels.
	/// </summary>
	public static class JsonUtility
	{
		const int MaxDepth = 10;

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		/// <summary>The object's serialised fields as a JSON object; "" for null. Pretty: indented by four spaces.</summary>
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			JsonWriterOptions options = new JsonWriterOptions
			{
				Indented = prettyPrint,
				IndentSize = 4,
				NewLine = "\n",
				Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			};
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
				{
					WriteObject(writer, obj, obj.GetType(), 0);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T FromJson<T>(string json)
		{
			object result = FromJson(json, typeof(T));
			return result == null ? default(T) : (T)result;
		}

		/// <summary>
		/// A new object of the type with the fields the text names; the others keep the values the
		/// type's parameterless constructor gives them (or zeroes when it has none). Null for empty
		/// text; ArgumentException for text that is not a JSON object.
		/// </summary>
		public static object FromJson(string json, Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException(nameof(type));
			}
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			if (IsEngineObject(type) || type.IsAbstract || type.IsInterface || type.IsArray || type.IsPointer
				|| type.IsByRef || type.ContainsGenericParameters || type == typeof(string))
			{
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			}
			using (JsonDocument document = Parse(json))
			{
				object result = CreateInstance(type);
				Populate(result, type, document.RootElement, 0);
				return result;
			}
		}

		/// <summary>Sets the object's fields that the text names; the others keep their values.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (objectToOverwrite == null)
			{
				throw new ArgumentNullException(nameof(objectToOverwrite));
			}
			if (string.IsNullOrEmpty(json))
			{
				return;
			}
			using (JsonDocument document = Parse(json))
			{
				Populate(objectToOverwrite, objectToOverwrite.GetType(), document.RootElement, 0);
			}
		}

		static JsonDocument Parse(string json)
		{
			JsonDocument document;
			try
			{
				document = JsonDocument.Parse(json);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
			if (document.RootElement.ValueKind != JsonValueKind.Object)
			{
				document.Dispose();
				throw new ArgumentException("JSON must represent an object type.");
			}
			return document;
		}

		// ---- Which fields ----

		static FieldInfo[] SerializedFields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
				{
					return cached;
				}
			}
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null; t = t.BaseType)
			{
				// Stop at the runtime's own types (object, ValueType) and at the engine's object classes.
				if (t.Assembly == typeof(object).Assembly)
				{
					break;
				}
				if (t.Namespace == "UnityEngine" && IsEngineObject(t))
				{
					break;
				}
				chain.Add(t);
			}
			chain.Reverse();
			List<FieldInfo> fields = new List<FieldInfo>();
			foreach (Type t in chain)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
					{
						continue;
					}
					if (!IsSupported(field.FieldType, true))
					{
						continue;
					}
					fields.Add(field);
				}
			}
			FieldInfo[] result = fields.ToArray();
			lock (fieldCache)
			{
				fieldCache[type] = result;
			}
			return result;
		}

		static bool IsSupported(Type type, bool collectionAllowed)
		{
			if (IsPrimitive(type) || type.IsEnum)
			{
				return true;
			}
			if (type.IsArray)
			{
				return collectionAllowed && type.GetArrayRank() == 1 && IsSupported(type.GetElementType(), false);
			}
			if (IsList(type))
			{
				return collectionAllowed && IsSupported(type.GetGenericArguments()[0], false);
			}
			return IsNested(type);
		}

		static bool IsPrimitive(Type type)
		{
			return type == typeof(string) || type == typeof(bool) || type == typeof(float) || type == typeof(double)
				|| type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong)
				|| type == typeof(short) || type == typeof(ushort) || type == typeof(byte) || type == typeof(sbyte)
				|| type == typeof(char);
		}

		static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		/// <summary>A [Serializable] class or struct of the game's (or an engine struct such as Vector3).</summary>
		static bool IsNested(Type type)
		{
			if (type.IsAbstract || type.IsInterface || type.IsPointer || type.IsByRef || type.ContainsGenericParameters)
			{
				return false;
			}
			if (type.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(type) || IsEngineObject(type))
			{
				return false;
			}
			return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && type.Namespace == "UnityEngine");
		}

		/// <summary>UnityEngine.Object or a class derived from it (a component, a GameObject, an asset).</summary>
		static bool IsEngineObject(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.FullName == "UnityEngine.Object")
				{
					return true;
				}
			}
			return false;
		}

		static object CreateInstance(Type type)
		{
			if (type.IsValueType)
			{
				return Activator.CreateInstance(type);
			}
			ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (constructor == null)
			{
				return RuntimeHelpers.GetUninitializedObject(type);
			}
			try
			{
				return constructor.Invoke(null);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// ---- Writing ----

		static void WriteObject(Utf8JsonWriter writer, object obj, Type type, int depth)
		{
			writer.WriteStartObject();
			if (depth <= MaxDepth)
			{
				foreach (FieldInfo field in SerializedFields(type))
				{
					writer.WritePropertyName(field.Name);
					WriteValue(writer, field.GetValue(obj), field.FieldType, depth);
				}
			}
			writer.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
		{
			if (type == typeof(string))
			{
				writer.WriteStringValue((string)value ?? "");
			}
			else if (type == typeof(bool))
			{
				writer.WriteBooleanValue((bool)value);
			}
			else if (type == typeof(float))
			{
				WriteFloating(writer, (float)value);
			}
			else if (type == typeof(double))
			{
				WriteFloating(writer, (double)value);
			}
			else if (type.IsEnum)
			{
				WriteInteger(writer, value, Enum.GetUnderlyingType(type));
			}
			else if (IsPrimitive(type))
			{
				WriteInteger(writer, value, type);
			}
			else if (type.IsArray || IsList(type))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				writer.WriteStartArray();
				if (value != null)
				{
					foreach (object item in (IEnumerable)value)
					{
						WriteValue(writer, item, element, depth);
					}
				}
				writer.WriteEndArray();
			}
			else
			{
				if (value == null && depth + 1 <= MaxDepth)
				{
					value = CreateInstance(type);
				}
				if (value == null)
				{
					writer.WriteStartObject();
					writer.WriteEndObject();
				}
				else
				{
					WriteObject(writer, value, type, depth + 1);
				}
			}
		}

		static void WriteFloating(Utf8JsonWriter writer, double value)
		{
			// JSON has no NaN or infinities: they go as strings, which reading takes back.
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				writer.WriteStringValue(value.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				writer.WriteNumberValue(value);
			}
		}

		static void WriteFloating(Utf8JsonWriter writer, float value)
		{
			if (float.IsNaN(value) || float.IsInfinity(value))
			{
				writer.WriteStringValue(value.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				writer.WriteNumberValue(value);
			}
		}

		static void WriteInteger(Utf8JsonWriter writer, object value, Type type)
		{
			if (type == typeof(ulong))
			{
				writer.WriteNumberValue(Convert.ToUInt64(value));
			}
			else if (type == typeof(char))
			{
				writer.WriteNumberValue((int)(char)value);
			}
			else
			{
				writer.WriteNumberValue(Convert.ToInt64(value));
			}
		}

		// ---- Reading ----

		static void Populate(object target, Type type, JsonElement json, int depth)
		{
			foreach (FieldInfo field in SerializedFields(type))
			{
				if (!json.TryGetProperty(field.Name, out JsonElement element))
				{
					continue;
				}
				if (TryRead(element, field.FieldType, field.GetValue(target), depth, out object value))
				{
					field.SetValue(target, value);
				}
			}
		}

		/// <summary>The value of the element as the type; false (and the field left as it is) when it does not fit.</summary>
		static bool TryRead(JsonElement element, Type type, object existing, int depth, out object value)
		{
			value = null;
			JsonValueKind kind = element.ValueKind;
			if (type == typeof(string))
			{
				if (kind != JsonValueKind.String)
				{
					return false;
				}
				value = element.GetString();
				return true;
			}
			if (type == typeof(bool))
			{
				if (kind != JsonValueKind.True && kind != JsonValueKind.False)
				{
					return false;
				}
				value = kind == JsonValueKind.True;
				return true;
			}
			if (type == typeof(float) || type == typeof(double))
			{
				double d;
				if (kind == JsonValueKind.Number)
				{
					if (!element.TryGetDouble(out d))
					{
						return false;
					}
				}
				else if (kind != JsonValueKind.String || !double.TryParse(element.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					return false;
				}
				value = type == typeof(float) ? (object)(float)d : d;
				return true;
			}
			if (type.IsEnum)
			{
				if (kind == JsonValueKind.String)
				{
					if (!Enum.TryParse(type, element.GetString(), true, out object named))
					{
						return false;
					}
					value = named;
					return true;
				}
				if (!TryReadInteger(element, Enum.GetUnderlyingType(type), out object number))
				{
					return false;
				}
				value = Enum.ToObject(type, number);
				return true;
			}
			if (IsPrimitive(type))
			{
				return TryReadInteger(element, type, out value);
			}
			if (type.IsArray || IsList(type))
			{
				if (kind != JsonValueKind.Array)
				{
					return false;
				}
				Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				int count = element.GetArrayLength();
				IList list = type.IsArray ? Array.CreateInstance(elementType, count) : (IList)Activator.CreateInstance(type);
				int i = 0;
				foreach (JsonElement item in element.EnumerateArray())
				{
					if (!TryRead(item, elementType, null, depth, out object itemValue))
					{
						// An item that does not fit gets the default; a nested object one with its defaults.
						itemValue = elementType.IsValueType ? Activator.CreateInstance(elementType)
							: IsNested(elementType) ? CreateInstance(elementType) : null;
					}
					if (type.IsArray)
					{
						list[i] = itemValue;
					}
					else
					{
						list.Add(itemValue);
					}
					i++;
				}
				value = list;
				return true;
			}
			// A nested object: read into the one already there, so that fields the text lacks keep theirs.
			if (kind != JsonValueKind.Object || depth + 1 > MaxDepth)
			{
				return false;
			}
			object target = existing ?? CreateInstance(type);
			Populate(target, type, element, depth + 1);
			value = target;
			return true;
		}

		static bool TryReadInteger(JsonElement element, Type type, out object value)
		{
			value = null;
			if (element.ValueKind != JsonValueKind.Number)
			{
				return false;
			}
			try
			{
				if (type == typeof(ulong))
				{
					if (element.TryGetUInt64(out ulong u))
					{
						value = u;
						return true;
					}
					if (!element.TryGetDouble(out double ud))
					{
						return false;
					}
					value = checked((ulong)Math.Truncate(ud));
					return true;
				}
				long n;
				if (!element.TryGetInt64(out n))
				{
					if (!element.TryGetDouble(out double d))
					{
						return false;
					}
					n = checked((long)Math.Truncate(d));
				}
				if (type == typeof(char))
				{
					value = checked((char)n);
				}
				else
				{
					value = Convert.ChangeType(n, type, CultureInfo.InvariantCulture);
				}
				return true;
			}
			catch (OverflowException)
			{
				return false;
			}
		}
	}
}
