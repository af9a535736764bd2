/*
 * Stores coin, pattern and marker ids on a scene object; it draws no gizmos.
 */
using UnityEngine;

public class CoinModuleInfo : MonoBehaviour
{
    //the -1 is often used as initialisation value
    public int CoinID = -1;
    public int PatternID = -1;

    public int ID;

    private void OnDrawGizmos()
	{

	}
}
