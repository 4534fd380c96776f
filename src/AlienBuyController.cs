using UnityEngine;

/// <summary>
/// The shop's alien panel. Aliens are not sold for coins: they unlock when beaten, so the store only
/// has to show each fighter's current lock state when it opens.
/// </summary>
public class AlienBuyController : MonoBehaviour {
	
	/// <summary>
	/// Re-runs every ghost lock under the panel; enabling one makes it pick the unlocked or ghost
	/// material for its fighter and disable itself again. The lock icons update themselves each
	/// frame.
	/// </summary>
	public void InitializeStore(){
		RefreshLocks(transform);
	}
	
	// The panel is hidden when the shop starts, so its ghost locks have not woken yet; the locks
	// are run again each time the panel is faded in.
	void OnFadeTo(){
		InitializeStore();
	}
	
	void RefreshLocks(Transform t){
		CharacterGhostLock ghost = t.GetComponent<CharacterGhostLock>();
		if(ghost) ghost.enabled = true;
		
		foreach(Transform child in t) RefreshLocks(child);
	}
}
