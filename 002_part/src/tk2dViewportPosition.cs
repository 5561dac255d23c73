/*
 * Places the object at a viewport point of the main camera plus a world offset, at start and every
 * frame unless UpdateEachFrame is off, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
class tk2dViewportPosition : MonoBehaviour
{
    public Vector3 positionViewport = Vector3.zero;
    public Vector3 positionOffset = Vector3.zero;

    public bool UpdateEachFrame = true;

    public void Commit()
    {
        // The viewport z is the distance in front of the camera; e.g. (1, 1, 10) is the top-right
        // corner 10 units away.
        transform.position = Camera.main.ViewportToWorldPoint(positionViewport) + positionOffset;
    }
	
	// Use this for initialization
	void Start ()
	{
        Commit();
	}
	
	// Update is called once per frame
	void Update () {
		if (!UpdateEachFrame)
            return;
        
        Commit();
	}
}
