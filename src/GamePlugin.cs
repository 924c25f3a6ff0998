/*
 * Sends comment-prompt actions as analytics events named with the prefix commentClick_.
 */
using UnityEngine;

public class GamePlugin : MonoBehaviour {

	public void reportComment(string action)
	{
		TalkingDataManager.Instance.trackEvent ("commentClick_" + action);
	}

}
