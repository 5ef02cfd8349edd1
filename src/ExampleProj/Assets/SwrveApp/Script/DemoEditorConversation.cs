/*
 * The component holds header and conversation texts. OnClose runs the optional callback first,
 * then destroys its own GameObject.
 */
using System;
using SwrveUnity.Messaging;
using UnityEngine;
using UnityEngine.UI;

public class DemoEditorConversation : MonoBehaviour {

	public Text header;
	public Text conversation;
	
	public Action OnCloseCallback;

	public void OnClose() {
		if (OnCloseCallback != null) {
			OnCloseCallback();
		}
		Destroy(gameObject);
	}
}
