using UnityEngine;

// hit effect emitter that reads the surface normal and point of up to maxContact contacts
public class EffectsEmiitter : MonoBehaviour {

	public int maxContact= 1;
		
	void OnCollisionEnter(Collision col)
	{
		ContactPoint[] contacts = col.contacts;
		for (int i = 0; i < contacts.Length; i++)
		{
			// Contacts beyond maxContact are skipped; zero or less skips every contact.
			if(i<maxContact)
			{
				// Turns world up onto the contact normal.
				Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contacts[i].normal);
				Vector3 position = contacts[i].point;
			}
		}
	}

}
