using UnityEngine;

public class SeedTest : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        System.Random r = new System.Random(System.DateTime.Today.DayOfYear);

        for (int i = 0; i < 10; ++i)
        {
            Debug.Log(r.Next(10000, 99999));
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
