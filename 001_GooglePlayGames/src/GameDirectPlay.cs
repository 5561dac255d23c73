/*
 * If the scene has no root Level object, loads the scene for the configured level, or Level 1 when
 * the number is out of range.
 */
using UnityEngine;

public class GameDirectPlay : MonoBehaviour
{
	public int level = 1;

	private void Awake () {
		if (GameObject.Find ("/Level") == null) {			
			// The valid range is 1 through the configured level count; for example, with 3 levels
			// only 1 to 3 are accepted.
			if (level >= 1 && level <= Game.Config.allLevelsData.Length) {
				Application.LoadLevel ("Level " + level);
			} else {
				Application.LoadLevel ("Level 1");			
			}		
		}	
	}
}
