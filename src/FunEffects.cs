/*
 * Serializable settings for one named effect: emitter, particle systems, looping flags and audio.
 * PlaySound plays the clip through Audio.Manager and keeps the returned source, so calls made
 * while that source is still playing are ignored.
 */
using UnityEngine;
[System.Serializable]
public class FunEffects {
    public string Name;
    public Transform emitter;
    public bool useEmitter;
    public int particleCount;
    public ParticleSystem particle;
    public ParticleSystem subEmitter;
    public bool useExisting;
    public bool parentToEmitter;
    public bool isLooping = true;
    [HideInInspector]
    public AudioClip audioClip;
    public string audioKey;
    public bool loopAudio;
    [HideInInspector]
    public AudioSource asource;

    public void PlaySound() {
        if (asource != null && asource.isPlaying) {
            return;
        } 

        if(audioClip) {
            asource = Audio.Manager.PlaySound(audioClip, loopAudio);
        }
    }
}
