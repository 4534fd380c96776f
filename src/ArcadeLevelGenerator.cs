/*
 * Rebuilds the arcade level grid each time it is enabled. It puts the panel and grid at fixed
 * heights and creates one item per level up to Game.Manager.P2.ArcadeLevel, numbered from 1.
 * UIGrid then lays the items out, and the grid moves to its final height. Disabling destroys every
 * child of the grid, so the next enable starts from an empty grid.
 */
using UnityEngine;

public class ArcadeLevelGenerator : MonoBehaviour
{
    public Transform gridParent;
    public UIPanel gridPanel;
    public GameObject gridItem;
    void OnEnable()
    {
        gridPanel.gameObject.transform.localPosition = new Vector3(
		    gridPanel.gameObject.transform.localPosition.x,
		    -39.45f,
		    gridPanel.gameObject.transform.localPosition.z);
	    gridParent.transform.localPosition = new Vector3(
		    gridParent.transform.localPosition.x, 
		    158.61f, 
		    gridParent.transform.localPosition.z);
        // A level count of zero or less creates no items.
        for (int i = 0; i < Game.Manager.P2.ArcadeLevel; i++)
        {
            GameObject item = (GameObject)Instantiate(gridItem, Vector3.zero, Quaternion.identity);
            // For i = 6 the name is "Level 007".
            item.name = "Level " + string.Format("{0:000}", (i + 1));
            item.transform.parent = gridParent;
            item.transform.localScale = Vector3.one;
            UIDragObject dg = item.GetComponent<UIDragObject>();
            dg.target = gridParent;
            ArcadeLevelController alc = item.GetComponent<ArcadeLevelController>();
            alc.EnemyLevel = i + 1;
            alc.Initialize();
        }
        gridParent.gameObject.GetComponent<UIGrid>().Reposition();
	    Vector3 pos = gridParent.transform.localPosition;
	 pos.Set(gridParent.transform.localPosition.x,
		    138.5f,
		    gridParent.transform.localPosition.z);
	    gridParent.transform.localPosition = pos;
    }
    void OnDisable()
    {
        foreach (Transform child in gridParent.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
