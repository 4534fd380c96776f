using UnityEngine;

/// <summary>
/// A fighter's table of effects (particles and a sound each), played by index at a point.
/// </summary>
public class EffectsController : MonoBehaviour
{
	public FunEffects[] effect;

	private void Awake()
	{
		// Sounds are looked up once by key.
		for(int i = 0; i < effect.Length; i++)
		{
			if(effect[i].audioClip == null && !string.IsNullOrEmpty(effect[i].audioKey))
			{
				effect[i].audioClip = (AudioClip)Resources.Load("Audio/" + effect[i].audioKey, typeof(AudioClip));
			}
		}
	}

	public void PlayEffect(int i, Vector3 position)
	{
		if(i < 0 || i >= effect.Length)
			return;

		FunEffects fx = effect[i];
		Vector3 at = (fx.useEmitter && fx.emitter) ? fx.emitter.position : position;

		if(fx.particle)
		{
			if(fx.parentToEmitter && fx.emitter)
			{
				fx.particle.transform.parent = fx.emitter;
			}
			fx.particle.transform.position = at;
			// Restarted from the start.
			fx.particle.Stop();
			fx.particle.Clear(true);
			fx.particle.Play();
		}

		if(fx.subEmitter)
		{
			fx.subEmitter.transform.position = at;
			fx.subEmitter.Play();
		}

		// One sound at a time per effect.
		fx.PlaySound();
	}
}
