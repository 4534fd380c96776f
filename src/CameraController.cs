/*
 * Switches which scene camera renders a two-player fight and keeps shadow projectors pointed at
 * it. Cameras are found by tag into per-player groups: intro, three attack groups, break and
 * special. Either CheckCameras, polled from Start until every group has a first camera, or the
 * SetupCamera coroutine builds these groups, and isCamSetup then lets OnCamera, OpenMain and
 * CloseIntermission act. Each switch disables SelectedCamera, enables the new camera, stores it
 * back in SelectedCamera and hands it to every ShadowProjector. OpenIntermission loops through the
 * main and intro views until CloseIntermission, which OnCamera and OpenMain call first, stops all
 * coroutines on this component.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps one camera enabled at a time through SelectedCamera. myCamera is Camera.main, taken in
/// Awake and again in Start, and serves as the gameplay and intermission view.
/// </summary>
public class CameraController : MonoBehaviour {
	private Camera myCamera;
	
	/// <summary>
	/// Stays false until the tagged cameras are collected. While it is false, OnCamera, OpenMain
	/// and CloseIntermission return at once, and CheckCameras keeps polling.
	/// </summary>
	[HideInInspector] public bool isCamSetup = false;
	
	/// <summary>
	/// The camera this component last enabled. Switches call SelectedCamera.enabled without a null
	/// check, so it has to reference a camera before any switch runs.
	/// </summary>
	[HideInInspector] public Camera SelectedCamera;
	
	/// <summary>
	/// Each group array holds every camera whose tag matched at setup time, in the order Unity
	/// returns them. OnCamera picks one of them at random on each switch.
	/// </summary>
	[HideInInspector] public Camera[] P1Attack1Cam;
	
	[HideInInspector] public Camera[] P1Attack2Cam;
	
	[HideInInspector] public Camera[] P1Attack3Cam;
	
	[HideInInspector] public Camera[] P1BreakCam;
	
	[HideInInspector] public Camera P1IntroCam;
	
	[HideInInspector] public Camera[] P1SpecialCam;
	
	
	[HideInInspector] public Camera[] P2Attack1Cam ;
	
	[HideInInspector] public Camera[] P2Attack2Cam;
	
	[HideInInspector] public Camera[] P2Attack3Cam ;
	
	[HideInInspector] public Camera[] P2BreakCam ;
	
	[HideInInspector] public Camera P2IntroCam ;
	
	[HideInInspector] public Camera[] P2SpecialCam ;	

    /// <summary>
    /// Filled from the scene in Start when the array is empty. Every camera switch assigns
    /// SelectedCamera to each projector's cam field so that shadows follow the active view.
    /// </summary>
    [HideInInspector]
    public ShadowProjector[] shadowProjectors;
		
	#region Singleton
	private static CameraController instance = null;
	/// <summary>
	/// Lookup order is the cached instance, then any CameraController already in the scene, then a
	/// copy of the Resources prefab. If loading or instantiating that prefab throws, a bare
	/// GameObject with a new component is used instead.
	/// </summary>
	public static CameraController Manager{
		get{
			if(instance == null) instance = (CameraController)FindObjectOfType(typeof(CameraController));
			if(instance == null) {
				Debug.LogWarning("CameraController  not found! Instantiating from resources.");
				try{
					GameObject tObj = (GameObject)Instantiate(Resources.Load("System/CameraController"));
					tObj.name = "CameraController";
					instance = tObj.GetComponent<CameraController>();
				}catch{
					Debug.LogWarning("CameraController not found in resources! Creating new instance.");
					GameObject tObj = new GameObject();
					instance = tObj.AddComponent<CameraController>();
					tObj.name = "CameraControllerr";
				}
			}
			return instance;
		}	
	}
	#endregion
	#region Unity Events
	
	/// <summary>
	/// Runs before any Start method, so Manager and SelectedCamera are already usable there.
	/// Camera.main is the first enabled camera tagged MainCamera, or null if there is none.
	/// </summary>
	void Awake(){
		if(instance == null) instance = (CameraController)FindObjectOfType(typeof(CameraController));
		
		myCamera = Camera.main;
		SelectedCamera = myCamera;
	}
	
	
	// Use this for initialization
	void Start () {
		myCamera = Camera.main;
		SelectedCamera = myCamera;

        // A non-empty array is kept as it is; only an empty one triggers the scene-wide search.
        if (shadowProjectors.Length == 0) { shadowProjectors = (ShadowProjector[])FindObjectsOfType(typeof(ShadowProjector)); }
	    instance = (CameraController)FindObjectOfType(typeof(CameraController));
		// Polls every 0.01 seconds. CheckCameras cancels this repetition itself once setup
		// succeeds, so until then the tag searches repeat on every poll where Game.isCameraReady
		// is true.
		InvokeRepeating("CheckCameras",0.01f, 0.01f);
	}
	
	/// <summary>
	/// Does nothing until Game.isCameraReady is true. After that, each call rebuilds every group
	/// from the current tags, so a later poll picks up cameras that have appeared since the
	/// previous one.
	/// </summary>
	public void CheckCameras() {
		if(Game.isCameraReady && !isCamSetup) {
			int i = 0;
			// camera intro
			P1IntroCam = GameObject.FindWithTag("P1Intro").GetComponent<Camera>();
			P2IntroCam = GameObject.FindWithTag("P2Intro").GetComponent<Camera>();
			// camera attack 1
			GameObject[] P1Attack1Cams = GameObject.FindGameObjectsWithTag("P1Attack1Cam");
			P1Attack1Cam = new Camera[P1Attack1Cams.Length];
			for(i=0;i<P1Attack1Cams.Length;i++) {
				P1Attack1Cam[i] = P1Attack1Cams[i].GetComponent<Camera>();
			}
			// camera attack 2
			GameObject[] P1Attack2Cams = GameObject.FindGameObjectsWithTag("P1Attack2Cam");
			P1Attack2Cam = new Camera[P1Attack2Cams.Length];
			for(i=0;i<P1Attack2Cams.Length;i++) {
				P1Attack2Cam[i] = P1Attack2Cams[i].GetComponent<Camera>();
			}
			// camera attack 3
			GameObject[] P1Attack3Cams = GameObject.FindGameObjectsWithTag("P1Attack3Cam");
			P1Attack3Cam = new Camera[P1Attack3Cams.Length];
			for(i=0;i<P1Attack3Cams.Length;i++) {
				P1Attack3Cam[i] = P1Attack3Cams[i].GetComponent<Camera>();
			}		
			// camera break
			GameObject[] P1BreakCams = GameObject.FindGameObjectsWithTag("P1BreakCam");
			P1BreakCam = new Camera[P1BreakCams.Length];
			for(i=0;i<P1BreakCams.Length;i++) {
				P1BreakCam[i] = P1BreakCams[i].GetComponent<Camera>();
			}
			// camera special
			GameObject[] P1SpecialCams = GameObject.FindGameObjectsWithTag("P1SpecialCam");
			P1SpecialCam = new Camera[P1SpecialCams.Length];
			for(i=0;i<P1SpecialCams.Length;i++) {
				P1SpecialCam[i] = P1SpecialCams[i].GetComponent<Camera>();
			}
			GameObject[] P2Attack1Cams = GameObject.FindGameObjectsWithTag("P2Attack1Cam");
			P2Attack1Cam = new Camera[P2Attack1Cams.Length];
			for(i=0;i<P2Attack1Cams.Length;i++) {
				P2Attack1Cam[i] = P2Attack1Cams[i].GetComponent<Camera>();
			}
			// camera attack 2
			GameObject[] P2Attack2Cams = GameObject.FindGameObjectsWithTag("P2Attack2Cam");
			P2Attack2Cam = new Camera[P2Attack2Cams.Length];
			for(i=0;i<P2Attack2Cams.Length;i++) {
				P2Attack2Cam[i] = P2Attack2Cams[i].GetComponent<Camera>();
			}
			// camera attack 3
			GameObject[] P2Attack3Cams = GameObject.FindGameObjectsWithTag("P2Attack3Cam");
			P2Attack3Cam = new Camera[P2Attack3Cams.Length];
			for(i=0;i<P2Attack3Cams.Length;i++) {
				P2Attack3Cam[i] = P2Attack3Cams[i].GetComponent<Camera>();
			}		
			// camera break
			GameObject[] P2BreakCams = GameObject.FindGameObjectsWithTag("P2BreakCam");
			P2BreakCam = new Camera[P2BreakCams.Length];
			for(i=0;i<P2BreakCams.Length;i++) {
				P2BreakCam[i] = P2BreakCams[i].GetComponent<Camera>();
			}
			// camera special
			GameObject[] P2SpecialCams = GameObject.FindGameObjectsWithTag("P2SpecialCam");
			P2SpecialCam = new Camera[P2SpecialCams.Length];
			for(i=0;i<P2SpecialCams.Length;i++) {
				P2SpecialCam[i] = P2SpecialCams[i].GetComponent<Camera>();
			}
			// check if camera been set up
			isCamSetup = (P1IntroCam != null && P2IntroCam != null && P1Attack1Cam[0] != null && P2Attack1Cam[0]!= null && P1Attack2Cam[0] != null && P2Attack2Cam[0] != null && P1Attack3Cam[0] != null && P2Attack3Cam[0] != null && P1BreakCam[0] != null && P2BreakCam[0] != null && P1SpecialCam[0] != null && P2SpecialCam[0] != null);
			if(isCamSetup) {
                // The projectors are retargeted and given Setup once here, against the current
                // SelectedCamera. Later switches only update their cam field.
                if (shadowProjectors.Length == 0) { shadowProjectors = (ShadowProjector[])FindObjectsOfType(typeof(ShadowProjector)); }

                if (shadowProjectors.Length > 0) {
                    for (int j = 0; j < shadowProjectors.Length; j++) {
                        shadowProjectors[j].cam = SelectedCamera;
                        shadowProjectors[j].Setup();
                    }
                }

                // Stops the repetition started in Start, so the groups are not rebuilt by polling
                // again.
                CancelInvoke("CheckCameras");
			} else {
				Debug.LogWarning("Not all cameras have been setup. Retrying.");
			}
		}
	}
	// setup camera
	public IEnumerator SetupCamera() {
		
		// This path builds the same groups as CheckCameras. Unlike CheckCameras, it sets
		// isCamSetup without checking the cameras it found and leaves the shadow projectors
		// untouched.
		if(!Game.isCameraReady) {
			// Restart by name only works if the coroutine was first started by its string name.
			// Stopping by name also ends this pass, so it comes after the wait.
			yield return new WaitForEndOfFrame();
			StopCoroutine("SetupCamera");
			StartCoroutine("SetupCamera");
			yield return false;
			
		} else if (!isCamSetup && Game.isCameraReady) {
			int i = 0;
			// camera intro
			P1IntroCam = GameObject.FindWithTag("P1Intro").GetComponent<Camera>();
			P2IntroCam = GameObject.FindWithTag("P2Intro").GetComponent<Camera>();
			// camera attack 1
			GameObject[] P1Attack1Cams = GameObject.FindGameObjectsWithTag("P1Attack1Cam");
			P1Attack1Cam = new Camera[P1Attack1Cams.Length];
			for(i=0;i<P1Attack1Cams.Length;i++) {
				P1Attack1Cam[i] = P1Attack1Cams[i].GetComponent<Camera>();
			}
			// camera attack 2
			GameObject[] P1Attack2Cams = GameObject.FindGameObjectsWithTag("P1Attack2Cam");
			P1Attack2Cam = new Camera[P1Attack2Cams.Length];
			for(i=0;i<P1Attack2Cams.Length;i++) {
				P1Attack2Cam[i] = P1Attack2Cams[i].GetComponent<Camera>();
			}
			// camera attack 3
			GameObject[] P1Attack3Cams = GameObject.FindGameObjectsWithTag("P1Attack3Cam");
			P1Attack3Cam = new Camera[P1Attack3Cams.Length];
			for(i=0;i<P1Attack3Cams.Length;i++) {
				P1Attack3Cam[i] = P1Attack3Cams[i].GetComponent<Camera>();
			}		
			// camera break
			GameObject[] P1BreakCams = GameObject.FindGameObjectsWithTag("P1BreakCam");
			P1BreakCam = new Camera[P1BreakCams.Length];
			for(i=0;i<P1BreakCams.Length;i++) {
				P1BreakCam[i] = P1BreakCams[i].GetComponent<Camera>();
			}
			// camera special
			GameObject[] P1SpecialCams = GameObject.FindGameObjectsWithTag("P1SpecialCam");
			P1SpecialCam = new Camera[P1SpecialCams.Length];
			for(i=0;i<P1SpecialCams.Length;i++) {
				P1SpecialCam[i] = P1SpecialCams[i].GetComponent<Camera>();
			}
			GameObject[] P2Attack1Cams = GameObject.FindGameObjectsWithTag("P2Attack1Cam");
			P2Attack1Cam = new Camera[P2Attack1Cams.Length];
			for(i=0;i<P2Attack1Cams.Length;i++) {
				P2Attack1Cam[i] = P2Attack1Cams[i].GetComponent<Camera>();
			}
			// camera attack 2
			GameObject[] P2Attack2Cams = GameObject.FindGameObjectsWithTag("P2Attack2Cam");
			P2Attack2Cam = new Camera[P2Attack2Cams.Length];
			for(i=0;i<P2Attack2Cams.Length;i++) {
				P2Attack2Cam[i] = P2Attack2Cams[i].GetComponent<Camera>();
			}
			// camera attack 3
			GameObject[] P2Attack3Cams = GameObject.FindGameObjectsWithTag("P2Attack3Cam");
			P2Attack3Cam = new Camera[P2Attack3Cams.Length];
			for(i=0;i<P2Attack3Cams.Length;i++) {
				P2Attack3Cam[i] = P2Attack3Cams[i].GetComponent<Camera>();
			}		
			// camera break
			GameObject[] P2BreakCams = GameObject.FindGameObjectsWithTag("P2BreakCam");
			P2BreakCam = new Camera[P2BreakCams.Length];
			for(i=0;i<P2BreakCams.Length;i++) {
				P2BreakCam[i] = P2BreakCams[i].GetComponent<Camera>();
			}
			// camera special
			GameObject[] P2SpecialCams = GameObject.FindGameObjectsWithTag("P2SpecialCam");
			P2SpecialCam = new Camera[P2SpecialCams.Length];
			for(i=0;i<P2SpecialCams.Length;i++) {
				P2SpecialCam[i] = P2SpecialCams[i].GetComponent<Camera>();
			}

            // Marks setup as done even if some groups came back empty. The StopCoroutine by name
            // then ends any copy of this coroutine that was started by name.
            isCamSetup = true;
            StopCoroutine("SetupCamera");
		}
	}
	
	public void OnCamera(int CameraID, int Player) {
		// CameraID 1 to 5 selects Attack1, Attack2, Attack3, Break or Special for Player 1 or 2.
		// Nothing switches while a cinematic is in its Start state or before setup, and any other
		// ID or player leaves SelectedCamera as it is.
		if (Cinematic.Manager.State == CinematicState.Start) {
			return;
		}
		
		if(!isCamSetup)
		return;
		
		// Ends the intermission loop and disables the intro cameras before switching, so the loop
		// cannot enable an intro view over the chosen camera. This also happens when no case below
		// matches.
		CloseIntermission();
		
		// set which camera
		switch(Player) {
			case 1:
				switch(CameraID) {
					case 1:
						// close current camera
						SelectedCamera.enabled = false;
						// open "ATTACK" camera
						int cam1 = UnityEngine.Random.Range(0, P1Attack1Cam.Length);
						P1Attack1Cam[cam1].enabled = true;
						SelectedCamera = P1Attack1Cam[cam1];
					break;
					case 2:
						// close current camera
						SelectedCamera.enabled = false;
						// open "WIELD" camera
						int cam2 = UnityEngine.Random.Range(0, P1Attack2Cam.Length);
						P1Attack2Cam[cam2].enabled = true;
						SelectedCamera = P1Attack2Cam[cam2];
					break;
					case 3:
						// close current camera
						SelectedCamera.enabled = false;
						// open "ATTACK2" camera
						int cam3 = UnityEngine.Random.Range(0, P1Attack3Cam.Length);
						P1Attack3Cam[cam3].enabled = true;
						SelectedCamera = P1Attack3Cam[cam3];
					break;
					case 4:
						// close current camera
						SelectedCamera.enabled = false;
						// open "1st dash" camera
						int cam4 = UnityEngine.Random.Range(0, P1BreakCam.Length);
						P1BreakCam[cam4].enabled = true;
						SelectedCamera = P1BreakCam[cam4];
					break;
					case 5:
						// close current camera
						SelectedCamera.enabled = false;
						// open "hadoken" camera
						int cam5 = UnityEngine.Random.Range(0, P1SpecialCam.Length);
						P1SpecialCam[cam5].enabled = true;
						SelectedCamera = P1SpecialCam[cam5];
					break;
				}
			break;
			case 2:
				switch(CameraID) {
					case 1:
						// close current camera
						SelectedCamera.enabled = false;
						// open "ATTACK" camera
						int cam1 = UnityEngine.Random.Range(0, P2Attack1Cam.Length);
						P2Attack1Cam[cam1].enabled = true;
						SelectedCamera = P2Attack1Cam[cam1];
					break;
					case 2:
						// close current camera
						SelectedCamera.enabled = false;
						// open "WIELD" camera
						int cam2 = UnityEngine.Random.Range(0, P2Attack2Cam.Length);
						P2Attack2Cam[cam2].enabled = true;
						SelectedCamera = P2Attack2Cam[cam2];
					break;
					case 3:
						// close current camera
						SelectedCamera.enabled = false;
						// open "ATTACK2" camera
						int cam3 = UnityEngine.Random.Range(0, P2Attack3Cam.Length);
						P2Attack3Cam[cam3].enabled = true;
						SelectedCamera = P2Attack3Cam[cam3];
					break;
					case 4:
						// close current camera
						SelectedCamera.enabled = false;
						// open "1st dash" camera
						int cam4 = UnityEngine.Random.Range(0, P2BreakCam.Length);
						P2BreakCam[cam4].enabled = true;
						SelectedCamera = P2BreakCam[cam4];
					break;
					case 5:
						// close current camera
						SelectedCamera.enabled = false;
						// open "hadoken" camera
						int cam5 = UnityEngine.Random.Range(0, P2SpecialCam.Length);
						P2SpecialCam[cam5].enabled = true;
						SelectedCamera = P2SpecialCam[cam5];
					break;	
				}
			break;		
		}
        // Runs after every call that gets past the early returns, even when no case matched, so
        // the projectors point at whatever camera is now selected.
        if (shadowProjectors.Length > 0) {
            for (int i = 0; i < shadowProjectors.Length; i++) {
                shadowProjectors[i].cam = SelectedCamera;
            }
        }
	}
	//set camera back to game play
	public void OpenMain() {
		// Returns to the main camera saved in Awake or Start, ending any running intermission
		// first.
		if(!isCamSetup)
		return;
		
		CloseIntermission();
		// close current camera
		SelectedCamera.enabled = false;
		// open "MAIN" camera
		myCamera.enabled = true;
		SelectedCamera = myCamera;

        if (shadowProjectors.Length > 0) {
            for (int i = 0; i < shadowProjectors.Length; i++) {
                shadowProjectors[i].cam = SelectedCamera;
            }
        }
	}	
	//camera round start
	public IEnumerator OpenIntermission() {
		
		// Shows the main camera, the P1 intro and the P2 intro for three seconds each, then
		// restarts itself by name. One pass takes a little over nine seconds, and the loop runs
		// until CloseIntermission or some other StopAllCoroutines call stops it.
		if (Cinematic.Manager.State == CinematicState.Start) {
			yield break;
		}
		
		if(!isCamSetup)
		yield return false;
		// make sure all camera is off
		if(SelectedCamera)
		SelectedCamera.enabled = false;
		// The intro cameras are looked up here when the setup step has not filled them yet.
		if(P1IntroCam == null)
		P1IntroCam = GameObject.FindWithTag("P1Intro").GetComponent<Camera>();
		if(P2IntroCam == null)
		P2IntroCam = GameObject.FindWithTag("P2Intro").GetComponent<Camera>();
		P1IntroCam.enabled = false;
		P2IntroCam.enabled = false;
		if(myCamera == null)
		myCamera = Camera.main;
		
		SelectedCamera = myCamera;
		myCamera.enabled = true;

        if (shadowProjectors.Length > 0) {
            for (int i = 0; i < shadowProjectors.Length; i++) {
                shadowProjectors[i].cam = SelectedCamera;
            }
        }

		yield return new WaitForSeconds(3f);
		
		// At each step the previous view is disabled before the next one is enabled, and the
		// projectors are retargeted, so only one camera renders at a time.
		myCamera.enabled = false;
		SelectedCamera = P1IntroCam;
		P1IntroCam.enabled = true;

        if (shadowProjectors.Length > 0) {
            for (int i = 0; i < shadowProjectors.Length; i++) {
                shadowProjectors[i].cam = SelectedCamera;
            }
        }
		
		yield return new WaitForSeconds(3f);
		
		P1IntroCam.enabled = false;
		SelectedCamera = P2IntroCam;
		P2IntroCam.enabled = true;

        if (shadowProjectors.Length > 0) {
            for (int i = 0; i < shadowProjectors.Length; i++) {
                shadowProjectors[i].cam = SelectedCamera;
            }
        }
		
		yield return new WaitForSeconds(3f);

		// looping coroutine: stopping by name also ends this pass, so it comes after the wait
		yield return new WaitForEndOfFrame();
		StopCoroutine("OpenIntermission");
		StartCoroutine("OpenIntermission");
	}
	
	public void CloseIntermission() {
		if(!isCamSetup)
		return;
		
		// Stops every coroutine on this component, not only OpenIntermission, so a pending
		// SetupCamera pass ends as well.
		StopAllCoroutines();
		P1IntroCam.enabled = false;
		P2IntroCam.enabled = false;
	}
	
	public void CameraShake(float intensity) {
		// SendMessage calls any Shake method on components of the selected camera's GameObject.
		// DontRequireReceiver lets the call do nothing on a view without such a method.
		SelectedCamera.SendMessage("Shake", intensity,SendMessageOptions.DontRequireReceiver);
	}
	#endregion
}
