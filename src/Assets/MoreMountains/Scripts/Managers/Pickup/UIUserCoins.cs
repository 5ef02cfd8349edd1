using UnityEngine;
using UnityEngine.UI;

// The player's coin count on the level end screen.
public class UIUserCoins : MonoBehaviour
{
	[SerializeField] private Text m_TextCoins;

	public void SetCoin(int coins)
	{
		m_TextCoins.text = coins.ToString();
	}
}
