using UnityEngine;

/// <summary>
/// Keeps one main camera. A camera under a root named "Dalrilin" takes priority and survives scene
/// loads; any other camera is used only when no main exists.
/// </summary>
public class DalrilinCamera : MonoBehaviour {

    private static bool isMainFound = false;

    /// <summary>
    /// The main camera.
    /// </summary>
    public static Camera Main { get; private set; }

    void Awake () {
        if (transform.root.name.Contains("Dalrilin")) { // return early for prefab DalrilinCamera instances
            if (isMainFound) {
                if (Debug.isDebugBuild) Debug.LogWarning("More than one Dalrilin Main Camera found. Using the first enabled.");
                // Only the first Dalrilin camera is kept, and later ones are destroyed.
                Destroy(gameObject);
            } else {
                // A scene camera that was made main earlier gives way to the Dalrilin camera.
                if (Main != null) Destroy(Main.gameObject);
                Main = camera;
                isMainFound = true;
                DontDestroyOnLoad(gameObject);
            }
            return;
        }

        if (Main == null) {
            Main = camera;
        } else {
            // A scene camera that comes after a main already exists is destroyed, so each scene
            // keeps the persistent camera.
            Destroy(gameObject);
        }
    }

}
