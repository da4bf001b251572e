// The game's SecureDataType, missing from the source and written from its caller (BraroRa/SecureData.cs):
// a slot of SecureData; eRuby is slot 0, eMoney slot 1 (the money SecureData saves beside the ruby).
namespace BraroRa
{
	public enum SecureDataType
	{
		eRuby,
		eMoney
	}
}
