using UnityEngine;

public static class TransformExt
{
    /// <summary>
    /// Moves object from one position to another.
    /// </summary>
    public static Coroutine Move( this Transform self, Vector3 from, Vector3 to, DalrilinLerp.Type type, float duration )
    {
        return self.Move( from, to, type, duration, true, false );
    }

    /// <summary>
    /// Moves object from one position to another.
    /// </summary>
    public static Coroutine Move( this Transform self, Vector3 from, Vector3 to, DalrilinLerp.Type type, float duration,
                                  bool ignoreZ )
    {
        return self.Move( from, to, type, duration, ignoreZ, false );
    }

    /// <summary>
    /// Moves object from one position to another.
    /// </summary>
    public static Coroutine Move( this Transform self, Vector3 from, Vector3 to, DalrilinLerp.Type type, float duration,
                                  bool ignoreZ, bool timeIndependant )
    {
        // Each call adds a new DalrilinLerp component, so overlapping moves get separate
        // components.
        DalrilinLerp dalrilinLerp = self.gameObject.AddComponent<DalrilinLerp>();
        return dalrilinLerp.BeginMove( self, from, to, type, duration, ignoreZ, timeIndependant );
    }
}
