/*
 * Starts Umeng analytics once: the first UM object survives scene loads, and later copies destroy
 * themselves before reaching the analytics call.
 */
using UnityEngine;
using Umeng;

public class UM : MonoBehaviour
{
	public Channel channel;
	public string curChannelID;

	string[] channelID = {"AppStore", "TapTap", "GooglePlay", "Aplus", "OV", "Ali" };
	string[] umengKey = { "", "YOUR_UMENG_APP_KEY"};
	static UM instance = null;

	void Awake()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
			return;
		}
		// The channel enum value indexes channelID, so Channel members must keep this array's
		// order.
		curChannelID = channelID[(int)channel];
		// The AppStore channel uses the first key and every other channel uses the second.
		Analytics.StartWithAppKeyAndChannelId(channel == Channel.AppStore ? umengKey[0] : umengKey[1], curChannelID);
	}
}
