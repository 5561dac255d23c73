/*
 * Destroys its own GameObject in Awake, as soon as the object loads.
 */
using UnityEngine;

public class AlwaysDestroyOnLoad : MonoBehaviour
{
    private void Awake()
    {
        Destroy( gameObject );
    }
}
