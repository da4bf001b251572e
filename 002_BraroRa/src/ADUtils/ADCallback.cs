// The game's ADUtils.ADCallback, missing from the source and written from its caller (UnityAdsManager):
// told whether the rewarded ad was watched to the end.
namespace ADUtils
{
	public delegate void ADCallback(bool finished);
}
