/*
 * Stage picker for arcade and multiplayer. `OnStageSelect` stores the chosen arena in
 * `Game.BattleArena`, shows its localized name and portrait, and replays the fade and slide
 * tweens. In multiplayer only P1 chooses, and its index goes to
 * `BluetoothPlayer.Manager.RemoteSelect` as text; `RemoteSelect` here shows the received arena.
 * `OnStageGo` loads the arena scene, with P1 also calling `RemoteGo`. `RemoteGo` destroys
 * `Character.Manager` before loading.
 */
using UnityEngine;

public class StageSelect : MonoBehaviour {
	
	public UISprite StagePortrait;
	public UILabel StageName;
	
	public TweenColor Fade;
	public TweenPosition SlideIn;
	
	Localization loc;
	
	ArcadeController acontroller;
	MultiplayerController mcontroller;
	
	void Start () {
		// Relies on `loc`, which `OnEnable` sets before `Start` runs.
		OnStageSelect(0);
	}
	
	void OnEnable () {
		if(Localization.instance != null) OnLocalize (Localization.instance);
	}

	void OnLocalize (Localization locale) {
		if (locale)
		{
			loc = locale;
		}
		
		string val = loc.Get("Font");
		
		if(val != "Font" && StageName.font.name != val)
		{
			GameObject g = Resources.Load("Fonts/" + val, typeof(GameObject)) as GameObject;
			
			StageName.font = g.GetComponent<UIFont> ();
		}
	}
	
	public void OnStageSelect(int iVal)
	{
		// Resetting before `Play` restarts both tweens on every selection.
		Fade.Reset();
		SlideIn.Reset();
		
		// A multiplayer P2 tap changes no arena, but the tweens still replay and the button sound
		// plays.
		if(Game.Mode == GameModes.Multiplayer)
		{
			if(Game.PlayerSide == PlayerSides.P1) 
			{
				Game.BattleArena = Arena.Manager.GetArena(iVal);
				
				// Reassign the text variables as necessary.
				string val = loc.Get(Game.BattleArena.Name);
				
				if(val != StageName.text) StageName.text = val;
				
				StagePortrait.spriteName = Game.BattleArena.Name + " Portrait";
				
				// Sent as a string; `RemoteSelect` reads it back with `int.Parse`, which throws on
				// non-numeric text.
				BluetoothPlayer.Manager.RemoteSelect(iVal.ToString());
			}
		}
		else 
		{
			Game.BattleArena = Arena.Manager.GetArena(iVal);
			
			// Reassign the text variables as necessary.
			string val = loc.Get(Game.BattleArena.Name);
			
			if(val != StageName.text) StageName.text = val;
			
			StagePortrait.spriteName = Game.BattleArena.Name + " Portrait";
		}
		
		Fade.Play(true);
		SlideIn.Play(true);
		
		if (Game.Mode == GameModes.Multiplayer && mcontroller == null) 
			mcontroller = FindObjectOfType(typeof(MultiplayerController)) as MultiplayerController;
		
		if (Game.Mode == GameModes.Arcade && acontroller == null) 
			acontroller = FindObjectOfType(typeof(ArcadeController)) as ArcadeController;
		
		Game.Manager.PlayButton();
	}
	
	public void RemoteSelect(string sVal)
	{
		Fade.Reset();
		SlideIn.Reset();
		
		Game.BattleArena = Arena.Manager.GetArena(int.Parse(sVal));
		
		// Reassign the text variables as necessary.
		string val = loc.Get(Game.BattleArena.Name);
			
		if(val != StageName.text) StageName.text = val;
		
		StagePortrait.spriteName = Game.BattleArena.Name + " Portrait";
		
		Fade.Play(true);
		SlideIn.Play(true);
	}
	
	public void OnStageGo()
	{
		if(Game.Mode == GameModes.Multiplayer) 
		{
			// In multiplayer, P2's Go only plays the sound; its scene loads when `RemoteGo`
			// arrives.
			if(Game.PlayerSide == PlayerSides.P1) 
			{
				BluetoothPlayer.Manager.RemoteGo();
				
				Game.Manager.LoadLevel(Game.BattleArena.levelIndex);
			}
		}
		else 
		{
			Game.Manager.LoadLevel(Game.BattleArena.levelIndex);
		}
		
		Game.Manager.PlayButton();
	}
	
	public void RemoteGo()
	{
		// `Character.Manager` is destroyed before the arena loads on the receiving side.
		Destroy(Character.Manager);
		
		Game.Manager.LoadLevel(Game.BattleArena.levelIndex);
		
		
	}
}
