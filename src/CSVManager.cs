/*
 * Keeps the game's text tables (names, room interior and six shop categories) as lists of raw CSV
 * lines, plus a few server-driven flags. Awake fills every list from the PlayerPrefs copy, or from
 * the bundled Resources text when no copy exists. If the network is reachable, Start then launches
 * coroutines that download newer tables, flags, ad numbers and the news number. Each key string
 * ties together a server URL, a prefs entry, a Resources path and a list, so the three loaders
 * agree on which text belongs where. GetText and FindNamePriceFromAssetName read fields out of
 * these lines by comma column index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// CSV形式のテキストを読み込んで保管するクラス
/// </summary>
public class CSVManager : SingletonMonoBehaviour<CSVManager>
{
	/// <summary>
	/// Starts false; CheckServer switches it to true only when the server file parses to 1, and no
	/// shown code sets it back.
	/// </summary>
	[ReadOnly]public bool isAmazonServer;
	/// <summary>
	/// Set to true only by CheckEnableInAppPurchase when the per-version file parses to 1.
	/// </summary>
	[ReadOnly]public bool isEnableInAppPurchase;
	/// <summary>
	/// Set to true by either EveryPlay check when its file parses to 1; a failed or zero result
	/// leaves it as it was.
	/// </summary>
	[ReadOnly]public bool isEnableEveryPlay;

    /// <summary>
    /// Each URL is paired in CheckWWWCSV with a prefs key and the list beside it; the key also
    /// picks the Resources fallback, so a new table needs all four added together.
    /// </summary>
    string URL_Name = AssetBundleManager.MivanixServerPath + "CSV/Name.csv";
    /// <summary>
    /// Each entry is one raw CSV line with blank lines dropped; fields are split out later on
    /// demand.
    /// </summary>
    public List<string> nameList = new List<string>();
    string URL_Room_Interior = AssetBundleManager.MivanixServerPath + "CSV/Room_Interior.csv";
    public List<string> roomInteriorList = new List<string>();

    string URL_Shop_Table = AssetBundleManager.MivanixServerPath + "CSV/Shop_Table.csv";
    public List<string> shopTableList = new List<string>();
    string URL_Shop_Chair = AssetBundleManager.MivanixServerPath + "CSV/Shop_Chair.csv";
    public List<string> shopChairList = new List<string>();
    string URL_Shop_Bed = AssetBundleManager.MivanixServerPath + "CSV/Shop_Bed.csv";
    public List<string> shopBedList = new List<string>();
    string URL_Shop_Other = AssetBundleManager.MivanixServerPath + "CSV/Shop_Other.csv";
    public List<string> shopOtherList = new List<string>();
    string URL_Shop_Wall = AssetBundleManager.MivanixServerPath + "CSV/Shop_Wall.csv";
    public List<string> shopWallList = new List<string>();
    string URL_Shop_Floor = AssetBundleManager.MivanixServerPath + "CSV/Shop_Floor.csv";
    public List<string> shopFloorList = new List<string>();

	/// <summary>
	/// Static, so it outlives scene loads and marks that a surviving instance already exists.
	/// </summary>
	private static bool created = false;

    void Awake()
    {
        // A second copy, for example from reloading the scene that holds this object, destroys
        // itself so the lists are loaded only once.
        if(created)
        {
            Destroy(this.gameObject);
        }
        else
        {
            created = true;
            DontDestroyOnLoad(this.gameObject);
            // Loading in Awake gives the lists local data before Start begins any download.
            GetResourceCSV();
        }
    }
	
    void Start()
    {
        // Without reachability, no network coroutine runs and the Awake data stays in use.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
			DebugManager.Log("ネットワーク接続可");
	        // These coroutines run side by side, and their results can arrive in any order.
	        StartCoroutine(CheckServer());
			StartCoroutine(CheckAdNo());
			StartCoroutine(CheckNewInfo());
			StartCoroutine(CheckEnableEveryPlay_Android());
	        CSVManager.Instance.CheckWWWCSV(); // csvManagerの情報をオンラインに同期させる
        }
        else
        {
            DebugManager.Log("ネットワーク接続されていない");
        }
    }
	
	/// <summary>
	/// サーバーを判定
	/// </summary>
	/// <returns>IEnumerator.</returns>
	IEnumerator CheckServer()
	{
		string csvFile = "CSV/Server.csv";
		
		using (WWW www = new WWW(AssetBundleManager.MivanixServerPath + csvFile))
		{
			yield return www;
			
			if (www.error == null)
			{
				// The whole reply must be an integer; for example "1" sets the flag and "0" leaves
				// it unchanged.
				int isAmazon = int.Parse(www.text);

				if (isAmazon == 1)
				{
					// Amazon
					isAmazonServer = true;
				}
			}
		}
	}
	
	/// <summary>
	/// 広告番号(admob)を判定
	/// </summary>
	/// <returns>IEnumerator.</returns>
	IEnumerator CheckAdNo()
	{
	
		string csvFilePath = "CSV/Ad.csv";
		// The reassignment means the request always goes to Ad_Android.csv.
		csvFilePath = "CSV/Ad_Android.csv";
			
		using (WWW www = new WWW(AssetBundleManager.MivanixServerPath + csvFilePath))
		{
			yield return www;
	
			if (www.error == null)
			{
				// On the first run the text is only stored in prefs; the DataManager fields are
				// filled only when a later download differs from the stored copy.
				if (PlayerPrefs.HasKey("CSV_AD_NUMBER"))
				{
					if (www.text != PlayerPrefs.GetString("CSV_AD_NUMBER"))
					{
						DebugManager.Log("広告番号を更新" + www.text);
						PlayerPrefs.SetString("CSV_AD_NUMBER", www.text);
	                    // Each of the first four lines is read as "label,value", and the second
	                    // column goes to one DataManager field in line order (banner, smart
	                    // banner, interstitial, movie).
	                    string[] lines = PlayerPrefs.GetString("CSV_AD_NUMBER").Replace("\r\n", "\n").Split('\n');
	                    DataManager.Instance.ad_banner = lines[0].Split(',')[1];
	                    DataManager.Instance.ad_smartbanner = lines[1].Split(',')[1];
		                DataManager.Instance.ad_inters = lines[2].Split(',')[1];
		                DataManager.Instance.ad_movie = lines[3].Split(',')[1];
					}
					else
					{
						DebugManager.Log("広告番号に変更はありません" + www.text);
					}
				}
				else
				{
					PlayerPrefs.SetString("CSV_AD_NUMBER", www.text);
				}
			}

		}
	}
	
	/// <summary>
	/// 新着情報を判定
	/// </summary>
	/// <returns>IEnumerator.</returns>
	IEnumerator CheckNewInfo()
	{
		string csvFile = "CSV/NewInfo.csv";
		
		using (WWW www = new WWW(AssetBundleManager.MivanixServerPath + csvFile))
		{
			yield return www;
			
			if (www.error == null)
			{
				if (PlayerPrefs.HasKey("CSV_NEWINFO"))
				{
					// Comparing as integers means "5" and "05" count as the same news number; the
					// news view opens only when the number changes.
					if (int.Parse(www.text) != int.Parse(PlayerPrefs.GetString("CSV_NEWINFO")))
					{
						DebugManager.Log("新着を更新" + www.text);
						PlayerPrefs.SetString("CSV_NEWINFO", www.text);
						
						// The news view opens only while the Title scene is loaded; on other
						// scenes the new number is still saved, so it will not open later.
						if(Application.loadedLevelName == "Title")
						{
							WebViewManager.Instance.OpenNewInfo();
						}
					}
					else
					{
						DebugManager.Log("新着情報はありません" + www.text);
					}
				}
				else
				{
					PlayerPrefs.SetString("CSV_NEWINFO", www.text);
				}
			}
		}
	}
	#region IAP用
	/// <summary>
	/// iOS用アプリ内課金の有効設定を取得
	/// </summary>
	/// <returns>IEnumerator.</returns>
	IEnumerator CheckEnableInAppPurchase()
	{
		// The file name carries the iOS major version; for example version 9 requests
		// CSV/InAppPurchase/iOS9.csv, and 0 if the version could not be read.
		string csvFile = "CSV/InAppPurchase/iOS" + GetiOSVersion() + ".csv";
		
		using (WWW www = new WWW(AssetBundleManager.MivanixServerPath + csvFile))
		{
			yield return www;
			
			if (www.error == null)
			{
				int isEnaled = int.Parse(www.text);
				
				if (isEnaled == 1)
				{
					isEnableInAppPurchase = true;
				}
			}
		}
	}
	#endregion
	
	#region EveryPlay用
	/// <summary>
	/// iOS用EveryPlayデータを取得
	/// </summary>
	/// <returns>IEnumerator.</returns>
	IEnumerator CheckEnableEveryPlay()
	{
		string csvFile = "CSV/EveryPlay/iOS" + GetiOSVersion() + ".csv";
		
		using (WWW www = new WWW(AssetBundleManager.MivanixServerPath + csvFile))
		{
			yield return www;
			
			if (www.error == null)
			{
				int isEnaled = int.Parse(www.text);
			
				if (isEnaled == 1)
				{
					isEnableEveryPlay = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Android用EveryPlayデータを取得
	/// </summary>
	/// <returns>IEnumerator.</returns>
	IEnumerator CheckEnableEveryPlay_Android()
	{
		string csvFile = "CSV/EveryPlay/Android.csv";
		
		using (WWW www = new WWW(AssetBundleManager.MivanixServerPath + csvFile))
		{
			yield return www;
			
			if (www.error == null)
			{
				int isEnaled = int.Parse(www.text);
			
				if (isEnaled == 1)
				{
					isEnableEveryPlay = true;
				}
			}
		}
	}
	#endregion
	
	#region Application処理
	/// <summary>
	/// Example: "iPhone OS 9.3.2" becomes "9.3.2", then its first character "9" gives 9; a
	/// non-digit first character makes TryParse return 0.
	/// </summary>
	int GetiOSVersion()
	{
		string iOSVersion = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
		int version = 0;
		int.TryParse(iOSVersion.Substring(0, 1), out version);
		return version;
	}
	
	/// <summary>
	/// Keys here must match the keys used in CheckWWWCSV, because both read and write the same
	/// prefs entries.
	/// </summary>
	void GetResourceCSV()
	{		
		GetResourceList("CSV_NAME", nameList);
		
		GetResourceList("CSV_ROOM_INTERIOR", roomInteriorList);

		GetResourceList("CSV_SHOP_TABLE", shopTableList);
		GetResourceList("CSV_SHOP_CHAIR", shopChairList);
		GetResourceList("CSV_SHOP_BED", shopBedList);
		GetResourceList("CSV_SHOP_OTHER", shopOtherList);
		GetResourceList("CSV_SHOP_WALL", shopWallList);
		GetResourceList("CSV_SHOP_FLOOR", shopFloorList);
	}

	/// <summary>
	/// リソースフォルダからCSVテキストを取得する
	/// </summary>
	/// <param name="_key">Key.</param>
	/// <param name="_list">List.</param>
	void GetResourceList(string _key, List<string> _list)
	{
		// textData comes from the prefs copy when one is kept, else from the bundled resource.
		string textData = string.Empty;
		
		//保存されたPrefがない場合、リソースフォルダから取得
		if (!PlayerPrefs.HasKey(_key))
		{
			//Resourcesフォルダ内から読み込み
			TextAsset csv = null;

			// An unknown key leaves csv null, which leads to the error log, an empty textData and
			// an unchanged list.
			switch (_key)
			{
				case "CSV_NAME":
					csv = Resources.Load("CSV/Name") as TextAsset;
					break;

				case "CSV_ROOM_INTERIOR":
					csv = Resources.Load("CSV/Room_Interior") as TextAsset;
					break;

				case "CSV_SHOP_TABLE":
					csv = Resources.Load("CSV/Shop_Table") as TextAsset;
					break;
				case "CSV_SHOP_CHAIR":
					csv = Resources.Load("CSV/Shop_Chair") as TextAsset;
					break;
				case "CSV_SHOP_BED":
					csv = Resources.Load("CSV/Shop_Bed") as TextAsset;
					break;
				case "CSV_SHOP_OTHER":
					csv = Resources.Load("CSV/Shop_Other") as TextAsset;
					break;
				case "CSV_SHOP_WALL":
					csv = Resources.Load("CSV/Shop_Wall") as TextAsset;
					break;
				case "CSV_SHOP_FLOOR":
					csv = Resources.Load("CSV/Shop_Floor") as TextAsset;
					break;
			}

			//リソースフォルダから読み込み済みの場合PrefファイルにそのCSVテキストを保存する
			if (csv != null)
			{
				// The bundled text is cached under the same key, and later launches read it from there.
				PlayerPrefs.SetString(_key, csv.text);
				textData = csv.text;
				DebugManager.Log("【リソースフォルダ取得】[" + _key + "]  データがなかったので、リソースフォルダからテキストデータを取得しました\n" + textData);
			}
			else
			{
				DebugManager.LogError("リスースフォルダにテキストがありません");
			}
		}
		else
		{
			//保存されたPrefから取得
			textData = PlayerPrefs.GetString(_key);
		}

		// CRLF is folded to LF before splitting, and empty lines are skipped; for example
		// "a,b\r\n\r\nc,d\n" adds "a,b" and "c,d". The list is appended to, not cleared.
		if (textData != string.Empty)
		{
			string[] lines = textData.Replace("\r\n", "\n").Split('\n');
			
			foreach (string line in lines)
			{
				if (line == string.Empty) continue;
				_list.Add(line);
			}
		}
	}
	#endregion
	#region WWW処理
	/// <summary>
	/// Wwは通信を開始する処理
	/// </summary>
	public void CheckWWWCSV()
	{
		// リストの更新
		DebugManager.Log("CSVManagerのCSVアップデート確認(ネットにデータを問い合わせる)");
		
		// All eight downloads start in the same frame and finish on their own; each log line
		// prints the URL right away, not the result.
		StartCoroutine(GetWWWList(URL_Name, "CSV_NAME", nameList));
		DebugManager.Log(URL_Name);

		StartCoroutine(GetWWWList(URL_Room_Interior, "CSV_ROOM_INTERIOR", roomInteriorList));
		DebugManager.Log(URL_Room_Interior);
		
		StartCoroutine(GetWWWList(URL_Shop_Table, "CSV_SHOP_TABLE", shopTableList));
		DebugManager.Log(URL_Shop_Table);
		
		StartCoroutine(GetWWWList(URL_Shop_Chair, "CSV_SHOP_CHAIR", shopChairList));
		DebugManager.Log(URL_Shop_Chair);
		
		StartCoroutine(GetWWWList(URL_Shop_Bed, "CSV_SHOP_BED", shopBedList));
		DebugManager.Log(URL_Shop_Bed);
		
		StartCoroutine(GetWWWList(URL_Shop_Other, "CSV_SHOP_OTHER", shopOtherList));
		DebugManager.Log(URL_Shop_Other);
		
		StartCoroutine(GetWWWList(URL_Shop_Wall, "CSV_SHOP_WALL", shopWallList));
		DebugManager.Log(URL_Shop_Wall);
		
		StartCoroutine(GetWWWList(URL_Shop_Floor, "CSV_SHOP_FLOOR", shopFloorList));
		DebugManager.Log(URL_Shop_Floor);
	}
	
	/// <summary>
	/// インターネットからCSVテキストを取得する
	/// </summary>
	/// <returns>IEnumerator.</returns>
	/// <param name="_url">URL.</param>
	/// <param name="_key">Key.</param>
	/// <param name="_list">List.</param>
	IEnumerator GetWWWList(string _url, string _key, List<string> _list)
	{
		// Text comes from the download, else from the prefs copy, else from Resources, and
		// whichever succeeds becomes the list's new contents.
		using (WWW www = new WWW(_url))
		{
			yield return www;

			string textData = string.Empty;
			
			//ネット読み込みができた場合、PrefsファイルにそのCSVテキストを保存する
			if (www.error == null)
			{
				// The list is cleared only once replacement text is in hand, so a failed request
				// with no stored copy does not empty it here.
				_list.Clear();
				// Overwriting the prefs copy lets later launches, even offline, start from the
				// newest downloaded table in Awake.
				PlayerPrefs.SetString(_key, www.text);
				textData = www.text;
				DebugManager.Log("【ネット取得】[" + _url + "]  ネット接続成功、インテリアファイルを更新しました\n" + textData);
			}
			//読み込み・取得ができない場合かつ、保存されたPrefが存在する場合、Prefsからリストを取得
			else if (PlayerPrefs.HasKey(_key))
			{
				_list.Clear();
				textData = PlayerPrefs.GetString(_key);
				DebugManager.LogWarning("【PlayerPrefs取得】[" + _key + "]  ネットに繋がってなかったため、PlayerPrefsから取得したファイルのままです\n" + textData);
			}
			//保存されたPrefがない場合、リソースフォルダから取得
			else
			{
				//Resourcesフォルダ内から読み込み
				TextAsset csv = null;

				switch (_key)
				{
					case "CSV_NAME":
						csv = Resources.Load("CSV/Name") as TextAsset;
						break;

					case "CSV_ROOM_INTERIOR":
						csv = Resources.Load("CSV/Room_Interior") as TextAsset;
						break;

					case "CSV_SHOP_TABLE":
						csv = Resources.Load("CSV/Shop_Table") as TextAsset;
						break;
					case "CSV_SHOP_CHAIR":
						csv = Resources.Load("CSV/Shop_Chair") as TextAsset;
						break;
					case "CSV_SHOP_BED":
						csv = Resources.Load("CSV/Shop_Bed") as TextAsset;
						break;
					case "CSV_SHOP_OTHER":
						csv = Resources.Load("CSV/Shop_Other") as TextAsset;
						break;
					case "CSV_SHOP_WALL":
						csv = Resources.Load("CSV/Shop_Wall") as TextAsset;
						break;
					case "CSV_SHOP_FLOOR":
						csv = Resources.Load("CSV/Shop_Floor") as TextAsset;
						break;
				}

				//リソースフォルダから読み込み済みの場合PrefファイルにそのCSVテキストを保存する
				if (csv != null)
				{
					PlayerPrefs.SetString(_key, csv.text);
					textData = csv.text;
					DebugManager.Log("【リソースフォルダ取得】[" + _key + "]  データがなかったので、リソースフォルダからテキストデータを取得しました\n" + textData);
				}
				else
				{
					DebugManager.LogError("リスースフォルダにテキストがありません");
				}
			}

			// Same parsing as GetResourceList: line breaks normalised, blank lines dropped.
			if (textData != string.Empty)
			{
				// CSV から リストへ
				string[] lines = textData.Replace("\r\n", "\n").Split('\n');
				
				foreach (string line in lines)
				{
					if (line == string.Empty) continue;
					_list.Add(line);
				}
			}
		}
	}

	#endregion
	#region 取得処理
	
	/// <summary>
	/// Dumps the six shop lists and the name list through Debugger.List, for inspection only.
	/// </summary>
	public void CheckList()
	{
		Debugger.List<string>(shopTableList);
		Debugger.List<string>(shopChairList);
		Debugger.List<string>(shopBedList);
		Debugger.List<string>(shopOtherList);
		Debugger.List<string>(shopWallList);
		Debugger.List<string>(shopFloorList);
		
		Debugger.List<string>(nameList);
	}

	/// <summary>
	/// カテゴリーとID、区分を指定してテキストを取得
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="_category">カテゴリー.</param>
	/// <param name="_id">I.</param>
	/// <param name="_class">区分.</param>
	public string GetText(string _category, int _id, int _class)
	{
		// The category string picks which stored table to read; only the seven listed names map to
		// a table.
		List<string> list = new List<string>();
	
		switch (_category)
		{
			case "table":
				list = shopTableList;
				break;

			case "chair":
				list = shopChairList;
				break;
			
			case "bed":
				list = shopBedList;
				break;
			
			case "other":
				list = shopOtherList;
				break;
			
			case "wall":
				list = shopWallList;
				break;
			
			case "floor":
				list = shopFloorList;
				break;

			case "name":
				list = nameList;
				break;

			default:
				DebugManager.LogError("リストが存在しません");
				break;
		}

		// _id indexes the stored lines directly (0 is the first kept line) and _class picks the
		// comma field; for example line "x,y,z" with _class 1 gives "y". Out-of-range values
		// throw.
		string returnText = list[_id].Split(',')[_class];

		return returnText;
		
	}
	
	/// <summary>
	/// Returns {Japanese name, price, stock} as strings for the first row whose asset-name column
	/// equals _AssetName exactly.
	/// </summary>
	public string[] FindNamePriceFromAssetName(string _category, string _AssetName)
	{
		List<string> list = new List<string>();
		
		switch (_category)
		{
			case "table":
				list = shopTableList;
				break;
			
			case "chair":
				list = shopChairList;
				break;
			
			case "bed":
				list = shopBedList;
				break;
			
			case "other":
				list = shopOtherList;
				break;
			
			case "wall":
				list = shopWallList;
				break;
			
			case "floor":
				list = shopFloorList;
				break;

			case "name":
				list = nameList;
				break;

			default:
				DebugManager.LogError("リストが存在しません");
				break;
		}
		
		// The loop starts at index 1, so the first stored line of the table is never matched.
		string matchLine = string.Empty;
		
		// CSVの行をなめる
		for (int i = 1; i < list.Count; i++)
		{
			if (list[i] != string.Empty)
			{
				// もし引数のアセット名がCSVに含まれていたら、
				if (_AssetName == list[i].Split(',')[ASSETNAME])
				{
					matchLine = list[i];
					break;
				}
			}
		}
		
		// 最終行まで一致しない場合は廃番
		string[] returnList = new string[3];
		
		// With no match, a fixed fallback is returned: a discontinued-item label, price "4000" and
		// stock "0".
		if(matchLine == string.Empty)
		{
			returnList[0] = "廃番商品";
			returnList[1] = "4000";
			returnList[2] = "0";
		}
		else
		{
			// The matched line is split three times, once for each field: NAME_JA, PRICE and
			// STOCK.
			returnList[0] = matchLine.Split(',')[NAME_JA];
			returnList[1] = matchLine.Split(',')[PRICE];
			returnList[2] = matchLine.Split(',')[STOCK];
		}

		return returnList;
	}
	
	/// <summary>
	/// Column positions in a comma-split shop row: asset name 0, localized names 1–4, price 5,
	/// stock 6, level 7.
	/// </summary>
	public const int ASSETNAME	= 0;
	public const int NAME_JA	= 1;
	public const int NAME_EN	= 2;
	public const int NAME_TW	= 3;
	public const int NAME_CN	= 4;
	public const int PRICE		= 5;
	public const int STOCK		= 6;
	public const int LEVEL		= 7;

	#endregion
}
