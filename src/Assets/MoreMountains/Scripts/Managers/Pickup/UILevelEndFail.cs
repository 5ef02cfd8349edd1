using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

// The level end view of a failed normal level: one of the level's tips.
public class UILevelEndFail : UILevelEndBase
{
	[SerializeField] private Localize m_TextTip;

	public override void Init()
	{
		base.Init();

		List<TipsConfigItem> tips = Global.TipsConfig.GetLevelTips(LevelManager.CurrentLevelId);
		bool hasTip = tips != null && tips.Count > 0;
		m_TextTip.gameObject.SetActive(hasTip);
		if (hasTip)
		{
			m_TextTip.Term = tips[Random.Range(0, tips.Count)].key;
		}
	}
}
