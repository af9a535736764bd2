/*
 * Unity component storing three public integer identifiers on a GameObject.
 */
using UnityEngine;

public class MobModuleInfo : MonoBehaviour
 {
        
    /// <summary>
    /// new int() evaluates to 0, so ID defaults to zero.
    /// </summary>
    public int ID = new int();
    /// <summary>
    /// -1 is the default for both MobID and PatternID.
    /// </summary>
    public int MobID = -1;
    public int PatternID = -1;
	
}
