/*
 * Plays a button animation by stepping a UISprite through the atlas sprites whose names start with
 * prefix, then fading a label and sending a message to a target. Press, release and click handlers
 * call OnAnim, which only sets the StartPlaying and Reverse flags. The next Update reads those
 * flags, starts PlayAnim forward (case 1) or backward (case 2), and clears StartPlaying. Repeated
 * OnAnim(1) calls alternate between the two cases. A finished animation calls Send unless the game
 * is fading or loading.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/NorviVia/Interaction/Animated Button")]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UISprite))]
public class UIAnimatedButton : MonoBehaviour
{
	public string prefix;
	public GameObject Label;
 	public AudioClip startClip;
 	public AudioClip endClip;
	public GameObject target;
	public bool includeChildren;
	public string functionName;
	public int param;
	/// <summary>
	/// Set from animateOnStart in OnEnable, so the first Update after enabling can start an
	/// animation by itself.
	/// </summary>
	private bool StartPlaying = true;
	private UISprite mSprite;
	public UITweener Tweener;
	public bool Reverse = false;
	public float duration = 0.2f;
	public Trigger trigger = Trigger.OnPress;
	public Color newColor = Color.white;
	public Color Transparent = new Color(1f, 1f, 1f, 0f);
	public bool animateOnStart = false;
	public bool animateOnPress = true;
	public bool disableOnEnd = false;
	public bool resetOnEnd = true;
	/// <summary>
	/// Filled by RebuildSpriteList; index 0 is the frame restored on disable.
	/// </summary>
	private List<string> mSpriteNames = new List<string>();
	private float mDelta = 0f;

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	private void Start ()
	{
		RebuildSpriteList();
	}

	private void OnEnable ()
	{
		if (Label != null) {
			UILabel label = Label.GetComponent<UILabel>();
			label.color = Transparent;
		}
		StartPlaying = animateOnStart;
	}

	private void OnDisable()
	{
		if (resetOnEnd) {
			if (mSpriteNames.Count > 0) {
				// Show the first frame again, and set Reverse so the next OnAnim plays forward
				// (case 1).
				mSprite.spriteName = mSpriteNames[0];
			}
			Reverse = true;
		}
	}

	private void OnClick ()
	{
		if (Game.Manager.isFading || Game.Manager.isLoading) { return; }
		if (animateOnPress && enabled && trigger == Trigger.OnClick) {
			OnAnim(1);
		}
	}

	public void OnPress (bool isPressed)
	{
		if (Game.Manager.isFading || Game.Manager.isLoading) { return; }
		if (animateOnPress) {
			if (isPressed && (trigger == Trigger.OnPress) ||
				!isPressed && (trigger == Trigger.OnRelease)) {
				OnAnim(1);
			}	
		} else if (!isPressed) {
			// With animateOnPress off, a release plays endClip and calls Send at once, with no
			// animation.
			if (endClip != null) {
				Audio.Manager.PlaySound(endClip, false);
			}
			Send ();
		}
	}

	public IEnumerator PlayAnim (int i)
	{
		switch (i) 
		{
		case 1:
			if (mSpriteNames.Count > 0 && Application.isPlaying) {
				if (startClip != null) {
					Audio.Manager.PlaySound(startClip, false);
				}
				for (int j = 0; j < mSpriteNames.Count; ++j) {
					// If the animated change doesn't take, tweak this number to be lower.
					mDelta = Time.deltaTime;
					mSprite.spriteName = mSpriteNames[j];
					yield return new WaitForSeconds(mDelta * duration);
				}

				// We play the fade in to the button label.
				if (Label != null) {
					TweenColor.Begin(Label, duration, newColor);
				}
				if (!Game.Manager.isFading && !Game.Manager.isLoading) {
					Send ();
				}
			}
			break;
		case 2:
			if (mSpriteNames.Count > 0 && Application.isPlaying) {
		
				// We play the fade out for the button label.
				if (Label != null) {
					TweenColor.Begin(Label, duration, Transparent);
				}
				if (endClip != null) {
					Audio.Manager.PlaySound(endClip, false);
				}
				// Backward pass: frames run from last to first while the label fades out.
				for (int j = mSpriteNames.Count - 1; j >= 0; --j) {
					// If the animated change doesn't take, tweak this number to be faster.
					mDelta = Time.deltaTime;
					mSprite.spriteName = mSpriteNames[j];
					yield return new WaitForSeconds(mDelta * duration);
				}
				if (!Game.Manager.isFading && !Game.Manager.isLoading) {
					Send ();
				}
			}
			break;
		}
		yield break;
	}
	public void FadeInCallback()
	{
		if (Label != null) {
			
			UITweener tween = TweenColor.Begin(Label, 0.5f, Color.red);
			tween.style = UITweener.Style.PingPong;
			
		}
	}

	public void OnAnim (int i)
	{
		// If Reverse is set, clearing it makes Update play forward; otherwise i == 1 sets it and
		// Update plays backward.
		if (Reverse) {
			StartPlaying = true;
			Reverse = false;
		}
		else {
			Reverse = i == 1;
			StartPlaying = true;
		}
	}
	
	private void Update()
	{
		if (StartPlaying && Reverse) {
			StartCoroutine("PlayAnim", 2);
			StartPlaying = false;
			return;
		} else if (StartPlaying && !Reverse) {
			StartCoroutine("PlayAnim", 1);
			StartPlaying = false;
			return;
		}
	}

	public void Send ()
	{
		// Returns first when disabled or inactive, so a disableOnEnd button sends only once until
		// it is re-enabled.
		if (!enabled || !gameObject.active) return;

		if (disableOnEnd && enabled) {
			// disable button at end of animation
			enabled = false;
		}

		if ((target != null) && !string.IsNullOrEmpty(functionName))
		{
			if (includeChildren)
			{
				// GetComponentsInChildren includes target's own transform, so target and its
				// descendants get the message; DontRequireReceiver skips objects without the
				// method.
				Transform[] transforms = target.GetComponentsInChildren<Transform>();
				foreach (Transform t in transforms) t.gameObject.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);								
			}
			else
			{
				target.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Rebuild the sprite list.
	/// </summary>
	
	public void RebuildSpriteList ()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();

		if (mSprite != null && mSprite.atlas != null)
		{
			List<UIAtlas.Sprite> sprites = mSprite.atlas.spriteList;
			
			foreach (UIAtlas.Sprite sprite in sprites)
                        {
				// An empty prefix accepts every sprite in the atlas.
				if (string.IsNullOrEmpty(prefix) || sprite.name.StartsWith(prefix))
                                {
					mSpriteNames.Add(sprite.name);
				}
                        }
			// Sorting by name sets the frame order, e.g. btn01, btn02, btn03 play in that order
			// going forward.
			mSpriteNames.Sort();
		}
	}
}
