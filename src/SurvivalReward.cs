using UnityEngine;

/// <summary>
/// Serializable data for one survival reward: its coin amount plus unlocked and finished flags.
/// </summary>
[System.Serializable]
public class SurvivalReward {
	public int CoinValue;
	public bool Unlocked;
	public bool Finished;
}
