using UnityEngine;

public class ShaderCustomTime : MonoBehaviour
{
    private int m_unscaledTimeID;

    void Awake()
    {
        m_unscaledTimeID = Shader.PropertyToID("_UnscaledTime");
    }

	// Update is called once per frame
	void Update ()
	{
	    Shader.SetGlobalFloat(m_unscaledTimeID, Time.unscaledTime);
	}
}
