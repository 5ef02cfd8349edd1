using UnityEngine;

// A screen opened over the scene menu with UIRoot.ShowSubMenu<T>(param): the scene menu keeps the open ones on a
// stack. InitSubMenu receives the param each time it is shown; ButtonClose closes it and takes it off the stack.
public class UIGroupSubMenu : UIGroup
{
	// The scene menu that created and holds this sub menu.
	internal UISceneMenu m_SceneMenu;

	protected virtual void InitSubMenu(object param)
	{
	}

	public virtual void ButtonClose()
	{
		if (m_SceneMenu != null)
		{
			m_SceneMenu.CloseSubMenu(this);
		}
		else
		{
			OnPreSubMenuClose();
			SetActiveState(false);
		}
	}

	// Switching itself off closes it (UISceneMenu.OnSubMenuHidden).
	public override void SetActiveState(bool switchOn)
	{
		base.SetActiveState(switchOn);
		if (!switchOn && m_SceneMenu != null)
		{
			m_SceneMenu.OnSubMenuHidden(this);
		}
	}

	protected virtual void OnPreSubMenuClose()
	{
	}

	protected virtual void OnDestroy()
	{
		if (m_SceneMenu != null)
		{
			m_SceneMenu.ForgetSubMenu(this);
		}
	}

	internal void CallInitSubMenu(object param)
	{
		InitSubMenu(param);
	}

	internal void CallOnPreSubMenuClose()
	{
		OnPreSubMenuClose();
	}
}
