/*
 * Swaps the main camera for one of the cameras in cameraOverrides and back. It can also show, hide
 * or blur backdrops through SpecialAttack.Manager. The main camera is
 * CameraController.SelectedCamera when a controller was found in Awake, otherwise storedCam. Start
 * waits for both player objects, then mirrors the overrides when this object is P2 and prepares
 * their bloom. OverrideCamera and CloseOverrideCam work as a pair that also shows and hides
 * backdrop currentID.
 */
using UnityEngine;
using System.Collections;

public class CameraOverride : MonoBehaviour {
    CameraController camControl;
    public Camera[] cameraOverrides;
    Camera currentCam;
    /// <summary>
    /// Remembers the main camera while an override is active, so it can be turned back on when no
    /// CameraController exists.
    /// </summary>
    public Camera storedCam;
    /// <summary>
    /// Set to P2 after mirroring so that a second pass does not flip the cameras back.
    /// </summary>
    string mirroredSide;
    int currentID;

    void Awake() {
        camControl = (CameraController)FindObjectOfType(typeof(CameraController));
    }

	// Use this for initialization
	void Start () {
	    StartCoroutine("FindCharacter");
	}

    IEnumerator FindCharacter() {
        GameObject p1 = null;
        GameObject p2 = null;

        // Checks once per frame until objects tagged P1 and P2 both exist, and only then reads
        // this object's own tag.
        while (p1 == null || p2 == null) {
            p1 = GameObject.FindGameObjectWithTag("P1");
            p2 = GameObject.FindGameObjectWithTag("P2");
            yield return null;
        }

        if (gameObject.tag == "P2" && mirroredSide != "P2") {
            mirroredSide = "P2";
            for (int x=0; x < cameraOverrides.Length; x++) {
                // Negating the local yaw mirrors each camera's view for the P2 side. For example,
                // 30 becomes -30, which Unity stores as 330.
                cameraOverrides[x].transform.localEulerAngles = new Vector3(cameraOverrides[x].transform.localEulerAngles.x,
                                                                            -cameraOverrides[x].transform.localEulerAngles.y,
                                                                            cameraOverrides[x].transform.localEulerAngles.z);
                SmoothFollow2D follow = cameraOverrides[x].GetComponent<SmoothFollow2D>();
                if(follow != null) {
                    follow.SetP2();
                }
            }
        }

        for (int x=0; x < cameraOverrides.Length; x++) {
            MobileBloom bloom = cameraOverrides[x].GetComponent<MobileBloom>();
            if (bloom) {
                bloom.FindShaders();
            }
        }
        StopCoroutine("FindCharacter");
    }
	
	public void OverrideCamera(int i) {
		// Closing first hides the backdrop of the old currentID before currentID is replaced, and
		// gives back the main camera before it is turned off below.
		if (currentCam != null) {
			CloseOverrideCam();
		}
        if (camControl != null) {
            // Disables the camera component, not its object, and keeps it in storedCam.
            camControl.SelectedCamera.enabled = false;
            storedCam = camControl.SelectedCamera;
        }
        else if (storedCam != null)
            storedCam.enabled = false;

		currentCam = cameraOverrides[i];
		currentCam.gameObject.SetActive(true);
        currentID = i;

        if (SpecialAttack.Manager != null) {
            SpecialAttack.Manager.ShowBG(i);
        }
	}

    /// <summary>
    /// Switches like OverrideCamera but leaves backdrops and currentID alone, and only deactivates
    /// the previous override instead of closing it.
    /// </summary>
    public void OnCamera(int i) {
        if (camControl != null) {
            camControl.SelectedCamera.enabled = false;
            storedCam = camControl.SelectedCamera;
        }
        else if (storedCam != null)
            storedCam.enabled = false;

		if (currentCam != null) {
			currentCam.gameObject.SetActive(false);
		}
		currentCam = cameraOverrides[i];
		currentCam.gameObject.SetActive(true);
	}

    /// <summary>
    /// The argument is not read. Whatever override is active is turned off and the main camera is
    /// re-enabled, with no backdrop change.
    /// </summary>
    public void OffCamera(int i) {
        if (currentCam != null) {
            currentCam.gameObject.SetActive(false);
            currentCam = null;
        }
        if (camControl != null) {
            camControl.SelectedCamera.enabled = true;
        }
        else if (storedCam != null)
            storedCam.enabled = true; 

    }

    public void CloseOverrideCam() {
        if (currentCam != null) {
            currentCam.gameObject.SetActive(false);
            currentCam = null;
        }
        if (camControl != null) {
            camControl.SelectedCamera.enabled = true;
        }
        else if (storedCam != null)
            storedCam.enabled = true; 

        // currentID is set only by OverrideCamera, so after OnCamera switches this still hides the
        // backdrop from the last OverrideCamera call.
        if (SpecialAttack.Manager != null) {
            SpecialAttack.Manager.HideBG(currentID);
        }
        // After this, a repeated close hides backdrop 0.
        currentID = 0;
    }

    public void CameraShakeOverride() {
        CameraExtension.ShakeCamera(0.03f);    
    }

    public void CameraShakeOverride(float shake) {
        CameraExtension.ShakeCamera(shake);    
    }

    public void BlurBG() {
        if (SpecialAttack.Manager != null) {
            SpecialAttack.Manager.BGBlur();
        }
    }

    public void UnBlurBG() {
        if (SpecialAttack.Manager != null) {
            SpecialAttack.Manager.BGOffBlur();
        }
    }
}
