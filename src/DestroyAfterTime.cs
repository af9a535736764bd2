using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public float Timer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Timer += Time.deltaTime;
        if( Timer >= 0.5f)
        {
            Destroy(gameObject);
        }
    }
}
