/*
 * Tests three effect systems, each built directly in a fresh world and advanced with Host frames:
 * homing missiles fired from animation events, a model viewer spun by dragging, and a camera
 * override that swaps cameras and tweens backdrops. The missile test follows one missile from
 * launch, through steering and a hit, into the pool and back out on the next volley. Fighter
 * builds fighters whose hit tags point at the other side, so a hit lands only on the opponent.
 * Playing counts the audio manager's sources that are playing a given clip.
 */
using UnityEngine;
using Xunit;

public class EffectsTests
{
	/// <summary>
	/// Loads a character prefab at x on the ground line and sets up its side, so a "P1" fighter
	/// reacts to hits tagged "P2" and the reverse.
	/// </summary>
	static GameObject Fighter(string name, string side, float x)
	{
		GameObject f = (GameObject)Object.Instantiate(Resources.Load("Characters/" + name), new Vector3(x, 0f, 0f), Quaternion.identity);
		f.GetComponent<ToggleObject>().SetHitTag(side);
		f.tag = side;
		f.GetComponent<HitReaction>().hitTag = side == "P1" ? "P2" : "P1";
		return f;
	}

	/// <summary>
	/// Counts AudioSource components on Audio.Manager that hold this clip and are playing, so a
	/// sound started twice shows as 2.
	/// </summary>
	static int Playing(AudioClip clip)
	{
		int n = 0;
		foreach (AudioSource s in Audio.Manager.GetComponents<AudioSource>()) if (s.clip == clip && s.isPlaying) n++;
		return n;
	}

	[Fact]
	public void HomingMissilesSteerHitTheOpponentAndGoBackToThePool()
	{
		World.Fresh();
		GameObject p1 = Fighter("USA Mech", "P1", -2f);
		GameObject p2 = Fighter("Russia Mech", "P2", 2f);
		// The collider of the opponent's body, which the physics engine hands to the missile's trigger.
		BoxCollider body = p2.AddComponent<BoxCollider>();
		Transform aim = p2.transform.FindChild("LaserTarget");
		EffectsController fx = p1.GetComponent<EffectsController>();
		// Fresh particle and clip objects let the test read isPlaying, the hit position and the
		// audio count after an impact.
		fx.effect[0].particle = new GameObject("Hit FX").AddComponent<ParticleSystem>();
		fx.effect[0].audioClip = new AudioClip { length = 1f };
		MissileLauncher launcher = p1.GetComponentInChildren<MissileLauncher>();
		launcher.missile = "Homing Missile";
		launcher.audioClip = new AudioClip { length = 1f };
		// A volley of two from an animation event.
		AnimationClip clip = p1.animation.GetClip("TellAttack");
		// The two events are 0.1 s apart, so RunSeconds(0.25f) after PlayGroup covers both shots
		// of the volley.
		clip.AddEvent(new AnimationEvent { time = 0.1f, functionName = "FireHoming" });
		clip.AddEvent(new AnimationEvent { time = 0.2f, functionName = "FireHoming" });
		Host.Frame();

		p1.GetComponent<AnimationController>().PlayGroup(AnimGroup.TellAttack);
		Host.RunSeconds(0.25f);
		HomingMissile[] missiles = (HomingMissile[])Object.FindObjectsOfType(typeof(HomingMissile));
		Assert.Equal(2, missiles.Length);
		// Two missiles were fired but the launch clip plays on one source only.
		Assert.Equal(1, Playing(launcher.audioClip));
		HomingMissile first = missiles[0];
		Assert.Equal("P1Strong", first.tag);
		// The start distance is taken before steering; combined with the 1.5 check below it shows
		// the missile closed from more than 3 units away within 2 seconds.
		float from = Vector3.Distance(first.transform.position, aim.position);
		Assert.True(Host.RunUntil(() => Vector3.Distance(first.transform.position, aim.position) < 1.5f, 2f));
		Assert.True(from > 3f);

		// Its own side is not a target.
		first.SendMessage("OnTriggerEnter", p1.GetComponentInChildren<BoxCollider>(), SendMessageOptions.RequireReceiver);
		// A trigger from the shooter's own collider is ignored: the missile stays active and no
		// hit effect starts.
		Assert.True(first.gameObject.activeSelf);
		Assert.False(fx.effect[0].particle.isPlaying);

		// The hit effect plays at LaserTarget with a single audio source even though both missiles
		// hit; each missile is then disabled and parented under the pool.
		foreach (HomingMissile m in missiles) m.SendMessage("OnTriggerEnter", body, SendMessageOptions.RequireReceiver);
		Assert.True(fx.effect[0].particle.isPlaying);
		Assert.Equal(aim.position, fx.effect[0].particle.transform.position);
		Assert.Equal(1, Playing(fx.effect[0].audioClip));
		Assert.True(p2.animation.IsPlaying("Fall"));
		Assert.False(first.gameObject.activeSelf);
		Assert.Same(Pool.Manager.transform, first.transform.parent);

		// The next volley takes the pooled missiles, aimed afresh.
		p1.GetComponent<AnimationController>().PlayGroup(AnimGroup.TellAttack);
		// The reused missile is active again, unparented from the pool and retargeted, and no
		// third missile exists.
		Host.RunSeconds(0.25f);
		Assert.True(first.gameObject.activeSelf);
		Assert.Same(aim, first.target);
		Assert.Null(first.transform.parent);
		Assert.Equal(2, Object.FindObjectsOfType(typeof(HomingMissile)).Length);
	}

	[Fact]
	public void AModelSpinsWithTheDragKeepsItsMomentumAndTauntsOnATap()
	{
		World.Fresh();
		GameObject stand = Scenes.Blank("Stand");
		GameObject model = (GameObject)Object.Instantiate(Resources.Load("Characters/USA Mech"));
		model.transform.parent = stand.transform;
		RotateObject rotate = model.AddComponent<RotateObject>();
		rotate.animationIdle = "Idle";
		rotate.animationTaunt = "TellAttack";
		rotate.TouchReaction = 4f;
		Host.Frame();

		model.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		model.SendMessage("OnDrag", new Vector2(1f, 1f), SendMessageOptions.DontRequireReceiver);
		// The first drag arrives while the press is still being handled, so the model has not
		// turned yet.
		Assert.Equal(0f, model.transform.eulerAngles.y);
		Host.Frame();
		model.SendMessage("OnDrag", new Vector2(20f, 0f), SendMessageOptions.DontRequireReceiver);
		// A +20 x drag on an unmirrored stand turns the model by -20 degrees, read back as 340.
		Assert.Equal(340f, model.transform.eulerAngles.y, 3);
		Host.Frame();
		model.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Host.RunSeconds(2f);
		float coasted = model.transform.eulerAngles.y;
		// After release the spin coasts on for a while; one frame later the angle no longer
		// changes, so the momentum has run out.
		Assert.InRange(coasted, 250f, 320f);
		Host.Frame();
		Assert.Equal(coasted, model.transform.eulerAngles.y);

		// A touch stops a spin; a mirrored stand turns the drag around.
		stand.transform.localScale = new Vector3(-1f, 1f, 1f);
		model.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		model.SendMessage("OnDrag", new Vector2(20f, 0f), SendMessageOptions.DontRequireReceiver);
		Host.Frames(5);
		Assert.Equal(coasted + 20f, model.transform.eulerAngles.y, 3);

		// A tap plays the taunt, which hands back to the idle clip within 0.6 s.
		Host.Tap(model);
		Assert.True(model.animation.IsPlaying("TellAttack"));
		Host.RunSeconds(0.6f);
		Assert.True(model.animation.IsPlaying("Idle"));
	}

	/// <summary>
	/// Backdrops start disabled so that only the override code starts their tweens.
	/// </summary>
	static TweenValue Backdrop(string name)
	{
		TweenValue t = Scenes.Add<TweenValue>(name);
		t.enabled = false;
		return t;
	}

	[Fact]
	public void AnOverrideCameraShowsItsBackdropAndGivesBackTheSelectedCamera()
	{
		World.Fresh();
		Camera main = Scenes.Blank("Main Camera", null, "MainCamera").AddComponent<Camera>();
		main.gameObject.AddComponent<CameraShake>();
		CameraController cc = CameraController.Manager;
		SpecialAttack special = Scenes.Add<SpecialAttack>("Special");
		special.background = new UITweener[] { Backdrop("BG 0"), Backdrop("BG 1") };
		special.blurImage = Backdrop("Blur");
		Scenes.Blank("P1", null, "P1");
		GameObject p2 = Scenes.Blank("P2", null, "P2", false);
		CameraOverride over = p2.AddComponent<CameraOverride>();
		Camera[] cams = new Camera[2];
		for (int i = 0; i < 2; i++)
		{
			cams[i] = Scenes.Blank("Override " + i, p2, null, false).AddComponent<Camera>();
			cams[i].transform.localEulerAngles = new Vector3(0f, 30f, 0f);
		}
		SmoothFollow2D follow = cams[0].gameObject.AddComponent<SmoothFollow2D>();
		follow.target = p2.transform;
		follow.offset = new Vector3(1f, 2f, 0f);
		over.cameraOverrides = cams;
		p2.SetActive(true);
		Host.Frames(2);
		// P2's shots are mirrored.
		Assert.Equal(330f, cams[1].transform.localEulerAngles.y, 3);
		Assert.Equal(-1f, follow.offset.x);

		over.OverrideCamera(0);
		// Overriding again replaces the first camera: only camera 1 stays active and the main
		// camera is disabled.
		over.OverrideCamera(1);
		over.BlurBG();
		Assert.False(main.enabled);
		Assert.False(cams[0].gameObject.activeSelf);
		Assert.True(cams[1].gameObject.activeSelf);
		Host.RunSeconds(1.2f);
		// Only the backdrop with the active camera's index fades in; background 0 stays at 0.
		Assert.Equal(1f, ((TweenValue)special.background[1]).Value);
		Assert.Equal(1f, ((TweenValue)special.blurImage).Value);
		Assert.Equal(0f, ((TweenValue)special.background[0]).Value);

		over.OnCamera(0);
		Assert.False(cams[1].gameObject.activeSelf);
		Assert.True(cams[0].gameObject.activeSelf);
		Host.RunSeconds(1.5f);
		// With camera 0 active, SmoothFollow2D moves it to the mirrored offset (-1, 2, 0).
		Assert.True(Vector3.Distance(new Vector3(-1f, 2f, 0f), cams[0].transform.position) < 0.01f);

		over.UnBlurBG();
		over.CloseOverrideCam();
		Assert.True(main.enabled);
		// Closing the override gives control back to the camera CameraController has selected,
		// which is the main one here.
		Assert.Same(main, cc.SelectedCamera);
		Assert.False(cams[0].gameObject.activeSelf);
		Host.RunSeconds(1.2f);
		Assert.Equal(0f, ((TweenValue)special.background[1]).Value);
		Assert.Equal(0f, ((TweenValue)special.blurImage).Value);

		// Only the enabled camera shakes, then settles back.
		over.CameraShakeOverride();
		Host.Frame();
		Assert.NotEqual(Vector3.zero, main.transform.position);
		Host.RunSeconds(1.5f);
		Assert.Equal(Vector3.zero, main.transform.position);
	}
}
