/*
 * Holds purchase data and the string helpers the native bridge uses. The helpers convert
 * dictionaries to and from flat key=value&key=value text, parse result messages, and do UTF-8
 * Base64.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SolvoRio.Parent 
{
	public class GiantPayInfo
	{
		public string zoneId;
		public string productId;
		public string productName;
		public int productPrice;
		public int exchangeRate = 1;
		public string extra;
		public GiantPayInfo(string zId, string pId, string pName, int pPrice, int exRate, string extr)
		{
			zoneId = zId;
			productId = pId;
			productName = pName;
			productPrice = pPrice;
			exchangeRate = exRate;
			extra = extr;
		}
	}

	public class SolvoRioUtil
	{
		public const string SOLVORIO_PLATFORM = "SolvoRioProtocol";

		public static Dictionary<string, string> stringToDictionary(string message) 
		{
			Dictionary<string, string> maps = new Dictionary<string, string>();
			// A null message gives an empty dictionary.
			if(message != null) 
			{
				try 
				{
					// Split keeps captured groups, so what=3&code=0&msg=ok yields "", 3, 0, ok,
					// "". msg may span lines.
					Regex r = new Regex("what=(.*)&code=(.*)&msg=([\\s\\S]*)");
					String[] arr = r.Split(message);
					if (arr != null) 
					{
						string what = arr[1];
						string code = arr[2];
						string msg = arr[3];
						maps.Add("what", what);
						maps.Add("code", code);
						maps.Add("msg", msg);
					}

				} 
				catch (Exception e) 
				{
					// A message that does not match leaves a one-element array, so arr[1] throws
					// and these defaults fill all three keys. Nothing is added before all three
					// reads succeed, so these keys cannot collide.
					Console.WriteLine("{0} Exception caught.", e);
					maps.Add("what", "1000");
					maps.Add("code", "1000");
					maps.Add("msg", "default1000");
				}
			}
			return maps;
		}

		/// <summary>
		/// Example: {a: 1, b: 2} gives a=1&amp;b=2. Nothing is escaped, and null or empty input
		/// gives an empty string.
		/// </summary>
		public static string dictionaryToString(Dictionary<string, string> maps)
		{
			StringBuilder buf = new StringBuilder();
			if(maps != null)
			{
				foreach(KeyValuePair<string, string> item in maps)
				{
					if(buf.Length == 0)
					{
						buf.AppendFormat("{0}={1}", item.Key, item.Value);
					}else{
						buf.AppendFormat("&{0}={1}"	, item.Key, item.Value);
					}
				}
			}

			return buf.ToString();
		}
			
		public static string Base64Decode(string value)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;

			// Invalid Base64 throws FormatException here.
			byte[] bs = Convert.FromBase64String(value);
			return Encoding.UTF8.GetString(bs);
		}

		public static string Base64Encode(string value)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;

			byte[] bs = System.Text.Encoding.UTF8.GetBytes(value);
			return System.Convert.ToBase64String(bs);
		}
	}
}
