/*
 * Builds level 5's multiplayer screens under an inactive root and then activates it. The scan
 * panel starts shown; the character select and stage select panels start hidden. Fighter and stage
 * buttons are named by index ("Fighter 0", "Stage 0") rather than by name, so a scripted match can
 * tap them directly.
 */
using UnityEngine;

/// <summary>
/// Level 5, the multiplayer screens: scan (the Bluetooth Player of the Game Manager shows Host/Join),
/// character select, stage select and the final Go, each button sending what the scene's would.
/// </summary>
public static partial class Scenes
{
	public static MultiplayerController Multiplayer()
	{
		GameObject root = Blank("Multiplayer", null, null, false);
		MultiplayerController mc = root.AddComponent<MultiplayerController>();
		mc.ScanUI = Blank("Scan UI", root);
		Button("Scan", mc.ScanUI, root, "OnScan");

		mc.CharSelectUI = Blank("Character Select UI", root, null, false);
		CharacterSelectController cs = mc.CharSelectUI.AddComponent<CharacterSelectController>();
		GameObject panel = mc.CharSelectUI;
		cs.P1Name = Label("P1 Name", panel); cs.P2Name = Label("P2 Name", panel);
		cs.P1Health = Label("P1 Health", panel); cs.P2Health = Label("P2 Health", panel);
		cs.P1Level = Label("P1 Level", panel); cs.P2Level = Label("P2 Level", panel);
		cs.P1Attack = Label("P1 Attack", panel); cs.P2Attack = Label("P2 Attack", panel);
		cs.P1Defense = Label("P1 Defense", panel); cs.P2Defense = Label("P2 Defense", panel);
		cs.P1Break = Label("P1 Break", panel); cs.P2Break = Label("P2 Break", panel);
		cs.P1Image = Add<UISprite>("P1 Image", panel); cs.P2Image = Add<UISprite>("P2 Image", panel);
		cs.P1Fade = Add<TweenColor>("P1 Fade", panel); cs.P2Fade = Add<TweenColor>("P2 Fade", panel);
		cs.P1SlideIn = Add<TweenPosition>("P1 Slide In", panel); cs.P2SlideIn = Add<TweenPosition>("P2 Slide In", panel);
		cs.PopupUI = Blank("Popup", panel, null, false);
		// Every fighter gets an OnSelect button; there is no locked popup path here.
		for (int i = 0; i < Character.Manager.Characters.Count; i++)
			Button("Fighter " + i, panel, panel, "OnSelect", i);
		// The Ready button's child label becomes CharacterGoText, and its text tells when the
		// button reads Go.
		mc.CharacterGoText = Label("Label", Button("Ready", panel, root, "OnCharacterGo"));
		mc.loadingImage = Blank("Waiting", panel, null, false);

		mc.StageSelectUI = Blank("Stage Select UI", root, null, false);
		StageSelect ss = mc.StageSelectUI.AddComponent<StageSelect>();
		panel = mc.StageSelectUI;
		ss.StagePortrait = Add<UISprite>("Stage Portrait", panel);
		ss.StageName = Label("Stage Name", panel);
		ss.Fade = Add<TweenColor>("Stage Fade", panel);
		ss.SlideIn = Add<TweenPosition>("Stage Slide In", panel);
		for (int i = 0; i < Arena.Manager.arenas.Length; i++)
			Button("Stage " + i, panel, panel, "OnStageSelect", i);
		// P1's button reads Go and starts the match; P2's is blank and shows the waiting image.
		mc.StageGoText = Label("Label", Button("Stage Go", panel, panel, "OnStageGo"));
		mc.loadingImage2 = Blank("Waiting", panel, null, false);

		// Hidden when it is created.
		mc.FinalGO = Blank("Final GO", root, null, false);
		root.SetActive(true);
		return mc;
	}
}
