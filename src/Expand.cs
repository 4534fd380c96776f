/*
 * Shows or hides a shop item's info, button image and buy label by setting their alpha, and opens
 * a processing window for a purchase.
 */
using UnityEngine;

public class Expand : MonoBehaviour {

	public Transform target; //Target transform to move to.
	
	public UILabel Info;
	public UISprite ButtonImage;
	public UILabel BuyLabel;
	
	public bool isSelected = false;
	
	public GameObject ProcessWindow;

	public void Open ()
	{
		// Open acts only while closed; Close always hides.
		if(isSelected == false) 
		{
			Debug.Log("Open");
			isSelected = true;
			
			Color tempcolor = Info.color;
			tempcolor.a = 255f;
			Info.color = tempcolor;
			
			tempcolor = ButtonImage.color;
			tempcolor.a = 255f;
			ButtonImage.color = tempcolor;
			
			tempcolor = BuyLabel.color;
			tempcolor.a = 255f;
			BuyLabel.color = tempcolor;
			
			return;
		}
    }
	
	public void Close () 
	{
		Debug.Log("Close");
		isSelected = false;
		
		Color tempcolor = Info.color;
		tempcolor.a = 0f;
		Info.color = tempcolor;
		
		tempcolor = ButtonImage.color;
		tempcolor.a = 0f;
		ButtonImage.color = tempcolor;
		
		tempcolor = BuyLabel.color;
		tempcolor.a = 0f;
		BuyLabel.color = tempcolor;
		
	}
	
	public void ProcessPurchase ()
	{		
		GameObject clone = (GameObject) Instantiate(ProcessWindow, Vector3.zero, Quaternion.identity);
		
		// The window is parented under the object named ProcessPanel. Reparenting keeps the world
		// scale, so the local scale is reset to one next.
		clone.transform.parent = GameObject.Find("ProcessPanel").transform;
		clone.transform.localScale = new Vector3(1f,1f,1f);
	}

}
