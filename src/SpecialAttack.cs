/*
 * Scene singleton for special-attack visuals. It plays indexed background tweeners and a blur
 * tweener forward or backward. Manager caches the first instance it finds and returns null while
 * none exists.
 */
using UnityEngine;

public class SpecialAttack : MonoBehaviour {
    public UITweener[] background;
    public UITweener blurImage;
    
    public UISprite characterPortrait;
    public UITweener characterTweener;

    static SpecialAttack instance;
    public static SpecialAttack Manager {
         get {
            if (instance == null)
                instance = (SpecialAttack)FindObjectOfType(typeof(SpecialAttack));

            return instance; 
        }
    }

	// Use this for initialization
	void Awake () {
	
	}
	
	public void ShowBG(int i) {
        // Indices past the end are ignored. Play(true) runs forward and Play(false) runs in
        // reverse, so HideBG undoes ShowBG.
        if (i < background.Length)
		    background[i].Play(true);
	}

    public void HideBG(int i) {
        if (i < background.Length)
            background[i].Play(false);
    }

    public void BGBlur() {
        blurImage.Play(true);
    }

    public void BGOffBlur() {
        blurImage.Play(false);
    }
}
