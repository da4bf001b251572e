// The game's SecureDataType, missing from the source and written from its caller (BraroRa/SecureData.cs):
// a slot of SecureData; eRuby is slot 0.
namespace BraroRa
{
	public enum SecureDataType
	{
		eRuby
	}
}
