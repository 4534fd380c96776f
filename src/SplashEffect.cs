/*
 * Splash plays the chosen EffectsController effect at its emitter's x and z, with height forced to
 * zero. It plays only if Start found a RainManager in the scene.
 */
using UnityEngine;

public class SplashEffect : MonoBehaviour
{
    private RainManager manager;
    private EffectsController controller;
    public int effectsIndex = 0;

    private void Start()
    {
        manager = (RainManager)FindObjectOfType(typeof(RainManager));
        controller = GetComponent<EffectsController>();
    }

    public void Splash()
    {
        if (manager)
            controller.PlayEffect(effectsIndex, new Vector3(controller.effect[effectsIndex].emitter.position.x, 0, controller.effect[effectsIndex].emitter.position.z));
    }
}
