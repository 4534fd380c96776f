using UnityEngine;

public class ArcadeLevelGenerator : MonoBehaviour
{
    public Transform gridParent;
    public UIPanel gridPanel;
    public GameObject gridItem;
    void OnEnable()
    {
        // Fixed offsets put the panel and grid back at the top of the list every time this screen
        // opens.
        gridPanel.gameObject.transform.localPosition = new Vector3(
		    gridPanel.gameObject.transform.localPosition.x,
		    -39.45f,
		    gridPanel.gameObject.transform.localPosition.z);
	    gridParent.transform.localPosition = new Vector3(
		    gridParent.transform.localPosition.x, 
		    158.61f, 
		    gridParent.transform.localPosition.z);
        // Builds one item per level, numbered from 1 up to P2.ArcadeLevel. A value of 0 leaves the
        // grid empty.
        for (int i = 0; i < Game.Manager.P2.ArcadeLevel; i++)
        {
            GameObject grid = (GameObject)Instantiate(gridItem, Vector3.zero, Quaternion.identity);
            // Zero padding keeps name order equal to level order, e.g. "Level 009" sorts before
            // "Level 010".
            grid.name = "Level " + string.Format("{0:000}", (i + 1));
            grid.transform.parent = gridParent;
            // Assigning parent keeps the world scale, so the local scale is reset to keep the
            // parent's scale from changing item size.
            grid.transform.localScale = Vector3.one;
            UIDragObject dg = grid.GetComponent<UIDragObject>();
            dg.target = gridParent;
            ArcadeLevelController alc = grid.GetComponent<ArcadeLevelController>();
            alc.EnemyLevel = i + 1;
            alc.Initialize();
        }
        UIGrid GridScrollController = gridParent.gameObject.GetComponent<UIGrid>();
        GridScrollController.Reposition();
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
            // Items are rebuilt on every enable. Destroy only takes effect at the end of the
            // frame.
            Destroy(child.gameObject);
        }
    }
}
