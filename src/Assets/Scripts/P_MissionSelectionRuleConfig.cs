/*
 * Picks a mission difficulty and a mission pool at random, each weighted by three integer counts.
 * finishedZoneCount is only declared here, with a default of 1.
 */
using UnityEngine;

[System.Serializable]
public class MissionSelectionRuleConfig {
	public string id;
	public int easyNumber;
	public int mediumNumber;
	public int hardNumber;
	public int commonNumber;
	public int elementNumber;
	public int specialNumber;
	public int finishedZoneCount = 1;

	/// <summary>
	/// Hard takes the lowest range, then Medium, then Easy. Example: easy 5, medium 3, hard 2 gives
	/// total 10 and an integer roll of 0–9, so 0–1 is Hard, 2–4 Medium and 5–9 Easy. When every
	/// weight is 0, the roll is 0 and the result is Easy.
	/// </summary>
	public MissionDifficultyLevel GetDifficultyLevelByWeight() {
		int totalWeight = easyNumber + mediumNumber + hardNumber;
		int curWeight = Random.Range (0, totalWeight);

		if (curWeight < hardNumber) {
			return MissionDifficultyLevel.Hard;
		} else if (curWeight >= hardNumber && curWeight < hardNumber + mediumNumber) {
			return MissionDifficultyLevel.Medium;
		} else {
			return MissionDifficultyLevel.Easy;
		}
	}

	public MissionPoolType GetPoolTypeByWeight() {
		int totalWeight = commonNumber + elementNumber + specialNumber;
		// Ranges run Special, then Element, then Common, which takes whatever remains, including
		// the case where all weights are 0.
		int curWeight = Random.Range (0, totalWeight);
		
		if (curWeight < specialNumber) {
			return MissionPoolType.Special;
		} else if (curWeight >= specialNumber && curWeight < elementNumber + specialNumber) {
			return MissionPoolType.Element;
		} else {
			return MissionPoolType.Common;
		}
	}
}
