// The other part of BraroRa.Lang, missing from the source and written from Lang.cs: the sheets it reads and the
// two run-time containers it fills but never creates. No caller asks for a translated text or a loading
// message, so both sheets are empty (the key column and the nine languages); the curse list is the game's own
// word list (IdInputManager.checkString).
namespace BraroRa {
	public partial class Lang {
		static Lang() {
			sLangs = new string[0, 10];
			sLoadingMessages = new string[0, 10];
			sCurseList = new string[] { "fuck", "beach", "dick" };
			cLoadingMessages_ = new System.Collections.Generic.Queue<string>();
			cFilterList_ = new System.Collections.Generic.Dictionary<int, string>();
		}
	}
}
