using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

// One reward line of the level end screen: what was earned and the coins it gives.
public class UIBanner : UIGroup
{
	[SerializeField] private Localize m_TextTitle;
	[SerializeField] private Text m_TextCoins;

	public int Coins { get; private set; }

	public void Init(string titleTerm, int coins)
	{
		Coins = coins;
		m_TextTitle.Term = titleTerm;
		m_TextCoins.text = ScriptLocalization.Hud_PlusSymbolForGainingCredits + coins;
	}

	// Shows the banner, fading it in or at once.
	public void SetActiveFadeIn(bool fadeIn)
	{
		if (fadeIn)
		{
			SetActiveStateWithDefaultFade(true);
		}
		else
		{
			SetActiveState(true);
		}
	}
}
