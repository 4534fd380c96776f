using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses copies of prefabs instead of creating and destroying them. Pool.Destroy deactivates a
/// pooled copy and parks it under the pool, and Pool.Instantiate hands it out again.
/// </summary>
public class Pool : MonoBehaviour
{
	Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	Dictionary<GameObject, List<GameObject>> idle = new Dictionary<GameObject, List<GameObject>>();
	
	private static Pool instance = null;
	public static Pool Manager{
		get{
			// Lookup order is the scene first, then the "System/Pool Manager" resource, then a bare
			// new component.
			if(instance == null) instance = (Pool)FindObjectOfType(typeof(Pool));
			if(instance == null) {
				Debug.LogWarning("Pool Manager not found! Instantiating from resources.");
				try{
					GameObject tObj = (GameObject)Object.Instantiate(Resources.Load("System/Pool Manager"));
					tObj.name = "Pool Manager";
					instance = tObj.GetComponent<Pool>();
				}catch{
					Debug.LogWarning("Pool Manager not found in resources! Creating new instance.");
					GameObject tObj = new GameObject();
					instance = tObj.AddComponent<Pool>();
					tObj.name = "Pool Manager";
				}
			}
			return instance;
		}
	}
	
	void Awake(){
		if(instance == null) instance = (Pool)FindObjectOfType(typeof(Pool));
		
		DontDestroyOnLoad(instance);
	}
	
	public static new GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation){
		Pool pool = Manager;
		List<GameObject> free;
		if(pool.idle.TryGetValue(original, out free)){
			// Copies left in a scene that was unloaded are gone; skip them.
			while(free.Count > 0){
				GameObject go = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
				if(go == null) continue;
				
				go.transform.parent = null;
				go.transform.position = position;
				go.transform.rotation = rotation;
				go.SetActive(true);
				return go;
			}
		}
		
		GameObject copy = (GameObject)Object.Instantiate(original, position, rotation);
		pool.prefabOf[copy] = original;
		return copy;
	}
	
	/// <summary>
	/// Objects the pool did not make are destroyed as usual.
	/// </summary>
	public static new void Destroy(GameObject go){
		Pool pool = Manager;
		GameObject original;
		if(!pool.prefabOf.TryGetValue(go, out original)){
			Object.Destroy(go);
			return;
		}
		
		List<GameObject> free;
		if(!pool.idle.TryGetValue(original, out free)){
			free = new List<GameObject>();
			pool.idle[original] = free;
		}
		if(free.Contains(go)) return;
		
		go.SetActive(false);
		go.transform.parent = pool.transform;
		free.Add(go);
	}
}
