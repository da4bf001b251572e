/*
 * Holds the game's localization state. An integer language index picks a column from string tables
 * whose column 0 holds the key; from it the code builds a key-to-text dictionary,
 * language-suffixed file names for sprites, and a rotating queue of loading messages. It also
 * masks listed curse words with asterisks. Every Initialize overload ends in the int overload,
 * which stores the language and rebuilds the dictionary, so sLangs must be filled before any
 * Initialize call.
 */
using System.Collections.Generic;

namespace BraroRa {
	//언어 타입
	public enum ELanguageType {
		English = 1,
		Korean,
		Japanese,
		Chinese,
		German,
		Spain,
		Russian,
		Thai,
		Indonesia,
	}
	
	public partial class Lang {
		//언어번역 표
		static Dictionary<string, string> cLangs_ = null;
		
		//언어번역에 사용되는 런타임시트
		static Dictionary<string, int> cLangCodes_ = null;
		/// <summary>
		/// Each row holds a key in column 0, and the text for language n sits in column n, so
		/// English (1) reads column 1.
		/// </summary>
		static string[,] sLangs = null;
		
		//로딩중 문구 (StoryView, BattleView에서 쓴다)
		static string[,] sLoadingMessages = null;

		//현재언어
		static int iCurrentLanguage = (int)ELanguageType.Korean;
		
		//로딩메시지를 담는 QUEUE
		static Queue<string> cLoadingMessages_ = null;

		//욕필터 런타임 리스트
		static Dictionary<int, string> cFilterList_ = null;
		static string[] sCurseList = null;
		
		public static int GetCurLang() {
			return iCurrentLanguage;
		}
		
		//현재언어를 시스템 언어로 설정
		public static void Initialize() {
			//인게임은 영어&한국말만 쓴다.
			int iLang = 1;
			// Only English and Korean are mapped; every other system language falls back to
			// English.
			switch (UnityEngine.Application.systemLanguage) {
			case UnityEngine.SystemLanguage.English :
				iLang = (int)ELanguageType.English;
				break;
			case UnityEngine.SystemLanguage.Korean :
				iLang = (int)ELanguageType.Korean;
				break;
			default :
				iLang = (int)ELanguageType.English;
				break;
			}
			
			Initialize(iLang);
		}
		
		//특정 언어코드를 받아서 실행
		public static void Initialize(string sLangCode) {
			int iLang = (int)ELanguageType.English;
			// Any code not listed, including null, falls to the default English.
			switch (sLangCode) {
			case "eng" :
				iLang = (int)ELanguageType.English;
				break;
			case "kor":
				iLang = (int)ELanguageType.Korean;
				break;
			case "jpn":
				iLang = (int)ELanguageType.Japanese;
				break;
			case "cn":
				iLang = (int)ELanguageType.Chinese;
				break;
			case "ge":
				iLang = (int)ELanguageType.German;
				break;
			case "es":
				iLang = (int)ELanguageType.Spain;
				break;
			case "ru":
				iLang = (int)ELanguageType.Russian;
				break;
			case "th":
				iLang = (int)ELanguageType.Thai;
				break;
			case "in":
			        iLang = (int)ELanguageType.Indonesia;
				break;
			default :
				iLang = (int)ELanguageType.English;
				break;
			}
			
			Initialize(iLang);
		}
		
		//특정 언어코드를 받아서 실행
		public static void Initialize(int iLangCode) {
			// The value is not range-checked; it is used directly as a column index and array
			// index.
			iCurrentLanguage = iLangCode;
			InitializeLangTable();
		}
		
		public static string LangStr() {
			string[] langStr = new string[10] {
				"_", "eng", "kor", "jp", "cn",
				"ge", "es", "ru", "th", "in"
			};
			// Index 0 is padding because the enum starts at 1; Korean (2) returns "kor".
			return langStr[iCurrentLanguage];
		}
		
		public static void InitializeLangTable() {
			// A new dictionary is built on each call, so switching language drops the previous
			// entries.
			cLangs_ = new Dictionary<string, string>();
			
			//언어번역정보를 넣어주자
			for (int i = 0; i < sLangs.GetLength(0); ++i) {
				string key = sLangs[i,0];
				string val = sLangs[i,iCurrentLanguage];
				// A duplicate key makes Add throw; the error is logged and the first value is
				// kept.
				try {
					cLangs_.Add(key, val);
				} catch (System.Exception ex) {
					GalsafenDebug.Log(ex.ToString() + "/" + key);
				}
			}
		}

		public static string Get(string sKey) {
			// A missing key throws KeyNotFoundException instead of returning a default.
			return cLangs_[sKey];
		}

		public static string GetFileName(string sPrefix, string sSuffix = "") {
			string[] sLangStr = new string[10] {
				"_", "_en", "_kr", "_jp",  "_cn",
				"_ge", "_es", "_ru", "_th", "_id"
			};
			
			// Example: GetFileName("title", ".png") with Korean selected gives "title_kr.png".
			string sFileName = sPrefix + sLangStr[iCurrentLanguage] + sSuffix;
			return sFileName;
		}
		
		public static void InitializeLoadingMessage(bool bNoad) {
			// The queue is cleared first so repeated calls do not duplicate messages.
			cLoadingMessages_.Clear();
			
			//로딩메시지를 넣어주자.
			for (int i = 0; i < sLoadingMessages.GetLength(0); ++i) {
				string id = sLoadingMessages[i,0];
				string message = sLoadingMessages[i, iCurrentLanguage];

				//노광고일 때 광고고지 문구는 추가하지 않는다.
				if (bNoad && id == "AD") {
					continue;
				}

				cLoadingMessages_.Enqueue(message);
			}
		}
		
		//이미지형 언어를 언어에 따라서 바꾸는 코드
		public static void ChangeTextImage(string fileName, tk2dSprite sprite) {
			fileName = GetFileName(fileName);
			// The code treats a result of -1 as sprite not found.
			int sprite_id = sprite.Collection.GetSpriteIdByName(fileName, -1);
			
			if (sprite_id == -1) {
				GalsafenDebug.Log(string.Format("[{0}] can't find sprite [{1}]", sprite.gameObject.name, fileName));
				return;
			}

			sprite.spriteId = sprite_id;
		}
		
		public static string GetLoadingMessage() {
			if (cLoadingMessages_.Count == 0) {
				return string.Empty;
			}
			
			//Queue에서 LoadingMessage를 사용하고 재사용할 수 있도록 다시 enqueue해주자.
			string sData = cLoadingMessages_.Dequeue();
			// The message is put back at the tail, so the queue cycles: with A, B, C it returns A
			// and leaves B, C, A.
			cLoadingMessages_.Enqueue(sData);
			return sData;
		}

		// 욕을 찾으면 *로 바꿔주고 true 없으면 false
		public static bool CheckCurse(ref string sText) {
			bool bCurse = false;
			foreach (var curse in sCurseList) {
				var n = sText.IndexOf(curse, System.StringComparison.OrdinalIgnoreCase);
				while (n >= 0) {
					bCurse = true;
					sText = ChangeCurse(sText, curse, n);
					// The search restarts from the start of the masked text until no occurrence of
					// this curse is left.
					n = sText.IndexOf(curse, System.StringComparison.OrdinalIgnoreCase);
				}
			}

			return bCurse;
		}

		// 욕을 *로 바꿔준다.
		private static string ChangeCurse(string sText, string sCurse, int iStartIndex) {
			var iLen = sCurse.Length;
			
			// Asterisk strings are cached by length so each length is built only once.
			if(!cFilterList_.ContainsKey(iLen)) {
				var shStr = new System.Text.StringBuilder(32);
				for(int i = 0; i < iLen; ++i) {
					shStr.Append("*");
				}
				cFilterList_.Add(iLen, shStr.ToString());
			}

			// The mask has the same length as the curse, so the text length and later indices do
			// not change.
			sText = sText.Remove(iStartIndex, iLen);
			sText = sText.Insert(iStartIndex, cFilterList_[iLen]);
			
			return sText;
		}
	}
}
