/*
 * Drives one arcade level button. On enable it finds the scene's ArcadeController and
 * ArcadeLevelGenerator, points its drag handle at the generator's grid and applies localization.
 * The generator then sets EnemyLevel and calls Initialize, and selecting the button passes that
 * level to the controller. ArenaEntry holds a level's name, index and unlock flag.
 */
using System;
using UnityEngine;

[Serializable] 
public class ArenaEntry
{
    public string Name;
    public int levelIndex;
    public bool Unlocked;
}
public class ArcadeLevelController : MonoBehaviour
{
    private ArcadeController Controller;
    public UILabel Label;
    public int EnemyLevel;
    public string Prefix = "Level";
    private UIDragObject dragObj;
    private ArcadeLevelGenerator generator;
    private void OnEnable()
    {
        if (Controller == null)
        {
            Controller = (ArcadeController)FindObjectOfType(typeof(ArcadeController));
        }
        if (generator == null)
        {
            generator = (ArcadeLevelGenerator)FindObjectOfType(typeof(ArcadeLevelGenerator));
        }
        if (dragObj == null)
        {
            dragObj = GetComponent<UIDragObject>();
        }
        if (dragObj.target == null)
        {
            dragObj.target = generator.gridParent;
        }
		if (Localization.instance != null)
			OnLocalize(Localization.instance);
	}
	
	public void OnLocalize(Localization loc)
	{
		string font = loc.Get("Font");
		
		// A lookup that returns its own key counts as untranslated and is skipped.
		if(font != "Font")
		{	
			if(Label.font.name != font)
			{	
				GameObject fontresource = (GameObject)Resources.Load("Fonts/" + font, typeof(GameObject));
				Label.font = fontresource.GetComponent<UIFont>();
			}
		}
		
		string prefix = loc.Get(Prefix);
		if(prefix != Prefix)
		{
			// Prefix is overwritten, so a later call uses the already localized text as its lookup
			// key.
			Prefix = prefix;
		}
	}


    public void Initialize()
    {
        // With EnemyLevel 3 and Prefix "Level", the label reads "Level 3".
        Label.text = Prefix + " " + EnemyLevel;
    }

    public void OnLevelSelect()
    {
        Controller.OnLevelSelect(EnemyLevel);
    }
}
