/*
 * Jitters this object around a rest pose captured in Awake. The shake strength drops by shakeDecay
 * each frame until it reaches zero, and then the pose is restored when returnToPos is set. isLocal
 * chooses world or local space both for the capture and for every later write.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
    public Vector3 originPosition;
    public Quaternion originRotation;
    public float shakeDecay;
    public float shakeIntensity;
    public bool isLocal;
    public bool returnToPos = true;

    Transform myTrans;

    void Awake ()
    {
        myTrans = transform;

        if (!isLocal) {
            originPosition = myTrans.position;
            originRotation = myTrans.rotation;
        }
        else {
            originPosition = myTrans.localPosition;
            originRotation = myTrans.localRotation;
        }   
    }
    void OnEnable ()
    {
        // Cancels any shake in progress whenever the component is enabled again.
        shakeIntensity = 0f;
    }    
    void Update ()
    {
        if (shakeIntensity>0)
        {
            if(!isLocal) {
                myTrans.position = originPosition + Random.insideUnitSphere * shakeIntensity;
                // Each of the four rest-rotation components gets its own random offset of up to
                // ±0.2 × shakeIntensity.
                myTrans.rotation = new Quaternion(
                originRotation.x + Random.Range (-shakeIntensity,shakeIntensity) * .2f,
                originRotation.y + Random.Range (-shakeIntensity,shakeIntensity) * .2f,
                originRotation.z + Random.Range (-shakeIntensity,shakeIntensity) * .2f,
                originRotation.w + Random.Range (-shakeIntensity,shakeIntensity) * .2f);
            }
            else {
                myTrans.localPosition = originPosition + Random.insideUnitSphere * shakeIntensity;
                myTrans.localRotation = new Quaternion(
                originRotation.x + Random.Range (-shakeIntensity,shakeIntensity) * .2f,
                originRotation.y + Random.Range (-shakeIntensity,shakeIntensity) * .2f,
                originRotation.z + Random.Range (-shakeIntensity,shakeIntensity) * .2f,
                originRotation.w + Random.Range (-shakeIntensity,shakeIntensity) * .2f);
            }
            // Decay is per frame, not per second. Shake(0.03) with a decay of 0.001 lasts about 30
            // frames.
            shakeIntensity -= shakeDecay;
        }else if(returnToPos){
            if(!isLocal) {
                if (myTrans.position != originPosition)
                    myTrans.position = originPosition;
                if (myTrans.rotation != originRotation)
                    myTrans.rotation = originRotation;
            }
            else {
                if (myTrans.localPosition != originPosition)
                    myTrans.localPosition = originPosition;
                if (myTrans.localRotation != originRotation)
                    myTrans.localRotation = originRotation;
            }
        }
    }

    /// <summary>
    /// Also sets shakeDecay to 0.001, replacing any Inspector value.
    /// </summary>
    public void Shake(float intensity) {
        shakeIntensity = intensity;
        shakeDecay = 0.001f;
    }
}
