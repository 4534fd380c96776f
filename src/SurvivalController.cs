/*
 * Steps a single-player menu through the survival screen, character select and a ready screen.
 * Panels fade through Game.Manager, and the menu ends by loading the chosen arena or returning to
 * level 1. Escape runs BackFunction, which Update matches to the active panel.
 */
using UnityEngine;

public class SurvivalController : MonoBehaviour {
	
	public GameObject CharacterSelectUI;
	public GameObject SurvivalUI;
	public GameObject ReadyGO;
	
	private System.Action BackFunction;
	
	private ShopController shopController;
	
	//INITIALIZE
	void Start ()
	{
		CharacterSelectUI.GetComponent<CharacterSelectController>().InitializeCharacters();
		
		if(shopController == null) {
          shopController = (ShopController)FindObjectOfType(typeof(ShopController));
        }
	}
	
	void Update ()
	{
		// There is no back handling while a shop panel is open.
		if (shopController != null) {
			if (shopController.AliensUI.activeSelf == true || 
				shopController.CoinsUI.activeSelf == true) {
				return;
			}
		}
		if (BackFunction != OnReadyBack && ReadyGO.activeSelf == true)
		{
			BackFunction = OnReadyBack;
		}

		if (BackFunction != OnCharacterBack && CharacterSelectUI.activeSelf == true)
		{
			BackFunction = OnCharacterBack;
		}
		
		// Checked last, so SurvivalUI wins when it is active together with another panel.
		if (BackFunction != OnBack && SurvivalUI.activeSelf == true)
		{
			BackFunction = OnBack;
		}
		
		// Escape is ignored during fades and loading, so a back step cannot start mid-transition.
		if (Input.GetKeyDown(KeyCode.Escape) == true && Game.Manager.isFading == false && Game.Manager.isLoading == false && 
		    Game.Manager.LoadingUI.activeSelf == false)
		{
			BackFunction.Invoke();
		}
	}
	
	//PUBLIC FUNCTIONS
	public void OnBack()
	{
		Game.Manager.PlayButton();
		Game.Manager.LoadLevel(1);
	}
	
	public void OnCharacterSelect()
	{
		Game.Manager.FadeToObject(SurvivalUI, CharacterSelectUI);
	}
	
	public void OnCharacterBack()
	{
		Game.Manager.PlayButton();
		Game.Manager.FadeToObject(CharacterSelectUI, SurvivalUI);	
		// Each back step sets the next handler directly, ahead of Update's own check.
		BackFunction = OnBack;
	}
	
	public void OnReadyGo()
	{
		Game.Manager.PlayButton();
		Game.Manager.FadeToObject(CharacterSelectUI, ReadyGO);	
		BackFunction = OnReadyBack;
	}
	
	public void OnReadyBack()
	{
		Game.Manager.PlayButton();
		Game.Manager.FadeToObject(ReadyGO, CharacterSelectUI);	
		BackFunction = OnCharacterBack;
	}
	
	public void OnCharacterGo()
	{
		Game.Manager.PlayButton();
		// Load scene based on levelIndex
		Game.Manager.LoadLevel(Game.BattleArena.levelIndex);
	}
}
