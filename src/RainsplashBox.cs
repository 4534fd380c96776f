/*
 * Each splash box gets its mesh from the RainsplashManager on its parent and turns itself on only
 * while its renderer is visible. Start first resets local rotation, then sizes a bounds from the
 * manager's area values and assigns the manager's pre-generated shared mesh.
 */
using UnityEngine;
public class RainsplashBox : MonoBehaviour
{
    private MeshFilter mf;
    private Bounds bounds;
    private RainsplashManager manager;

    public void Start()
    {
        transform.localRotation = Quaternion.identity;
        // Start needs a parent that carries a RainsplashManager.
        manager = transform.parent.GetComponent<RainsplashManager>();
        bounds = new Bounds(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(manager.areaSize, Mathf.Max(manager.areaSize, manager.areaHeight), manager.areaSize));
        mf = GetComponent<MeshFilter>();
        mf.sharedMesh = manager.GetPreGennedMesh();
        // The box stays disabled until OnBecameVisible turns it back on.
        enabled = false;
    }

    private void OnBecameVisible()
    {
        enabled = true;
    }

    private void OnBecameInvisible()
    {
        enabled = false;
    }

    private void OnDrawGizmos()
    {
        if (transform.parent)
        {
            // The manager is looked up again here because gizmos can be drawn in the editor before
            // Start has run.
            manager = transform.parent.GetComponent<RainsplashManager>();
            Gizmos.color = new Color(0.5f, 0.5f, 0.65f, 0.5f);
            if (manager)
            {
                // The box is shifted up by half its height so that its base sits at the
                // transform's position.
                Gizmos.DrawWireCube(transform.position + (transform.up * manager.areaHeight * 0.5f), new Vector3(manager.areaSize, manager.areaHeight, manager.areaSize));
            }
        }
    }
}
