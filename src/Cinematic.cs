using UnityEngine;

/// <summary>
/// Cut-scene state. While State is Start the battle, the cameras and the tutorial wait; every change
/// of State is announced through OnStateChange.
/// </summary>
public class Cinematic : MonoBehaviour
{
	public delegate void StateChange(CinematicState state);
	public event StateChange OnStateChange;
	
	CinematicState state = CinematicState.End;
	public CinematicState State{
		get{ return state; }
		set{
			state = value;
			if(OnStateChange != null) OnStateChange(state);
		}
	}
	
	private static Cinematic instance = null;
	public static Cinematic Manager{
		get{
			// Lookup order is the scene first, then the "System/Cinematic Manager" resource, then a
			// bare new component.
			if(instance == null) instance = (Cinematic)FindObjectOfType(typeof(Cinematic));
			if(instance == null) {
				Debug.LogWarning("Cinematic Manager not found! Instantiating from resources.");
				try{
					GameObject tObj = (GameObject)Instantiate(Resources.Load("System/Cinematic Manager"));
					tObj.name = "Cinematic Manager";
					instance = tObj.GetComponent<Cinematic>();
				}catch{
					Debug.LogWarning("Cinematic Manager not found in resources! Creating new instance.");
					GameObject tObj = new GameObject();
					instance = tObj.AddComponent<Cinematic>();
					tObj.name = "Cinematic Manager";
				}
			}
			return instance;
		}
	}
	
	void Awake(){
		if(instance == null) instance = (Cinematic)FindObjectOfType(typeof(Cinematic));
		
		DontDestroyOnLoad(instance);
	}
}
