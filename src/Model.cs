using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Mono.Xml;

/// <summary>
/// 게임 진행에 필요한 정보를 관리하는 클래스
/// </summary>
public class GameConfig {
	public static Action<string> ItemReceiveAction;

	/// <summary>
	/// 아이템 단어
	/// </summary>
	public static string ITEM_SWIPE = "ITEM_SWIPE";
	public static string ITEM_BOMB = "ITEM_BOMB";
	public static string ITEM_TIME = "ITEM_TIME";
	public static string ITEM_MAGNET = "ITEM_MAGNET";

	public static float GAME_TIME_SEC = 60f;
	public static int COMBO_MAX = 9;
	public static int CELL_SCORE = 100;

	public static string ITEM_LETTER_BOMB = "!";
	public static string ITEM_LETTER_BROOM = "@";
	public static string ITEM_LETTER_TIME = "#";
	public static string ITEM_LETTER_MAGNET = "%";
	public static string ITEM_LETTER_COIN = "$";


	/// <summary>
	/// 푼 단어 길이 순서
	/// </summary>
	public static List<int> LENGTH_MAP = new List<int>();

	/// <summary>
	/// 획득한 아이템 목록
	/// </summary>
	public static List<string> BonusItem = new List<string>();

	/// <summary>
	/// 라운드 별 단어를 저장하는 리스트
	/// </summary>
	static List<string> WordGenList = new List<string>();
	static Hashtable LetterCollect = new Hashtable();

	public static float FEVER_BONUS = 1.15f;
	public static int FEVER_COUNT = 15;
	public static int LITTLE_FEVER = 10;
	/// 글자 중 몇퍼센트 바꿀건지
	public static float WORD_SHUFFLE_PER = 0.85f;

	public static int Score = 0;
	static int round = 0;

	static int CoinDuration = 5;

	/// <summary>
	/// 현재 콤보
	/// </summary>
	public static int Combo = 0;

	/// <summary>
	/// 아이템 상점에 사용될 설명 데이터
	/// </summary>
	static Hashtable ShopPriceData = new Hashtable();
	/// <summary>
	/// 각 단어 리스트는 word.xml에서 불러온다
	/// </summary>
	static Hashtable WordDataList = new Hashtable();

	/// <summary>
	/// 게임을 새로 시작하거나 진행되는 동안 설정 바둑이 있을 경우 사용되는 함수
	/// </summary>
	public static void Init() {
		GameDataParse.i.Start();
		ResetWords();

		// Init rebuilds every round-scoped table, so it can be called again to start a fresh game
		// without leftovers from the last one.
		LENGTH_MAP = new List<int>();

		List<string> LENGTH_MAP_STR = new List<string>();
		// Parsed into LENGTH_MAP; entry N is the word length for round N, and GetLength falls back
		// to 11 once a round index runs past these 33 entries.
		LENGTH_MAP_STR.AddRange("3,3,3,3,3,5,5,5,5,5,5,5,5,5,5,5,5,5,9,9,5,5,5,9,9,9,9,9,5,9,9,9,11".Split(new char[] { ',' }));
		foreach (string n in LENGTH_MAP_STR) {
			LENGTH_MAP.Add(int.Parse(n));
		}


		BonusItem = new List<string>();
		LetterCollect = new Hashtable();
		// Only these four keys are collected from letters; an item whose GameData.GetCurrentNum is
		// -1 gets no entry, and AddSafe then ignores its letters.
		string[] itemKeyArr = { GameData.KEY_BROOM, GameData.KEY_BOMB, GameData.KEY_MAGNET, GameData.KEY_CLOCK };
		foreach (string itemKey in itemKeyArr) {
			int currentNum = GameData.GetCurrentNum(itemKey);
			// 현재 수집해야 하는 숫자 설정
			if (currentNum > -1) {
				// The "_TARGET" entry holds how many letters must be collected before the item is
				// granted; the bare key holds the running count.
				LetterCollect[itemKey + "_TARGET"] = currentNum;
				LetterCollect[itemKey] = 0;
			}
		}
		Combo = 0;
		Score = 0;
		round = 0;
	}
	/// <summary>
	/// 길이에따른 가로칸 몇개인지 결정하는 함수
	/// </summary>
	/// <returns>가로 칸수</returns>
	/// <param name="strLength">문자열 길이</param>
	public static int GetCols(int strLength) {
		if (strLength < 4) {
			return 2;
		} else if (strLength < 9) {
			return 3;
		} else {
			return 4;
		}
	}

	public static void GenerateWords() {
		WordGenList = new List<string>();
		// Fills 80 rounds up front; GetWordOnRound and GetNextWord index this list by round, so
		// they throw once round reaches 80 or if this was never called.
		for (int i = 0; i < 80; i++) {
			int wordLen = GetLength(i);
			string word = GetWord(wordLen);
			WordGenList.Add(word);
		}
	}

	public static string GetWordOnRound() {
		string word = WordGenList[round];
		// Round advances only here; GetNextWord peeks at the same slot without moving it.
		round++;
		return word;
	}

	public static void CheckNextCoin() {
		// Uses the already advanced round, so with CoinDuration 5 a coin is queued after rounds 5,
		// 10, 15, and also at round 0 if called before any word is taken.
		if (round % CoinDuration == 0) {
			BonusItem.Add(ITEM_LETTER_COIN);
		}
	}


	public static string GetNextWord() {
		return WordGenList[round];
	}

	/// <summary>
	/// 길이 별 가지고 있는 단어 리스트들로 부터 임의의 단어를 받아옴
	/// </summary>
	public static string GetWord(int len) {
		// Returns null for a length with no entry loaded from the word file, and then the call
		// below throws.
		WordData wordData = GetWordData(len);
		return wordData.GetRandomWord();
	}

	/// <summary>
	/// 길이 별 보기를 생성하는 함수
	/// </summary>
	public static string GetOptionWord(string input, int num) {
		// Returns no options when none are asked for, before any list is built.
		if (num == 0) {
			return string.Empty;
		}
		int i = 0;
		string letter = string.Empty;
		List<string> exceptChars = new List<string>();
		string options = string.Empty;
		List<string> arr = new List<string>();

		//입력 예외 문자열 스트링을 리스트 형식으로 바꿈
		exceptChars = StringToList(input);
		// Walks code points 65 to 90, the uppercase Latin letters, leaving out any letter already
		// in the input.
		i = 65; // A
		while (i <= 90) {
			letter = char.ConvertFromUtf32(i);
			letter = letter.ToUpper();
			if (exceptChars.IndexOf(letter) == -1) {
				//예외 리스트에 없을 경우 보기 리스트에 넣음
				arr.Add(letter);
			}
			i++;
		}
		//보기 리스트를 섞음
		arr = ShuffleList(arr);
		//원하는 숫자만큼 보기를 만듬
		i = 0;
		// num must not exceed 26 minus the distinct letters excluded, or arr[i] throws.
		while (i < num) {
			options += arr[i];
			i++;
		}
		return options;
	}

	/// <summary>
	/// 리스트 셔플
	/// </summary>
	/// <returns>The list.</returns>
	/// <param name="input">Input.</param>
	public static List<string> ShuffleList(List<string> input) {
		List<string> ret = new List<string>();
		// Consumes the caller's list; it is empty when this returns.
		while (input.Count > 0) {
			int index = RandomIndex(input);
			string c = input[index];
			ret.Add(c);
			input.RemoveAt(index);
		}
		return ret;
	}

	/// <summary>
	/// 리스트의 인덱스를 랜덤으로 리턴
	/// </summary>
	/// <returns>The index.</returns>
	/// <param name="arr">Arr.</param>
	static int RandomIndex(List<string> arr) {
		// Draws from 1000 buckets, so for counts that do not divide 1000 the low indices come up
		// slightly more often; throws on an empty list.
		return Mathf.FloorToInt(UnityEngine.Random.value * 1000) % arr.Count;
	}

	/// <summary>
	/// 문자열을 리스트 형식으로 바꿔주는 함수
	/// </summary>
	public static List<string> StringToList(string input) {
		string c = string.Empty;
		input = input.ToUpper();
		List<string> ret = new List<string>();
		for (int i = 0; i < input.Length; i++) {
			c = input[i] + "";
			ret.Add(c);
		}
		return ret;
	}

	/// <summary>
	/// 현재 스테이지에 나오는 단어 길이 얻기
	/// </summary>
	/// <returns>The length.</returns>
	public static int GetLength(int round) {
		if (round < GameConfig.LENGTH_MAP.Count) {
			return GameConfig.LENGTH_MAP[round];
		}
		return 11;
	}
	/// <summary>
	/// 현재 길이에따라 보일 단어의 퍼센티지 결정하는 함수
	/// </summary>
	/// <returns>The shuffle percent.</returns>
	/// <param name="length">Length.</param>
	public static float GetShufflePercent(int length) {
		if (length < 5) {
			return 1f;
		} else if (length < 10) {
			return 0.9f;
		} else {
			return 0.8f;
		}
	}

	/// <summary>
	/// 각 칸의 점수를 계산하여 리턴하는 함수
	/// </summary>
	public static int GetCellScore(int combo, int baseScore) {
		// cmbR and tScore are computed but never used in the result.
		float cmbR = UnityEngine.Random.Range((float)combo, (float)COMBO_MAX);
		int tScore = UnityEngine.Mathf.RoundToInt(cmbR);
		//원래 콤보에 따른 카운팅 변화값
		float rCombo = UnityEngine.Mathf.Min(combo, 14);
		// Example: combo 5 gives 100 * tan(0.5) / 2, about 27, so the cell scores 127; combo 0
		// adds nothing.
		int tCombo = UnityEngine.Mathf.RoundToInt(CELL_SCORE * UnityEngine.Mathf.Tan(rCombo / 10) / 2f);
		return CELL_SCORE + tCombo;
	}

	public static int GetCellScore(int combo) {
		return GetCellScore(combo, CELL_SCORE);
	}

	/// <summary>
	/// 글자를 처리하는 로직
	/// </summary>
	public static void AddLetter(string letter) {
		letter = letter.ToUpper();
		// Letters map to items by alphabet range; any non-letter just scores. Throws on an empty
		// string.
		if ("ABCDEFG".IndexOf(letter[0]) > -1) {
			//빗자루 key
			AddSafe(GameData.KEY_BROOM);
		} else if ("HIJKLMN".IndexOf(letter[0]) > -1) {
			//o 폭탄
			AddSafe(GameData.KEY_BOMB);
		} else if ("OPQRST".IndexOf(letter[0]) > -1) {
			//l 자석
			AddSafe(GameData.KEY_MAGNET);
		} else if ("UVWXYZ".IndexOf(letter[0]) > -1) {
			//s 시계
			AddSafe(GameData.KEY_CLOCK);
		}
		Score += GetCellScore(Combo);
	}

	/// <summary>
	/// 셀 선택된 것에 대한 아이템 파악 문자열 덧셈 방지. 문자열 프로퍼티를 정수로 바꾼상태에서 넘긴다
	/// </summary>
	static void AddSafe(string itemKey) {
		// Without auto spawn the count only fills up to the target and stops there; nothing is
		// granted.
		if (!GameData.AutoSpawn) {
			AddSafeManual(itemKey);
			return;
		}
		if (LetterCollect[itemKey] != null) {
			int i = (int)LetterCollect[itemKey];
			i++;
			// Equality test, so a count pushed past the target some other way never triggers
			// again.
			if (i == (int)LetterCollect[itemKey + "_TARGET"]) {
				//수집했을 경우
				i = 0;
				AddItem(itemKey);
				SoundManager.i.PlaySfx(SoundManager.BAR_FILL_UP);
				if (ItemReceiveAction != null) {
					ItemReceiveAction(itemKey);
				}
			}
			LetterCollect[itemKey] = i;
		}
	}

	static void AddSafeManual(string itemKey) {
		if (LetterCollect[itemKey] != null) {
			int i = (int)LetterCollect[itemKey];
			i++;
			if (i >= (int)LetterCollect[itemKey + "_TARGET"]) {
				i = (int)LetterCollect[itemKey + "_TARGET"];
			}
			LetterCollect[itemKey] = i;
		}
	}

	static void AddItem(string itemKey) {
		if (itemKey == GameData.KEY_BROOM) {
			BonusItem.Add(ITEM_LETTER_BROOM);
		} else if (itemKey == GameData.KEY_BOMB) {
			BonusItem.Add(ITEM_LETTER_BOMB);
		} else if (itemKey == GameData.KEY_MAGNET) {
			BonusItem.Add(ITEM_LETTER_MAGNET);
		} else if (itemKey == GameData.KEY_CLOCK) {
			BonusItem.Add(ITEM_LETTER_TIME);
		} else if (itemKey == GameData.KEY_COIN) {
			BonusItem.Add(ITEM_LETTER_COIN);
		}
	}
	/// <summary>
	/// 셀 아이템 아이콘 리셋.
	/// </summary>
	public static void ResetItem( string itemKey ) {
		if (LetterCollect[itemKey] != null) {
			LetterCollect[itemKey] = 0;
		}
	}
	/// <summary>
	/// 현재 카운트 배출할 때 사용.
	/// </summary>
	public static int GetCurrentValue( string itemKey ) {
		if (LetterCollect[itemKey] != null) {
			return (int)LetterCollect[itemKey];
		}
		return 0;
	}

	/// <summary>
	/// 아이템 상점 세부정보 데이터 삽입
	/// </summary>
	public static void AddItemData(ItemData data) {
		ShopPriceData[data.itemKey] = data;
	}

	/// <summary>
	/// 길이 별 단어 리스트 데이터 삽입
	/// </summary>
	public static void AddWordData(WordData data) {
		// A later word element with the same length replaces the earlier list.
		WordDataList[data.len] = data;
	}

	/// <summary>
	/// 아이템 키별 ItemData 불러오기
	/// </summary>
	public static ItemData GetItemData(string key) {
		return (ItemData)ShopPriceData[key];
	}

	/// <summary>
	/// 길이 별 해당하는 단어 리스트 WordData 불러오기
	/// </summary>
	public static WordData GetWordData(int len) {
		return (WordData)WordDataList[len];
	}

	public static void ResetWords() {
		foreach(DictionaryEntry entry in WordDataList) {
			WordData wData = (WordData)entry.Value;
			wData.Reset();
		}
	}
}

/// <summary>
/// 아이템 상점의 각 아이템 리스트와 세부정보를 파싱 -> xml 저장
/// </summary>
public class GameDataParse {
	private static GameDataParse _instance;
	public bool isLoaded = false;
	/// <summary>
	/// 단순하게 인스턴스를 return 하도록 한다
	/// </summary>
	public static GameDataParse i {
		get {
			if (_instance == null) {
				_instance = new GameDataParse();
			}
			return _instance;
		}
	}

	/// <summary>
	/// 앱이 처음 시작할때 실행될 것만 불러온다
	/// 메모리 최적화
	/// </summary>
	public bool FirstInit() {
		// Returns true when data was already loaded, false when this call loaded it.
		if (isLoaded) {
			return true;
		}
		LoadXml();
		isLoaded = true;
		return false;
	}

	public void Start() {
		if (isLoaded) {
			return;
		}
		LoadXml();
		isLoaded = true;
	}

	/// <summary>
	/// shopconfig.xml 파일을 로드해 GameConfig에 파싱한 데이터를 담는다
	/// </summary>
	void LoadXml() {

		SmallXmlParser parser = new SmallXmlParser();
		ShopHandler handler = new ShopHandler();
		// Both resources are loaded from Resources; a missing asset leaves asset null and the next
		// line throws.
		TextAsset asset = Resources.Load("shopconfig") as TextAsset;
		MemoryStream stream = new MemoryStream(asset.bytes);
		TextReader reader = new StreamReader(stream, true);
		parser.Parse(reader, handler);
		//===============================================
		//=================다시 읽어오는 중
		//===============================================
		SmallXmlParser parser2 = new SmallXmlParser();
		WordHandler handler2 = new WordHandler();
		TextAsset asset2 = Resources.Load("wordz") as TextAsset;
		MemoryStream stream2 = new MemoryStream(asset2.bytes);
		TextReader reader2 = new StreamReader(stream2, true);
		parser2.Parse(reader2, handler2);
	}

	/// <summary>
	/// 상점 데이터 핸들러
	/// </summary>
	class ShopHandler : SmallXmlParser.IContentHandler {
		private ItemData data;
		public void OnStartParsing(SmallXmlParser parse) {
		}

		public void OnEndParsing(SmallXmlParser parse) {
		}

		public void OnStartElement(string name, SmallXmlParser.IAttrList attrs) {
			if (name == "item") {
				data = new ItemData();
				for (int i = 0; i < attrs.Names.Length; i++) {
					string attribute = attrs.Names[i];
					string val = attrs.Values[i];
					if (attribute == "name") {
						data.itemKey = val;
					} else if (attribute == "unlockprice") {
						data.unlockPrice = int.Parse(val);
					} else if (attribute == "desc") {
						data.description = val;
					} else if (attribute == "shopdesc") {
						data.shopDescription = val;
					}
				}
			} else {
				/// itemlevel 처리
				ItemPriceData itemPriceData = new ItemPriceData();
				for (int i = 0; i < attrs.Names.Length; i++) {
					string attribute = attrs.Names[i];
					string val = attrs.Values[i];
					if (attribute == "level") {
						itemPriceData.level = int.Parse(val);
					} else if (attribute == "price") {
						itemPriceData.price = int.Parse(val);
					} else if (attribute == "value") {
						itemPriceData.value = int.Parse(val);
					}
				}
				if (data != null) {
					data.addPriceData(itemPriceData);
				}
			}
		}

		public void OnEndElement(string name) {
			if (name == "item") {
				// Items with the same name replace earlier ones in the shop table.
				GameConfig.AddItemData(data);
			}
		}

		public void OnChars(string s) {
		}

		public void OnIgnorableWhitespace(string s) {
		}

		public void OnProcessingInstruction(string name, string text) {
		}
	}
	class WordHandler : SmallXmlParser.IContentHandler {
		private WordData wordData;
		public void OnStartParsing(SmallXmlParser parse) {
		}

		public void OnEndParsing(SmallXmlParser parse) {
		}

		public void OnStartElement(string name, SmallXmlParser.IAttrList attrs) {
			if (name == "word") {
				wordData = new WordData();
				for (int i = 0; i < attrs.Names.Length; i++) {
					string attribute = attrs.Names[i];
					string val = attrs.Values[i];
					// Every attribute value is parsed as the length, so the last one wins.
					wordData.len = int.Parse(val);
				}
			}
		}

		public void OnEndElement(string name) {
			if (name == "word") {
				GameConfig.AddWordData(wordData);
			}
		}

		public void OnChars(string s) {
			// Called for text anywhere in the file; text outside a word element before the first
			// one throws on the null wordData.
			wordData.ParseRaw(s);
		}

		public void OnIgnorableWhitespace(string s) {
		}

		public void OnProcessingInstruction(string name, string text) {
		}

	}
}

/// <summary>
/// 상점에 필요한 아이템 정보
/// </summary>
public class ItemData {
	/// <summary>
	/// 각 아이템의 이름
	/// </summary>
	public string itemKey;
	/// <summary>
	/// 레벨 1을 해제하기 위한 퍼즐 스테이지
	/// </summary>
	public int unlockPrice = 0;
	/// <summary>
	/// 상세 설명 (팝업)
	/// </summary>
	public string description;
	/// <summary>
	/// 업그레이드 설명
	/// </summary>
	public string shopDescription;

	/// <summary>
	/// 이 아이템의 지불 금액 데이터
	/// </summary>
	public Hashtable itemPriceDataList = new Hashtable();

	public void addPriceData(ItemPriceData priceData) {
		int level = priceData.level;
		// One entry per level; a duplicate level replaces the earlier price row.
		itemPriceDataList[level] = priceData;
	}

	public int GetValue(int level) {
		//레벨은 1부터 시작
		if (itemPriceDataList[level] == null) {
			return -1;
		}
		ItemPriceData itemPriceData = (ItemPriceData)itemPriceDataList[level];
		return itemPriceData.value;
	}

	/// <summary>
	/// 현재 레벨에서 다음 레벨 구입에 필요한 가격을 돌려줌. 만일 최대 레벨 뎁스 초과시 -1 리턴
	/// </summary>
	public int GetUpgradePrice(int level) {
		//레벨은 1부터 시작
		if (itemPriceDataList[level] == null) {
			return -1;
		}
		ItemPriceData itemPriceData = (ItemPriceData)itemPriceDataList[level];
		return itemPriceData.price;
	}
}

/// <summary>
/// One level row of an item in shopconfig: the price of that level and how many letters charge the item.
/// </summary>
public class ItemPriceData {
	public int level;
	public int price;
	public int value;
}
