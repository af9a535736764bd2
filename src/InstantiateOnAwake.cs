/*
 * Holds one public GameObject reference; nothing in this class reads or acts on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstantiateOnAwake : MonoBehaviour {
    public GameObject go;

}
