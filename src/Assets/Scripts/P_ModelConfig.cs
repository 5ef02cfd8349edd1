/*
 * Lists member model names, member animation clips and member and item model entries. Each can be
 * looked up by string id with a linear scan that returns the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ModelConfig {
	public List<string> memberModelNames;
	public List<AnimationClipConfigItem> memeberClips;
	public List<ModelConfigItem> memberModels;
	public List<ModelConfigItem> itemModels;

	/// <summary>
	/// Check this before GetMemberAnimationClip, which iterates memeberClips without a null test.
	/// </summary>
	public bool IsMemberClipsAvailable {
		get {
			return (null != memeberClips && memeberClips.Count > 0);
		}
	}

	public AnimationClipConfigItem GetMemberAnimationClip(string id) {
		foreach (var clip in memeberClips) {
			if (clip.id.Equals(id)) {
				return clip;
			}
		}

		return null;
	}

	public ModelConfigItem GetMemberModleConfig(string id) {
		foreach (var modelItem in memberModels) {
			if (modelItem.id.Equals(id)) {
				return modelItem;
			}
		}

		return null;
	}

	public ModelConfigItem GetItemModleConfig(string id) {
		foreach (var modelItem in itemModels) {
			if (modelItem.id.Equals(id)) {
				return modelItem;
			}
		}

		return null;
	}
}

[System.Serializable]
public class AnimationClipConfigItem {
	public string id;
	public string name;
	public int startFrame;
	public int endFrame;
	public bool loop;

}

[System.Serializable]
public class ModelConfigItem {
	public string id;
	public string name;
	public string modelName;
	public string modelPath;
	public string skinnedModelPath;

	/// <summary>
	/// Parses id as an int and gives 0 when it is not numeric.
	/// </summary>
	public int ID {
		get {
			int value = 0;
			int.TryParse(id, out value);
			return value;
		}
	}
}
