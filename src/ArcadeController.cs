/*
 * Runs the arcade setup as a chain of screens: enemy, level, character, stage and ready. Each
 * forward or back handler fades from one screen object to its neighbour and points BackFunction at
 * the handler that undoes that step, so Escape always steps back one screen. Update also
 * re-derives BackFunction each frame from whichever screen object is active. Escape is ignored
 * while the shop UI is open or a fade or load is in progress. Starting the fight loads the arena's
 * level, and in multiplayer only the P1 side does so, after calling OnGO on the Bluetooth player.
 */
using UnityEngine;
using Action = System.Action;

public class ArcadeController : MonoBehaviour {

	public GameObject EnemySelector, LevelSelector, CharacterSelector, StageSelector, ReadyGO;
	public UILabel charName;
	public GameObject charPortrait;
	private GameObject avatar;
	/// <summary>
	/// Handler that Escape invokes; every transition handler reassigns it to the step that reverses
	/// that transition.
	/// </summary>
	private Action BackFunction;
	public AudioClip buttonSound;
	private ShopController shopController;

	// Use this for initialization
	void Start () {
		// Leaving the arcade menu is the default until Update sees an inner screen active.
		BackFunction = OnBack;
		CharacterSelector.GetComponent<CharacterSelectController>().InitializeCharacters();

		// Searches the scene only when no controller is assigned; if none is found it stays null
		// and Update skips the shop check.
		if (shopController == null)
		{
			//look for a shop controller
			shopController = (ShopController)FindObjectOfType(typeof(ShopController));
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (shopController != null)
		{
			//if shop is open, disallow back keys
			if (shopController.AliensUI.activeSelf || shopController.CoinsUI.activeSelf) return;
		}

		// Delegate inequality compares target and method, so these assign only when the active
		// screen differs; if several screens are active, the last matching check wins,
		// EnemySelector last.
		if (BackFunction != OnReadyBack && ReadyGO.activeSelf)
		{
			BackFunction = OnReadyBack;
		}
		if (BackFunction != OnStageBack && StageSelector.activeSelf)
		{
			BackFunction = OnStageBack;
		}
		if (BackFunction != OnCharacterBack && CharacterSelector.activeSelf)
		{
			BackFunction = OnCharacterBack;
		}
		if (BackFunction != OnLevelBack && LevelSelector.activeSelf)
		{
			BackFunction = OnLevelBack;
		}
		if (BackFunction != OnBack && EnemySelector.activeSelf)
		{
			BackFunction = OnBack;
		}

		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Blocking Escape during fades and loads keeps back presses from starting a second
			// transition over a running one.
			if ( !Game.Manager.isFading && !Game.Manager.isLoading && !Game.Manager.LoadingUI.activeSelf)
			{
				BackFunction();
			}
		}
	}

	void OnEnable () {

	}

	public void OnLocalize(Localization loc) {
		string fontName = loc.Get ("Font");

		// A lookup that returns the key itself, "Font", is treated as having no font entry, so the
		// label keeps its font.
		if (fontName != "Font" && charName.font.name != fontName) {
			GameObject fontObject = (GameObject) Resources.Load("Fonts/" + fontName, typeof(GameObject));
			charName.font = fontObject.GetComponent<UIFont>();
		}

		string cName = loc.Get (Game.Manager.P2.AltName);
		if (cName != charName.text) {
			charName.text = cName;
		}
	}

	public void OnBack()
	{
		if (buttonSound) Audio.Manager.PlaySound (buttonSound, false);
		Game.Manager.LoadLevel (1);
	}

	/// <summary>
	/// iVal indexes Character.Manager.Characters; for example 2 makes P2Index 2, then loads the
	/// Audio and CharacterAvatar resources named after that character.
	/// </summary>
	public void OnEnemySelect(int iVal) {
		//grab sent int and set character accordingly
		if (Game.Manager.isFading)  return;
		Debug.Log("Selecting " + Character.Manager.Characters[iVal].Name);
		Game.P2Index = iVal;
		Game.Manager.P2 = Character.Manager.GetCharacter(iVal);
		AudioClip aClip = (AudioClip) Resources.Load("Audio/" + Game.Manager.P2.Name, typeof(AudioClip));
		Audio.Manager.PlaySound(aClip, false);
		// Removes the previous portrait so repeated selections do not stack avatars.
		if (avatar != null) Destroy(avatar);
		GameObject avatarPrefab = (GameObject) Resources.Load("CharacterAvatar/" + Game.Manager.P2.Name, typeof(GameObject));
		if (avatarPrefab) avatar = (GameObject)Instantiate(avatarPrefab, charPortrait.transform.position, charPortrait.transform.localRotation);
		if (avatar) avatar.transform.parent = charPortrait.transform;
		// Parenting keeps the world scale, so the local scale is reset to 1 under the portrait.
		if (avatar) avatar.transform.localScale = new Vector3(1f,1f,1f);

		// Refreshes the name label for the newly chosen P2.
		if (Localization.instance != null) OnLocalize(Localization.instance);

		Game.Manager.FadeToObject (EnemySelector, LevelSelector);
		BackFunction = OnLevelBack;
	}

	public void OnLevelBack()
	{
		if (Game.Manager.isFading)  return;
		if (buttonSound) Audio.Manager.PlaySound (buttonSound, false);
		Game.Manager.FadeToObject (LevelSelector, EnemySelector);
		BackFunction = OnBack;
	}

	public void OnLevelSelect(int iVal)
	{
		if (Game.Manager.isFading) return;
		if (buttonSound) Audio.Manager.PlaySound (buttonSound, false);
		// The level index is passed as both arguments, e.g. 3 gives GenerateCharacter(3, 3),
		// replacing P2 with the result.
		Game.Manager.P2 = Game.Manager.P2.GenerateCharacter (iVal, iVal);
		Game.Manager.FadeToObject (LevelSelector, CharacterSelector);
		BackFunction = OnCharacterBack;
	}

	public void OnCharacterBack()
	{
		if (Game.Manager.isFading)  return;
		if (buttonSound) Audio.Manager.PlaySound (buttonSound, false);
		Game.Manager.FadeToObject (CharacterSelector, LevelSelector);
		BackFunction = OnLevelBack;
	}

	public void OnCharacterGo()
	{
		if (Game.Manager.isFading) return;
		if (buttonSound) Audio.Manager.PlaySound (buttonSound, false);
		Game.Manager.FadeToObject (CharacterSelector, StageSelector);
		BackFunction = OnStageBack;
	}

	public void OnStageBack()
	{
		if (Game.Manager.isFading)  return;
		if (buttonSound) Audio.Manager.PlaySound (buttonSound, false);
		Game.Manager.FadeToObject (StageSelector, CharacterSelector);
		BackFunction = OnCharacterBack;
	}

	/// <summary>
	/// No button sound is played on this step.
	/// </summary>
	public void OnReadyGo() {
		if (Game.Manager.isFading) return;
		Game.Manager.FadeToObject (StageSelector, ReadyGO);
		BackFunction = OnReadyBack;
	}

	public void OnReadyBack()
	{
		if (Game.Manager.isFading)  return;
		if (buttonSound) Audio.Manager.PlaySound (buttonSound, false);
		Game.Manager.FadeToObject (ReadyGO, StageSelector);
		BackFunction = OnStageBack;
	}

	/// <summary>
	/// No fade check here; in multiplayer the P2 side does nothing in this handler.
	/// </summary>
	public void OnStageGo() {
		//we're going to a fight! Play sound!
		if (buttonSound) Audio.Manager.PlaySound (buttonSound, false);
		if (Game.Mode == GameModes.Multiplayer) {
			if (Game.PlayerSide == PlayerSides.P1) {
				BluetoothPlayer.Manager.player.OnGO ();
				Game.Manager.LoadLevel (Game.BattleArena.levelIndex);
			}
		}
		else {
			Game.Manager.LoadLevel (Game.BattleArena.levelIndex);
		}
	}

	public void RemoteGo () {
		// Destroys the Character.Manager object before the arena level loads.
		Destroy (Character.Manager);
		Game.Manager.LoadLevel (Game.BattleArena.levelIndex);
	}
}
