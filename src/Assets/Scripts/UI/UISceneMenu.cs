using System;
using System.Collections.Generic;
using UnityEngine;

// The UI of the current scene, under UIRoot (UIRoot.CurrentSceneMenu). It creates the scene's UI pieces from their
// prefabs (CreateInstance) and keeps the stack of open sub menus: ShowSubMenu pushes one (reusing the cached
// instance of its type), closing it (or its switching itself off) pops it, and GlobalEvents.OnSubMenuCleard is raised
// when the stack empties.
public class UISceneMenu : MonoBehaviour
{
	// UI prefabs are looked up in Resources under this folder, by the name of their component's type.
	public const string PrefabFolder = "UI/";

	/// <summary>
	/// One stack entry. hidPrevious records whether opening this menu hid the one below it, so that
	/// closing it shows that one again.
	/// </summary>
	class OpenSubMenu
	{
		public UIGroupSubMenu menu;
		public bool hidPrevious;
	}

	/// <summary>
	/// Bottom first, and the last entry is the menu on top. A menu is on the stack at most once.
	/// </summary>
	readonly List<OpenSubMenu> m_SubMenuStack = new List<OpenSubMenu>();
	/// <summary>
	/// One instance per type, kept across closing. A menu not found here is destroyed when it
	/// leaves the stack.
	/// </summary>
	readonly Dictionary<Type, UIGroupSubMenu> m_SubMenuCache = new Dictionary<Type, UIGroupSubMenu>();
	// True while this menu hides a sub menu itself, so that the hide is not taken for the sub menu closing itself.
	bool m_Switching;

	public bool HasAnyMenu
	{
		get { return m_SubMenuStack.Count > 0; }
	}

	void OnEnable()
	{
		GlobalEvents.OnShowSubMenuRequest += HandleEventShowSubMenuRequest;
		GlobalEvents.OnMenuClose += ClearSubMenuStack;
	}

	void OnDisable()
	{
		GlobalEvents.OnShowSubMenuRequest -= HandleEventShowSubMenuRequest;
		GlobalEvents.OnMenuClose -= ClearSubMenuStack;
	}

	// Instantiates T's prefab (Resources "UI/<T>") under parent, or under this menu when parent is null. UI prefabs
	// that are not shipped give a plain GameObject named after T that carries a T.
	public T CreateInstance<T>(Transform parent = null) where T : Component
	{
		return (T)CreateInstance(typeof(T), parent);
	}

	Component CreateInstance(Type type, Transform parent)
	{
		if (parent == null)
		{
			parent = transform;
		}
		Component prefab = Resources.Load(PrefabFolder + type.Name, type) as Component;
		if (prefab != null)
		{
			return (Component)Instantiate(prefab, parent, false);
		}
		GameObject go = new GameObject(type.Name);
		go.transform.SetParent(parent, false);
		return go.AddComponent(type);
	}

	public T ShowSubMenu<T>(object param, bool hideCurrent) where T : UIGroupSubMenu
	{
		return (T)ShowSubMenu(typeof(T), param, hideCurrent);
	}

	// Opens the sub menu of the given type on top of the stack: hides the current top one when asked, shows it,
	// gives it its param and raises GlobalEvents.OnSubMenuShown.
	public UIGroupSubMenu ShowSubMenu(Type menuType, object param, bool hideCurrent)
	{
		UIGroupSubMenu menu = GetSubMenu(menuType);

		// A menu already open is moved to the top. Its hidPrevious passes to the menu that took
		// its place, or stays with it when it was the top. With [A, B hiding A, C], reopening B
		// marks C as hiding A, so closing C still brings A back.
		int index = m_SubMenuStack.FindIndex(open => open.menu == menu);
		bool keptHidden = false;
		if (index >= 0)
		{
			bool hadHidden = m_SubMenuStack[index].hidPrevious;
			m_SubMenuStack.RemoveAt(index);
			if (hadHidden && index < m_SubMenuStack.Count)
			{
				m_SubMenuStack[index].hidPrevious = true;
			}
			else
			{
				keptHidden = hadHidden;
			}
		}

		OpenSubMenu current = m_SubMenuStack.Count > 0 ? m_SubMenuStack[m_SubMenuStack.Count - 1] : null;
		bool hidPrevious = keptHidden;
		// A menu that is not showing is left alone and is not recorded as hidden by this call.
		if (hideCurrent && current != null && current.menu.m_GroupActive)
		{
			m_Switching = true;
			current.menu.SetActiveState(false);
			m_Switching = false;
			hidPrevious = true;
		}
		m_SubMenuStack.Add(new OpenSubMenu { menu = menu, hidPrevious = hidPrevious });

		// The last sibling draws above the other UI under the same parent.
		menu.transform.SetAsLastSibling();
		menu.SetActiveState(true);
		menu.CallInitSubMenu(param);
		// Checked after init, which may close the menu. OnSubMenuShown is then not raised.
		if (!m_SubMenuStack.Exists(open => open.menu == menu))
		{
			// It closed itself while it was being shown.
			return menu;
		}

		GlobalEvents.OnSubMenuShown(menu);
		return menu;
	}

	// Closes one sub menu and takes it off the stack; the one it hid comes back.
	internal void CloseSubMenu(UIGroupSubMenu menu)
	{
		menu.CallOnPreSubMenuClose();
		m_Switching = true;
		menu.SetActiveState(false);
		m_Switching = false;
		LeaveStack(menu);
	}

	// A sub menu on the stack that switched itself off is closed: it leaves the stack as ButtonClose would.
	internal void OnSubMenuHidden(UIGroupSubMenu menu)
	{
		if (!m_Switching && m_SubMenuStack.Exists(open => open.menu == menu))
		{
			menu.CallOnPreSubMenuClose();
			LeaveStack(menu);
		}
	}

	void LeaveStack(UIGroupSubMenu menu)
	{
		int index = m_SubMenuStack.FindIndex(open => open.menu == menu);
		if (index < 0)
		{
			return;
		}
		OpenSubMenu closed = m_SubMenuStack[index];
		m_SubMenuStack.RemoveAt(index);
		// The bottom menu (index 0) hid nothing, and index - 1 is now the menu directly below the
		// closed one.
		if (closed.hidPrevious && index > 0)
		{
			m_SubMenuStack[index - 1].menu.SetActiveState(true);
		}
		// Cached menus stay for the next ShowSubMenu. One dropped from the cache while open
		// (RemoveSubMenuCache) is destroyed here.
		if (!m_SubMenuCache.ContainsValue(menu))
		{
			Destroy(menu.gameObject);
		}
		if (m_SubMenuStack.Count == 0)
		{
			GlobalEvents.OnSubMenuCleard();
		}
	}

	// Closes every open sub menu.
	public void ClearSubMenuStack()
	{
		while (m_SubMenuStack.Count > 0)
		{
			// Taken off the stack before it is hidden, so that OnSubMenuHidden ignores it. No
			// hidden menu is shown again.
			OpenSubMenu top = m_SubMenuStack[m_SubMenuStack.Count - 1];
			m_SubMenuStack.RemoveAt(m_SubMenuStack.Count - 1);
			top.menu.CallOnPreSubMenuClose();
			top.menu.SetActiveState(false);
			if (!m_SubMenuCache.ContainsValue(top.menu))
			{
				Destroy(top.menu.gameObject);
			}
		}
		// Raised even when the stack was already empty.
		GlobalEvents.OnSubMenuCleard();
	}

	// Drops the kept instance of T, so that the next ShowSubMenu<T> builds a fresh one.
	public void RemoveSubMenuCache<T>() where T : UIGroupSubMenu
	{
		UIGroupSubMenu menu;
		if (!m_SubMenuCache.TryGetValue(typeof(T), out menu))
		{
			return;
		}
		m_SubMenuCache.Remove(typeof(T));
		// A menu that is still open is destroyed when it leaves the stack instead.
		if (menu != null && !m_SubMenuStack.Exists(open => open.menu == menu))
		{
			Destroy(menu.gameObject);
		}
	}

	// Keeps a sub menu that exists already (built by its scene) as the instance of its type.
	internal void AddSubMenuCache(UIGroupSubMenu menu)
	{
		menu.m_SceneMenu = this;
		// Replaces any instance kept for that type.
		m_SubMenuCache[menu.GetType()] = menu;
	}

	// A sub menu being destroyed leaves the stack and the cache.
	internal void ForgetSubMenu(UIGroupSubMenu menu)
	{
		m_SubMenuStack.RemoveAll(open => ReferenceEquals(open.menu, menu));
		Type type = menu.GetType();
		UIGroupSubMenu cached;
		if (m_SubMenuCache.TryGetValue(type, out cached) && ReferenceEquals(cached, menu))
		{
			m_SubMenuCache.Remove(type);
		}
	}

	UIGroupSubMenu GetSubMenu(Type menuType)
	{
		UIGroupSubMenu menu;
		// A cached menu that has been destroyed tests equal to null and is built again.
		if (m_SubMenuCache.TryGetValue(menuType, out menu) && menu != null)
		{
			return menu;
		}
		menu = (UIGroupSubMenu)CreateInstance(menuType, null);
		AddSubMenuCache(menu);
		return menu;
	}

	void HandleEventShowSubMenuRequest(Type menuType, object param)
	{
		// Requests from GlobalEvents always hide the current top menu.
		ShowSubMenu(menuType, param, true);
	}
}
