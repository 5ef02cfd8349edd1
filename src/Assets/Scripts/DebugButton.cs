/*
 * Shows a debug setting's state on a button label. The label's base text, with any trailing "
 * (...)" suffix removed, gets " (value)" or " (on)"/" (off)" appended from DebugMenu, and each
 * click schedules a refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DebugButton : MonoBehaviour
{
	// PRIVATE
	[SerializeField]
	private Text m_TextDebug;
	[SerializeField]
	private DebugKey m_EDebugKey;
	[SerializeField]
	private bool m_IntType;
	private string m_oldTxt;

	// SET UP - - - - - - - - - - - - - - -

	private void Start ()
	{
		m_oldTxt = m_TextDebug.text;

		// Cutting at the last " (" means a saved label like "Shadows (on)" is reduced to
		// "Shadows", so suffixes never stack.
		int offsetIndex = m_oldTxt.LastIndexOf (" (");
		if (offsetIndex >= 0) {
			m_oldTxt = m_oldTxt.Substring (0, m_oldTxt.LastIndexOf (" ("));
		}
		
		if (m_EDebugKey != DebugKey.None) {
			Refresh ();
			Button b = GetComponent<Button> ();
			if (b != null) {
				b.onClick.AddListener (() => {
					// The refresh waits until the next frame, so the label is read after this
					// frame's click handling.
					UIRoot.CallAtNextFrame (Refresh);
				});
			}
		}
	}
	
	// - - - - - - - - - - - - - - - - - - - 

	public void Refresh ()
	{
		if (m_EDebugKey != DebugKey.None) {
			string toAppend = string.Empty;
			if (m_IntType) {
				toAppend = " (" + DebugMenu.GetDebugValue (m_EDebugKey) + ")";
			} else {
				toAppend = " (" + (DebugMenu.GetDebugSwitch (m_EDebugKey) ? "on" : "off") + ")";
			}
			m_TextDebug.text = m_oldTxt + toAppend;
		}
	}
}
