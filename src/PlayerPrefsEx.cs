/*
 * Saves bools, vectors, number and string arrays, string lists, string-to-int dictionaries and
 * furniture placements into PlayerPrefs by flattening each one to an int or a delimited string.
 * Most of them are read back by splitting that string again. Numeric arrays and string lists use
 * commas, string arrays and placements use '|', and dictionaries put '|' before each key:value
 * pair. Setters given an empty collection log an error and leave any stored value untouched. For a
 * missing key, getters return an empty array for numbers and null for strings, lists and
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsEx
{
	//////////////////////booleanの値を保存//////////////////////
	public static void SetBool(string key, bool boolean)
	{
		if (boolean)
		{
			PlayerPrefs.SetInt(key, 1);
		}
		else
		{
			PlayerPrefs.SetInt(key, 0);
		}
	}

	///////////////////////boolean値を取得//////////////////////
	public static bool GetBool(string key)
	{
		// Only a stored 1 reads as true; a missing key reads through GetInt's default of 0 and
		// gives false.
		return PlayerPrefs.GetInt(key) == 1 ? true : false;
	}


	//////////////////////Vector3値を保存//////////////////////
	public static void SetVector3(string key, Vector3 vector)
	{
		float[] temp = new float[3];
		temp[0] = vector.x;
		temp[1] = vector.y;
		temp[2] = vector.z;
		// Stored as the text "x,y,z", so GetVector3 reads it back through GetFloatArray.
		SetFloatArray(key, temp);
	}


	///////////////////////Vector3値を取得//////////////////////
	public static Vector3 GetVector3(string key)
	{
		float[] temp = GetFloatArray(key);
		// Components come back in the x, y, z order SetVector3 wrote them.
		return new Vector3(temp[0], temp[1], temp[2]);
	}

	/// <summary>
	/// float型の配列を保存
	/// </summary>
	/// <param name="key">キーを指定してください</param>
	/// <param name="floatArray">保存したいfloat型の配列</param>
	public static void SetFloatArray(string key, float[] floatArray)
	{
		if (floatArray.Length == 0)
		{
			DebugManager.LogError("配列になってません");
			return;
		}
		string tmp = string.Join(",", Array.ConvertAll<float, string>(floatArray, delegate (float v)
		{
			// The invariant culture keeps the decimal point a dot, so 1.5 becomes "1.5" rather
			// than "1,5" and never collides with the comma separator.
			return v.ToString(CultureInfo.InvariantCulture);
		}));
		PlayerPrefs.SetString(key, tmp);
	}

	/// <summary>
	/// float型の配列を取得
	/// </summary>
	/// <param name="key">取得したいキーを指定してください</param>
	public static float[] GetFloatArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			string[] tmpStr = PlayerPrefs.GetString(key).Split(',');
			float[] tmpFloat = new float[tmpStr.Length];
			// Parsed with the same invariant culture SetFloatArray wrote with.
			for (int i = 0; i < tmpStr.Length; i++) { tmpFloat[i] = float.Parse(tmpStr[i], CultureInfo.InvariantCulture); }
			return tmpFloat;
		}
		else { return new float[0]; }
	}

	/// <summary>
	/// int型の配列を保存
	/// </summary>
	/// <param name="key">キーを指定してください</param>
	/// <param name="intArray">保存したいint型の配列</param>
	public static void SetIntArray(string key, int[] intArray)
	{
		if (intArray.Length == 0)
		{
			DebugManager.LogError("配列になってません");
			return;
		}
		string tmp = string.Join(",", Array.ConvertAll<int, string>(intArray, delegate (int v)
		{
			return v.ToString();
		}));
		PlayerPrefs.SetString(key, tmp);
	}


	//////////////////////////int配列の指定位置の値を書き換える//////////////////////////
	public static void ExchangeIntArray(string key, int arrayNo, int value)
	{
		if (PlayerPrefs.HasKey(key))
		{
			string[] tmpStr = PlayerPrefs.GetString(key).Split(',');
			// Only the text at arrayNo is replaced and the other elements are not parsed, so
			// "3,5,7" with arrayNo 1 and value 9 becomes "3,9,7". With a missing key nothing is
			// written, and arrayNo must be below the stored count.
			tmpStr[arrayNo] = value.ToString();
			string tmp = string.Join(",", tmpStr);
			PlayerPrefs.SetString(key, tmp);
		}
	}


	/// <summary>
	/// int型の配列を取得
	/// </summary>
	/// <param name="key">取得したいキーを指定してください</param>
	public static int[] GetIntArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			string[] tmpStr = PlayerPrefs.GetString(key).Split(',');
			int[] tmpInt = new int[tmpStr.Length];
			for (int i = 0; i < tmpStr.Length; i++) { tmpInt[i] = int.Parse(tmpStr[i]); }
			return tmpInt;
		}
		else { return new int[0]; }
	}

	/// <summary>
	/// long型の配列を保存
	/// </summary>
	/// <param name="key">キーを指定してください</param>
	/// <param name="longArray">保存したいlong型の配列</param>
	public static void SetLongArray(string key, long[] longArray)
	{
		if (longArray.Length == 0)
		{
			DebugManager.LogError("配列になってません");
			return;
		}
		string tmp = string.Join(",", Array.ConvertAll<long, string>(longArray, delegate (long v)
		{
			return v.ToString();
		}));
		PlayerPrefs.SetString(key, tmp);
	}

	//////////////////////////long配列の指定位置の値を書き換える//////////////////////////
	public static void ExchangeLongArray(string key, int arrayNo, long value)
	{
		if (PlayerPrefs.HasKey(key))
		{
			string[] tmpStr = PlayerPrefs.GetString(key).Split(',');
			// Same in-place text edit as ExchangeIntArray, for arrays written by SetLongArray.
			tmpStr[arrayNo] = value.ToString();
			string tmp = string.Join(",", tmpStr);
			PlayerPrefs.SetString(key, tmp);
		}
	}

	/// <summary>
	/// long型の配列を取得
	/// </summary>
	/// <param name="key">取得したいキーを指定してください</param>
	public static long[] GetLongArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			string[] tmpStr = PlayerPrefs.GetString(key).Split(',');
			long[] tmpLong = new long[tmpStr.Length];
			for (int i = 0; i < tmpStr.Length; i++)
			{
				tmpLong[i] = long.Parse(tmpStr[i]);
			}
			return tmpLong;
		}
		else { return new long[0]; }
	}

	/// <summary>
	/// string型の配列を保存
	/// </summary>
	/// <param name="key">キーを指定してください</param>
	/// <param name="_stringArray">保存したいstring型の配列</param>
	public static void SetStringArray(string key, string[] _stringArray)
	{
		if (_stringArray.Length == 0)
		{
			DebugManager.LogError("配列になってません");
			return;
		}
		// Elements are joined with '|', so an element that contains '|' reads back as several
		// elements.
		string tmp = string.Join("|", _stringArray);
		PlayerPrefs.SetString(key, tmp);
	}

	/// <summary>
	/// string型の配列を取得
	/// </summary>
	/// <param name="key">取得したいキーを指定してください</param>
	public static string[] GetStringArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			string[] tmpStr = PlayerPrefs.GetString(key).Split('|');
			return tmpStr;
		}
		else { return null; }
	}

	/// <summary>
	/// string型のリストを保存
	/// </summary>
	/// <param name="key">キーを指定してください</param>
	/// <param name="_stringList">保存したいstring型のリスト</param>
	public static void SetStringList(string key, List<string> _stringList)
	{
		if (_stringList.Count == 0)
		{
			DebugManager.LogError("配列になってません");
			return;
		}
		// Lists use commas instead of the '|' used for string arrays, so elements must not contain
		// commas.
		string tmp = string.Join(",", _stringList.ToArray());
		PlayerPrefs.SetString(key, tmp);
	}

	//////////////////////////String型のリストを取得//////////////////////////
	public static List<string> GetStringList(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			List<string> returnValue = new List<string>(PlayerPrefs.GetString(key).Split(','));
			return returnValue;
		}
		else { return null; }
	}

	///////////////////////////Dictionary<string, int>型の辞書を保存///////////////////////////
	public static void SetDictionary(string key, Dictionary<string, int> _distionary)
	{
		if (_distionary.Count == 0)
		{
			DebugManager.LogError("まだデータに値がありません");
			return;
		}
		string tmp = string.Empty;
		foreach (KeyValuePair<string, int> value in _distionary)
		{
			// Every entry carries a leading '|', so {a:1, b:2} is stored as "|a:1|b:2" in the
			// dictionary's enumeration order.
			tmp += ("|" + value.Key + ":" + value.Value);
		}
		PlayerPrefs.SetString(key, tmp);
	}

	///////////////////////////Dictionary<string, int>型の辞書を取得/////////////////////////
	public static Dictionary<string, int> GetDictionary(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			Dictionary<string, int> returnValue = new Dictionary<string, int>();
			string[] tempStr = PlayerPrefs.GetString(key).Split('|');
			// Starts at 1 because the leading '|' makes element 0 the empty string before the
			// first entry.
			for (int i = 1; i < tempStr.Length; i++)
			{
				string[] tempvalue = tempStr[i].Split(':');
				// Each entry splits at ':' into key and value, so keys must not contain ':' or
				// '|'; a repeated key keeps its last value.
				returnValue[tempvalue[0]] = int.Parse(tempvalue[1]);
			}
			return returnValue;
		}
		DebugManager.LogError("指定されたキーのデータはありません");
		return null;
	}

	/// <summary>
	/// 配置されている家具情報を保存
	/// </summary>
	/// <param name="key">キーを指定してください</param>
	/// <param name="gameObjectArray">家具のGameObjectが入った配列</param>
	public static void SetInteriorArray(string key, GameObject[] gameObjectArray)
	{
		if (gameObjectArray.Length == 0)
		{
			DebugManager.LogError("配列になってません");
			return;
		}

		//配列の要素分の領域を確保
		string[] temp = new string[gameObjectArray.Length];

		for (int i = 0; i < gameObjectArray.Length; i++)
		{
			// Null or destroyed entries leave temp[i] null, which string.Join writes as an empty
			// record, so [A, null, B] is stored as "A||B".
			if (gameObjectArray[i])
			{
				// 入力する家具の情報
				GameObject tmpObj = gameObjectArray[i];
				// Category and asset name come from the InteriorInfo component that each placed
				// object must carry.
				string tmpCategory = tmpObj.GetComponent<InteriorInfo>().myCategory;
				string tmpName = tmpObj.GetComponent<InteriorInfo>().myAssetName;
				// Record layout is category,name,yaw,x,y,z. Yaw is rounded to whole degrees and
				// positions to one decimal, e.g. 1.26 → "1.3", always with a dot as in SetFloatArray.
				string tmpDirection = Mathf.RoundToInt(tmpObj.transform.eulerAngles.y).ToString();
				string tmpPositionX = tmpObj.transform.position.x.ToString("f1", CultureInfo.InvariantCulture);
				string tmpPositionY = tmpObj.transform.position.y.ToString("f1", CultureInfo.InvariantCulture);
				string tmpPositionZ = tmpObj.transform.position.z.ToString("f1", CultureInfo.InvariantCulture);


				temp[i] = tmpCategory + "," + tmpName + "," + tmpDirection + "," + tmpPositionX + "," + tmpPositionY + "," + tmpPositionZ;
			}
		}

		// Records are joined with '|' while the fields inside a record use commas, following the
		// layout noted above.
		string tmp = string.Join("|", temp);
		PlayerPrefs.SetString(key, tmp);
	}
}
