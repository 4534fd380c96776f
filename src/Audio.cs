using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays clips on audio sources kept on its own object, reusing any source that has stopped.
/// Looping clips are music and follow musicVolume; the others follow soundVolume.
/// </summary>
public class Audio : MonoBehaviour
{
	public float musicVolume = 1f;
	public float soundVolume = 1f;
	
	List<AudioSource> sources = new List<AudioSource>();
	
	private static Audio instance = null;
	public static Audio Manager{
		get{
			// Lookup order is the scene first, then the "System/Audio Manager" resource, then a bare
			// new component.
			if(instance == null) instance = (Audio)FindObjectOfType(typeof(Audio));
			if(instance == null) {
				Debug.LogWarning("Audio Manager not found! Instantiating from resources.");
				try{
					GameObject tObj = (GameObject)Instantiate(Resources.Load("System/Audio Manager"));
					tObj.name = "Audio Manager";
					instance = tObj.GetComponent<Audio>();
				}catch{
					Debug.LogWarning("Audio Manager not found in resources! Creating new instance.");
					GameObject tObj = new GameObject();
					instance = tObj.AddComponent<Audio>();
					tObj.name = "Audio Manager";
				}
			}
			return instance;
		}
	}
	
	#region UNITY EVENTS
	
	void Awake(){
		if(instance == null) instance = (Audio)FindObjectOfType(typeof(Audio));
		
		DontDestroyOnLoad(instance);
	}
	
	void Update(){
		// The volume sliders write the fields directly, so playing sources pick them up here.
		foreach(AudioSource source in sources){
			if(source.isPlaying) source.volume = source.loop ? musicVolume : soundVolume;
		}
	}
	#endregion
	
	#region PUBLIC METHODS
	public AudioSource PlaySound(AudioClip clip){
		return PlaySound(clip, false);
	}
	
	/// <summary>
	/// A null clip still gets a source, which simply does not play.
	/// </summary>
	public AudioSource PlaySound(AudioClip clip, bool loop){
		AudioSource source = null;
		foreach(AudioSource s in sources){
			if(!s.isPlaying){
				source = s;
				break;
			}
		}
		if(source == null){
			source = gameObject.AddComponent<AudioSource>();
			sources.Add(source);
		}
		
		source.clip = clip;
		source.loop = loop;
		source.volume = loop ? musicVolume : soundVolume;
		if(clip) source.Play();
		return source;
	}
	#endregion
}
