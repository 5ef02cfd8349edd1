/*
 * A Unity component whose only content is a public Text field for a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomButtonComponent : MonoBehaviour {

	public Text label;
}
