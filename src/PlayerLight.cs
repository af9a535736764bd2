/*
 * Each frame, publishes this object's world position as the global shader vector _LightPos, whose
 * property ID is cached once in Awake.
 */
using UnityEngine;

public class PlayerLight : MonoBehaviour {
    private Transform trsf;
    private int _LightPosID;

    private void Awake() {
        this.trsf = this.transform;
        this._LightPosID = Shader.PropertyToID("_LightPos");
    }

    void Update() {
        Shader.SetGlobalVector(this._LightPosID, this.trsf.position);
    }
}
