/*
 * Converts prices in other currencies to US dollars using rates from a JSON feed with a USD base.
 * Awake loads rates cached in PlayerPrefs when present, and otherwise RatesRequest fetches them.
 * ParseJson stores both the parsed rates and the raw text, so once the rates are cached the feed
 * is not requested again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace CurrencyConversion
{
	public class Converter : MonoBehaviour
	{
		private class CurrencyStruct
		{
			public string Base;

			public string Date;

			public Dictionary<string, object> Rates;
		}

		private static Converter _instance;

		private static CurrencyStruct currentStruct;

		public static Converter Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = UnityEngine.Object.FindObjectOfType<Converter>();
					if (_instance == null)
					{
						Debug.LogError("No active converter gameobject");
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Rates are units of the currency per dollar, so a price of 100 at a rate of 4 gives 25. A
		/// result of -1 means an unknown currency or no rates yet.
		/// </summary>
		public double Convert(double price, string currency)
		{
			if (string.Equals(currency, "USD"))
			{
				return price;
			}
			if (currentStruct != null)
			{
				if (currentStruct.Rates.ContainsKey(currency))
				{
					return price / (double)currentStruct.Rates[currency];
				}
				return -1.0;
			}
			Debug.LogError("Conversion Rates are not initialized");
			return -1.0;
		}

		private void Awake()
		{
			try
			{
				if (PlayerPrefs.GetString("WA_PURCHASE_CURRENCIES_DUMP", string.Empty) != string.Empty)
				{
					ParseJson(PlayerPrefs.GetString("WA_PURCHASE_CURRENCIES_DUMP"));
				}
				else
				{
					StartCoroutine(RatesRequest());
				}
			}
			catch (Exception ex)
			{
				Debug.Log("Conversion Error: Awake. " + ex.Message);
			}
		}

		private IEnumerator RatesRequest()
		{
			string jsonResponse = string.Empty;
			// Retries every three seconds until a response with non-empty text arrives.
			while (string.Equals(jsonResponse, string.Empty))
			{
				Debug.Log("Waiting");
				WWW request = new WWW("http://api.fixer.io/latest?base=USD");
				yield return request;
				jsonResponse = request.text;
				yield return new WaitForSeconds(3f);
			}
			ParseJson(jsonResponse);
		}

		private void ParseJson(string json)
		{
			// Expects base, date and rates keys at the top level.
			Dictionary<string, object> dictionary = Json.Deserialize(json) as Dictionary<string, object>;
			currentStruct = new CurrencyStruct
			{
				Base = (dictionary["base"] as string),
				Date = (dictionary["date"] as string),
				Rates = (dictionary["rates"] as Dictionary<string, object>)
			};
			PlayerPrefs.SetString("WA_PURCHASE_CURRENCIES_DUMP", json);
		}
	}
}
