/*
 * Keeps one persistent catalogue of arenas. The inspector array `arenas` feeds a static name
 * dictionary, and each entry's `Unlocked` flag is loaded from and saved to a stored int array
 * under the "Arenas" key. `Manager` finds the component in the scene, or instantiates the resource
 * prefab, or builds a bare object as a last resort. `Start` seeds the stored array from the
 * defaults on first run and then applies it. `OnDisable` and `OnApplicationQuit` write the current
 * flags back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Arena : MonoBehaviour
{
	
	public ArenaEntry[] arenas;
	
	static Arena instance = null;
	
	/// <summary>
	/// Static, so it survives across instances; it is filled in `Start`, and a repeated `Name`
	/// keeps the later entry.
	/// </summary>
	public static Dictionary<string, ArenaEntry> Arenas = new Dictionary<string, ArenaEntry>();
	
	/// <summary>
	/// When true, `Start` unlocks every arena after the saved flags are applied, and the disable
	/// and quit handlers then save those unlocks.
	/// </summary>
	public bool debug = false;
	
	public static Arena Manager
	{
		get
		{
			if(instance == null)
			{
				instance = (Arena) FindObjectOfType(typeof(Arena));
			}
			
			if (instance == null)
			{
				Debug.LogWarning("Arena Manager not found! Instantiating from resources.");
				
				// `Instantiate` throws when the prefab fails to load, so the catch falls back to a
				// new object carrying only an `Arena` component.
				try
				{
					GameObject arena = Instantiate (Resources.Load("System/Arena Manager")) as GameObject;
					arena.name = "Arena Manager";
					instance = arena.GetComponent<Arena>();
				}
				catch
				{
					Debug.LogWarning("Arena Manager not found in resources! Creating new instance.");
					GameObject arena = new GameObject();
					instance = arena.AddComponent<Arena>();
					arena.name = "Arena Manager";
				}
			}
			return instance;
		}
		
	}

	void Awake()
	{
		if(instance == null)
		{
			instance = (Arena) FindObjectOfType(typeof(Arena));
		}
		
		// The object is kept across scene loads, so the saved flags live for the whole session.
		DontDestroyOnLoad(instance);
	}

	void Start()
	{
		foreach(ArenaEntry e in arenas) Arenas[e.Name] = e;
		
		// On first run, the stored array is built from the inspector defaults: 1 for unlocked, 0
		// for locked.
		if(!SecurePrefs.HasKey("Arenas"))
		{
			int[] temp = new int[arenas.Length];
			
			for(int i = 0; i < arenas.Length; i++)
			{
				temp[i] = arenas[i].Unlocked ? 1 : 0;
			}
			
			ArrayPrefs.SetIntArray("Arenas", temp);
		}
		
		int[] vals = ArrayPrefs.GetIntArray("Arenas");
		// Flags are matched by index, so reordering arenas shifts unlocks. Arenas past the end of
		// the saved array keep their defaults.
		for ( int i = 0; i < arenas.Length && i < vals.Length; i++)
		{
			arenas[i].Unlocked = (vals[i]==1)?true:false;
		}
		
		if(debug) {
			for(int i=0;i<arenas.Length;i++) {
				arenas[i].Unlocked = true;
			}
		}
	}

	void OnDisable()
	{
		int[] temp = new int[arenas.Length];
		
		for(int i = 0; i < arenas.Length; i++)
		{
			temp[i] = arenas[i].Unlocked ? 1 : 0;
		}
		
		ArrayPrefs.SetIntArray("Arenas", temp);
	}
	
	void OnApplicationQuit()
	{
		int[] temp = new int[arenas.Length];
		
		for(int i = 0; i < arenas.Length; i++)
		{
			temp[i] = arenas[i].Unlocked ? 1 : 0;
		}
		
		// Unlike `OnDisable`, this skips writing when there are no arenas, so an empty array never
		// overwrites saved flags on quit.
		if(temp.Length > 0) ArrayPrefs.SetIntArray("Arenas", temp);
	}

	/// <summary>
	/// These getters index the inspector array, the same order the saved flags use; an out-of-range
	/// index throws.
	/// </summary>
	public string GetName(int iVal)
	{
		return arenas[iVal].Name;
	}
	
	public int GetIndex(int iVal)
	{
		return arenas[iVal].levelIndex;
	}
	
	public ArenaEntry GetArena(int iVal)
	{
		return arenas[iVal];
	}
}
