/*
 * Lists player skins, finds one by id, and builds a default save string of each skin's unlock
 * flag. Each skin item loads its icon, mesh and CharacterSkin from Resources.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlayerSkinConfig {
	public List<PlayerSkinConfigItem> skins;

	public PlayerSkinConfigItem GetSKinConfig(string id)
	{
		foreach (var item in skins)
		{
			if (item.id.Equals(id))
			{
				return item;
			}
		}
		
		return null;
	}

	/// <summary>
	/// An unknown id counts as not auto-unlocked.
	/// </summary>
	public bool IsSkinAutoUnlocked(string id)
	{
		var skinConfig = GetSKinConfig (id);
		if (skinConfig != null) {
			return skinConfig.autoUnlock;
		}
		return false;
	}
	
	/// <summary>
	/// Joins "id,flag" pairs with ";" and uses bool.ToString for the flag, so skins a (auto) and b
	/// give "a,True;b,False". An empty list gives an empty string.
	/// </summary>
	public string GetSaveDataDefaultPattern() {
		string result = string.Empty;
		
		for (int i = 0; i < skins.Count; i++) {
			result += skins[i].id + "," + skins[i].autoUnlock;
			if (i < skins.Count - 1) {
				result += ";";
			}
		}
		
		return result;
	}
}

[System.Serializable]
public class PlayerSkinConfigItem {
	public string id;
	public string name;
	public string describe;

	public string meshPath;
	public bool autoUnlock;

	private Sprite spriteIcon;
	private Mesh meshObject;


	public string[] vfxObjects;
	
	public bool know = true;

	public Sprite SpriteIcon {
		get {
			if (spriteIcon == null) {
				// The icon path is built from the skin id, not from meshPath.
				spriteIcon = Resources.Load<Sprite>("Textures/Character/" + id);
			}
			return spriteIcon;
		}
	}

	public Mesh MeshObject {
		get {
			// Loads the MeshFilter asset at meshPath and caches its sharedMesh. A missing asset
			// leaves the cache null, so the load is retried.
			if (meshObject == null) {
				var meshFilter = Resources.Load<MeshFilter>(meshPath);
				if (meshFilter != null) {
					meshObject = meshFilter.sharedMesh;
				}
			}
			return meshObject;
		}
	}

	public CharacterSkin CharacterSkin {
		get {
			// Not cached: it loads from meshPath, the same path MeshObject uses, on every access.
			var skin = Resources.Load<CharacterSkin>(meshPath);
			if (skin != null) {
				return skin;
			}
			
			return null;
		}
	}
}
