/*
 * Plays a scripted conversation one entry at a time, typing each line into a label letter by
 * letter and showing the entry's avatars and name. Update sets the avatar sprites and name for
 * entryIndex, decides whether typing goes on, and calls TypeDialogue. OnNext either finishes the
 * current line or advances; on the last entry it runs OnSkip, which applies every end action in
 * order. OnLocalize swaps in translated names and lines.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DialogueAction
{
	public EndActions Action;
	public int Parameter;
}

[System.Serializable]
public class DialogueEntry
{
	public string leftImage;
	public string rightImage;
	public string avatarName;
	public string dialogueText;
	public string sceneBG;
	public float letterPause = 0.1f;
}

public class DialogueController : MonoBehaviour {
	
	public string key;
	
	public UISprite sprSceneBG;
	public UISprite sprLeftAvatar;
	public UISprite sprRightAvatar;
	public UILabel txtName;
	public UILabel txtDialogue;
	
	public DialogueAction[] endActions;
	public List<DialogueEntry> entries;
	public int entryIndex = 0;
	private bool isTyping;
	private float lastType;
	/// <summary>
	/// The line being typed and the next character to append; both are reset together whenever the
	/// line changes.
	/// </summary>
	private char[] charArray;
	private int charIndex;
	private string[] avatarKeys;
	
	//INITIALIZE
	void Start ()
	{
		txtDialogue.text = string.Empty;
		// Start runs after OnEnable, so this reads the first line after any localization has been
		// applied.
		charArray = entries[0].dialogueText.ToCharArray();
		lastType = Time.time;
	}
	
	void OnEnable()
	{
		if(Localization.instance != null) {
			OnLocalize(Localization.instance);
		}
	}
	
	void OnLocalize(Localization loc)
	{
		string font = loc.Get("Font");
		// The font name comes from the localization table; when the lookup returns the key itself,
		// Font, the current font stays.
		if(font != "Font" && txtDialogue.font.name != font) {
			GameObject f = (GameObject)Resources.Load("Fonts/"+font,typeof(GameObject));					
			txtDialogue.font = f.GetComponent<UIFont>();
		}
		
		// Avatar names are looked up by their first value, kept in avatarKeys. Lines use key +
		// "Dialogue" + index, e.g. key "Intro" with entry 2 gives "IntroDialogue2". A result equal
		// to the key leaves the entry unchanged.
		if(avatarKeys == null) avatarKeys = entries.ConvertAll(e => e.avatarName).ToArray();
		for(int i=0;i<entries.Count;i++) {
			
			string avatarName = loc.Get(avatarKeys[i]);
			if(avatarName != avatarKeys[i]) {
				entries[i].avatarName = avatarName;
			}
			
			string dialogueText = loc.Get(key+"Dialogue"+i);
			if(dialogueText != key+"Dialogue"+i) {
				entries[i].dialogueText = dialogueText;
			}
		}
		
		// A line being typed in another language starts again in this one.
		if(charArray != null && new string(charArray) != entries[entryIndex].dialogueText) {
			charArray = entries[entryIndex].dialogueText.ToCharArray();
			charIndex = 0;
			txtDialogue.text = string.Empty;
		}
	}
	
	void Update ()
	{
		if(!string.IsNullOrEmpty(entries[entryIndex].leftImage)) {
			if(sprLeftAvatar.spriteName != entries[entryIndex].leftImage) {
				sprLeftAvatar.spriteName = entries[entryIndex].leftImage;
				// Resized only when the sprite changes.
				sprLeftAvatar.MakePixelPerfect();
			}
			sprLeftAvatar.transform.gameObject.SetActive(true);
		}
		else {
			sprLeftAvatar.transform.gameObject.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(entries[entryIndex].rightImage)) {
			if(sprRightAvatar.spriteName != entries[entryIndex].rightImage) {
				sprRightAvatar.spriteName = entries[entryIndex].rightImage;
				sprRightAvatar.MakePixelPerfect();
			}
			sprRightAvatar.transform.gameObject.SetActive(true);
		}
		else {
			sprRightAvatar.transform.gameObject.SetActive(false);
		}
		
		if(txtName.text != entries[entryIndex].avatarName) {
			txtName.text = entries[entryIndex].avatarName;
		}
		

		// The typed text is a prefix of the full line and sorts before it, so typing goes on until
		// the two strings are equal.
		isTyping =  (string.Compare(txtDialogue.text, entries[entryIndex].dialogueText) < 0);
		TypeDialogue ();
	}
	
	public void TypeDialogue()
	{
		if (isTyping && Time.time > lastType + entries[entryIndex].letterPause)
		{	
			// A bracketed run is shown in one step: the characters up to the closing bracket are
			// appended together, and then the append below adds the bracket itself, so [ab]
			// appears at once.
			if((charArray[charIndex] == '[')) {
				string temp = string.Empty;
				while((charArray[charIndex] != ']')) {
					temp += charArray[charIndex];	
					charIndex++;
				}
				
				txtDialogue.text += temp;
			}
			
			lastType = Time.time;	
			txtDialogue.text += charArray[charIndex];
			charIndex++;
		}	
	}
	
	public void OnNext()
	{		
		// On the last entry OnSkip plays it.
		if (entryIndex < entries.Count - 1) Game.Manager.PlayButton();
				
		
		// A tap while typing only completes the line; isTyping is still true, so the entry
		// advances only on the next tap.
		if (isTyping)
		{
			txtDialogue.text = entries[entryIndex].dialogueText;
		}			
		
		if (entryIndex >= entries.Count - 1)
		{
			OnSkip();
		}
		else if (isTyping == false)
		{
			entryIndex = Mathf.Clamp(entryIndex + 1, 0, entries.Count - 1);
			charArray = entries[entryIndex].dialogueText.ToCharArray();
			charIndex = 0;
			txtDialogue.text = string.Empty;
			
			isTyping = false;
		}
	}
	
	public void OnSkip()
	{
		Game.Manager.PlayButton();
		for (int i = 0; i < endActions.Length; i++)
		{
			switch (endActions[i].Action)
			{
			case EndActions.MapState:
				Game.MapState = (MapStates)endActions[i].Parameter;
				break;
			case EndActions.DialogueState:
				Game.DialogueState = (DialogueStates)endActions[i].Parameter;
				break;
			case EndActions.Level:
				Game.Manager.LoadLevel(endActions[i].Parameter);
				break;			
			case EndActions.TutorialState:
				Game.TutorialState = (TutorialStates)endActions[i].Parameter;
				// TutorialState both sets the state and loads the level with the same Parameter.
				Game.Manager.LoadLevel(endActions[i].Parameter);
				break;
			}
		}
	}
}
