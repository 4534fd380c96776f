/*
 * Tests for the game's widgets, run through the Host and Scenes helpers with xUnit, each starting
 * with World.Fresh so objects and statics from earlier tests do not carry over. A test builds its
 * objects, moves time with Host.Frame, RunSeconds and RunUntil, then checks messages logged by
 * Inbox or component fields. Objects built inactive are switched on only after every component and
 * field is set, so they wake with their final setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Records the messages an object receives.</summary>
public class Inbox : MonoBehaviour
{
	/// <summary>
	/// Each message received is appended in order of arrival; Ping includes its argument, so a Ping
	/// with 7 logs "Ping 7".
	/// </summary>
	public List<string> got = new List<string>();
	void Ping(int i) { got.Add("Ping " + i); }
	void WeakReaction() { got.Add("WeakReaction"); }
	void MediumReaction() { got.Add("MediumReaction"); }
	void StrongReaction() { got.Add("StrongReaction"); }
	/// <summary>
	/// Counts exact matches only, e.g. with got = {"Ping 7", "Ping 7"}, Count("Ping 7") is 2, and 0
	/// when nothing matched.
	/// </summary>
	public int Count(string m) { return got.FindAll(g => g == m).Count; }
}

public class WidgetTests
{
	// A fighter with its camera set, tagged for its side, as BattleController.Initialize puts it in.
	static GameObject Fighter(string name, string side, float x)
	{
		// The prefab is found by name under Characters and placed at x on the ground line, P1 to
		// the left and P2 to the right in these tests.
		GameObject f = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Characters/" + name), new Vector3(x, 0f, 0f), Quaternion.identity);
		// The camera prefab name joins fighter and side, e.g. "USA Mech P1 Cameras"; parenting it
		// on the next line keeps the cameras with the fighter.
		GameObject cams = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Cameras/" + name + " " + side + " Cameras"));
		cams.transform.parent = f.transform;
		f.GetComponent<ToggleObject>().SetHitTag(side);
		f.tag = side;
		// The hit tag is the other side: "P1" gives "P2", any other side gives "P1".
		f.GetComponent<HitReaction>().hitTag = side == "P1" ? "P2" : "P1";
		return f;
	}

	/// <summary>
	/// Each row gives the shooter, the reaction message the opponent should get, how many times in
	/// the whole volley, and the flinch animation it plays.
	/// </summary>
	[Theory]
	[InlineData("Japan Mech", "WeakReaction", 4, "FallFlinch")]
	[InlineData("USA Mech", "StrongReaction", 2, "Fall")]
	[InlineData("Germany Mech", "MediumReaction", 1, "FallFlinch")]
	public void ASpecialsVolleyReachesItsEffectAndTheOpponentsReaction(string shooter, string reaction, int hits, string flinch)
	{
		World.Fresh();
		GameObject p1 = Fighter(shooter, "P1", -2f);
		GameObject p2 = Fighter("Russia Mech", "P2", 2f);
		Inbox inbox = p2.AddComponent<Inbox>();
		// The effect's particles are missing art: a blank one stands in.
		ParticleSystem fx = new GameObject("Hit FX").AddComponent<ParticleSystem>();
		// Effect slot 0 gets fx so the test can check that it plays and where it is put.
		p1.GetComponent<EffectsController>().effect[0].particle = fx;
		// One frame lets the new components start before the special is played.
		Host.Frame();

		p1.GetComponent<AnimationController>().PlayGroup(AnimGroup.Special);
		// RunUntil returns false if the first reaction has not come within 1 second.
		Assert.True(Host.RunUntil(() => inbox.Count(reaction) > 0, 1f));
		Assert.True(fx.isPlaying);
		// The effect is expected at the opponent's LaserTarget child, not at the fighter's root.
		Assert.Equal(p2.transform.FindChild("LaserTarget").position, fx.transform.position);
		Assert.True(p2.animation.IsPlaying(flinch));

		// The extra 1.5 seconds lets the rest of the volley land, e.g. Japan Mech must reach
		// exactly 4 WeakReaction messages.
		Host.RunSeconds(1.5f);
		Assert.Equal(hits, inbox.Count(reaction));
	}

	[Fact]
	public void AnAttackSwitchesToTheAttackersCameraAndOpenMainReturns()
	{
		World.Fresh();
		// Tagged MainCamera; the controller must still hold it as SelectedCamera after the early
		// switch below.
		Camera main = Scenes.Blank("Main Camera", null, "MainCamera").AddComponent<Camera>();
		ShadowProjector shadow = Scenes.Add<ShadowProjector>("Shadow");
		Fighter("USA Mech", "P1", -2f);
		Fighter("Japan Mech", "P2", 2f);
		CameraController cc = CameraController.Manager;
		// Three frames let the fighters' and controller's startup run before the first switch.
		Host.Frames(3);
		// Before the battle has its cameras ready, a switch does nothing.
		cc.OnCamera(1, 1);
		Assert.False(cc.isCamSetup);
		Assert.Same(main, cc.SelectedCamera);

		// The ready flag is set before the intermission opens, and the test expects the camera
		// setup to have happened once the P1 intro camera is on.
		Game.isCameraReady = true;
		cc.SendMessage("OpenIntermission", SendMessageOptions.DontRequireReceiver);
		Assert.True(Host.RunUntil(() => cc.P1IntroCam != null && cc.P1IntroCam.enabled, 4f));
		Assert.True(cc.isCamSetup);
		Assert.False(main.enabled);
		// The intermission goes on round: P2's intro, the main camera, P1's intro again.
		Assert.True(Host.RunUntil(() => cc.P2IntroCam.enabled, 4f));
		Assert.True(Host.RunUntil(() => main.enabled, 4f));
		Assert.True(Host.RunUntil(() => cc.P1IntroCam.enabled, 4f));

		cc.OnCamera(1, 1);
		Camera attack = cc.SelectedCamera;
		Assert.Equal("P1Attack1Cam", attack.tag);
		Assert.True(attack.enabled);
		Assert.False(cc.P1IntroCam.enabled);
		// The shadow projector follows whichever camera is selected.
		Assert.Same(attack, shadow.cam);
		// The intermission is over: the attack camera stays.
		Host.RunSeconds(4f);
		Assert.Same(attack, cc.SelectedCamera);
		Assert.False(cc.P2IntroCam.enabled);

		cc.OnCamera(5, 2);
		Assert.Equal("P2SpecialCam", cc.SelectedCamera.tag);
		Assert.False(attack.enabled);
		// OpenMain turns the main camera back on, turns off the special camera and hands the main
		// camera back to the shadow.
		cc.OpenMain();
		Assert.True(main.enabled);
		Assert.False(cc.P2SpecialCam[0].enabled);
		Assert.Same(main, shadow.cam);
	}

	[Fact]
	public void AButtonSendsToItsTargetAndChildrenAtMostOncePerFrequency()
	{
		World.Fresh();
		Inbox target = Scenes.Add<Inbox>("Target");
		Inbox child = Scenes.Add<Inbox>("Child", target.gameObject);
		UIButtonEvent button = Scenes.Add<UIButtonEvent>("Button");
		// With includeChildren the child also gets Ping 7.
		button.targets = new[] { new TargetObject { target = target.gameObject, functionName = "Ping", param = 7, includeChildren = true } };

		// Two taps in one frame and a third 0.2 seconds later send once in all, so the wait
		// between sends is over 0.2 seconds here.
		Host.Tap(button.gameObject);
		Host.Tap(button.gameObject);
		Host.RunSeconds(0.2f);
		Host.Tap(button.gameObject);
		Assert.Equal(new[] { "Ping 7" }, target.got);
		Assert.Equal(new[] { "Ping 7" }, child.got);

		// At 0.3 seconds after the first send a tap goes through again.
		Host.RunSeconds(0.1f);
		Host.Tap(button.gameObject);
		Assert.Equal(2, target.Count("Ping 7"));
	}

	// What NGUI's UICamera sends for a touch that moves and is let go.
	static void Drag(GameObject go, float x, float y)
	{
		// The messages come in press, drag, release, click order, as a finished drag.
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnDrag", new Vector2(x, y), SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	[Fact]
	public void DraggingPagesByDirectionAndDoesNotClick()
	{
		World.Fresh();
		UIPagedPanel panel = Scenes.Add<UIPagedPanel>("Panel");
		panel.pageCount = 3;
		// Both components are on the contents before they wake, as in the scene.
		GameObject contents = Scenes.Blank("Contents", panel.gameObject, null, false);
		contents.AddComponent<UIDragPage>();
		UIButtonEvent button = contents.AddComponent<UIButtonEvent>();
		button.trigger = UIButtonEvent.Trigger.OnClick;
		Inbox target = Scenes.Add<Inbox>("Target");
		button.targets = new[] { new TargetObject { target = target.gameObject, functionName = "Ping", param = 1 } };
		contents.SetActive(true);
		Host.Frame();

		// A left drag of 40 with a small vertical part turns to page 1, and the panel moves by the
		// page width, 960.
		Drag(contents, -40f, 5f);
		Assert.Equal(1, panel.currentPage);
		Assert.Equal(new Vector3(-960f, 0f, 0f), panel.transform.localPosition);
		Drag(contents, -40f, 0f);
		// The second left drag from page 2 leaves the page at 2, the last of three.
		Drag(contents, -40f, 0f);
		Assert.Equal(2, panel.currentPage);
		// A right drag and a purely vertical drag together bring the page back by only one.
		Drag(contents, 30f, 0f);
		Drag(contents, 0f, -40f);
		Assert.Equal(1, panel.currentPage);
		Assert.Equal(new Vector3(-960f, 0f, 0f), panel.transform.localPosition);
		// No drag reached the button, as its OnClick trigger was not set off.
		Assert.Empty(target.got);

		Host.Tap(contents);
		Assert.Equal(new[] { "Ping 1" }, target.got);
	}

	static UIStoredSliderValue Slider(string key)
	{
		// Built inactive so storedKey and defaultValue are set before the components wake at
		// SetActive.
		GameObject go = Scenes.Blank("Music Slider", null, null, false);
		go.AddComponent<UISlider>();
		UIStoredSliderValue stored = go.AddComponent<UIStoredSliderValue>();
		stored.storedKey = key;
		stored.defaultValue = 0.8f;
		go.SetActive(true);
		return stored;
	}

	[Fact]
	public void ASliderValueIsStoredWhenDisabledAndRestoredWhenEnabled()
	{
		World.Fresh();
		UISlider slider = Slider("Music").GetComponent<UISlider>();
		// Nothing is stored under Music yet, so the default 0.8 shows.
		Assert.Equal(0.8f, slider.sliderValue);
		slider.sliderValue = 0.3f;
		// Disabling stores 0.3 under the key; enabling then restores it over the 1 set meanwhile.
		slider.gameObject.SetActive(false);
		Assert.Equal(0.3f, SecurePrefs.GetFloat("Music", 1f));
		slider.sliderValue = 1f;
		slider.gameObject.SetActive(true);
		Assert.Equal(0.3f, slider.sliderValue);

		// Leaving the level stores it too.
		slider.sliderValue = 0.6f;
		// Leaving the level stores 0.6, and a new slider with the same key reads it back.
		Application.LoadLevel(1);
		Host.Frame();
		Assert.Equal(0.6f, Slider("Music").GetComponent<UISlider>().sliderValue);
	}

	static void Write(string dir, string path, string text)
	{
		string file = Path.Combine(dir, path);
		// Creates any missing folders, e.g. dir/Other, before writing.
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, text);
	}

	static UILabel Label(string name, string text)
	{
		UILabel label = Scenes.Add<UILabel>(name);
		label.text = text;
		return label;
	}

	[Fact]
	public void LabelsAreLocalizedAndTheFontSwappedWithTheLanguage()
	{
		World.Fresh();
		// A second language naming another font, in resources of the test's own.
		string dir = Path.Combine(Path.GetTempPath(), "widget-tests-" + Guid.NewGuid().ToString("N"));
		Write(dir, "Other/English.txt", "Font = Default\nPlay = Play\n");
		Write(dir, "Other/German.txt", "Font = Gothic\nPlay = Spielen\n");
		// French names no Font entry and also has a Coins entry for the reward label.
		Write(dir, "Other/French.txt", "Play = Jouer\nCoins = Pieces\n");
		Write(dir, "Fonts/Default.json", "{\"name\": \"Default\", \"components\": [{\"type\": \"UIFont\"}]}");
		Write(dir, "Fonts/Gothic.json", "{\"name\": \"Gothic\", \"components\": [{\"type\": \"UIFont\"}]}");
		// A survival reward node, whose label shows the coins in the language.
		Survival survival = Survival.Manager;
		GameObject node = Scenes.Blank("Reward 0", null, null, false);
		SurvivalNodeController reward = node.AddComponent<SurvivalNodeController>();
		reward.nodeType = SurvivalNodeTypes.Reward;
		reward.Count = Label("Count", "");
		// The previous resources path is kept so the finally block puts it back even when an
		// assertion fails.
		string keep = Host.ResourcesPath;
		Host.ResourcesPath = dir;
		try
		{
			// The title's text, Play, is used as its key.
			UILabel title = Label("Title", "Play");
			title.font = ((GameObject)Resources.Load("Fonts/Default")).GetComponent<UIFont>();
			title.gameObject.AddComponent<UILocalizeLabel>();
			UILabel kept = Label("Kept", "Old");
			kept.gameObject.AddComponent<UILocalizeLabel>().key = "Missing";
			UILabel button = Label("Button", "");
			button.gameObject.AddComponent<UILocalize>().key = "Play";
			UILabel missing = Label("Missing", "");
			missing.gameObject.AddComponent<UILocalize>().key = "Missing";

			Localization.instance.currentLanguage = "English";
			Assert.Equal("Play", title.text);
			Assert.Equal("Default", title.font.name);
			Assert.Equal("Play", button.text);

			Localization.instance.currentLanguage = "German";
			// One frame passes before the German checks.
			Host.Frame();
			Assert.Equal("Spielen", title.text);
			Assert.Equal("Gothic", title.font.name);
			Assert.Equal("Spielen", button.text);
			// No entry: UILocalizeLabel leaves the text, UILocalize shows the key.
			Assert.Equal("Old", kept.text);
			Assert.Equal("Missing", missing.text);

			// A language naming no font keeps the one shown.
			reward.Count.font = title.font;
			node.SetActive(true);
			Localization.instance.currentLanguage = "French";
			Assert.Equal("Jouer", title.text);
			Assert.Equal("Gothic", title.font.name);
			// The reward label is expected as "+", the first reward's coin value, a line break,
			// then the French Coins entry and "!".
			Assert.Equal("+" + survival.Rewards[0].CoinValue + "\nPieces!", reward.Count.text);
		}
		finally
		{
			Host.ResourcesPath = keep;
			Directory.Delete(dir, true);
		}
	}
}
