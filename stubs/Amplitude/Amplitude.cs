// Stand-in for the Amplitude analytics SDK (not available here): logEvent prints the event and
// its properties as one line, "[Amplitude] <event> {key: value, ...}", instead of sending it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class Amplitude
{
	private static readonly Amplitude instance = new Amplitude();

	public static Amplitude Instance
	{
		get { return instance; }
	}

	public void logEvent(string eventType)
	{
		logEvent(eventType, null);
	}

	public void logEvent(string eventType, Dictionary<string, object> eventProperties)
	{
		StringBuilder line = new StringBuilder();
		line.Append("[Amplitude] ").Append(eventType).Append(" {");
		if (eventProperties != null)
		{
			bool first = true;
			foreach (KeyValuePair<string, object> pair in eventProperties)
			{
				if (!first)
				{
					line.Append(", ");
				}
				first = false;
				line.Append(pair.Key).Append(": ").Append(Format(pair.Value));
			}
		}
		line.Append("}");
		Debug.Log(line.ToString());
	}

	private static string Format(object value)
	{
		if (value == null)
		{
			return "null";
		}
		if (value is bool)
		{
			return (bool)value ? "true" : "false";
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
