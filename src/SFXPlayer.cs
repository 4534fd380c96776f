/*
 * Awake loads one clip from Resources/Audio for each name in SFXKey, and PlaySFX plays a clip by
 * its index.
 */
using UnityEngine;

public class SFXPlayer : MonoBehaviour
{
	public string[] SFXKey;
	AudioClip[] SFX;

	void Awake()
	{
		SFX = new AudioClip[SFXKey.Length];
		
		for(int i = 0;i < SFXKey.Length;i++)
		{
			SFX[i] = (AudioClip)Resources.Load("Audio/" + SFXKey[i],typeof(AudioClip));
		}
	}

	public void PlaySFX(int i)
	{
		Audio.Manager.PlaySound(SFX[i], false);
	}
}
