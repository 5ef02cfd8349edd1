/*
 * A component that only holds references to a modal's title, its question text and its two
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalQuestionComponent : MonoBehaviour {

	public Text titleText;
	public Text questionText;
	public Button positiveButton;
	public Button negativeButton;
}
