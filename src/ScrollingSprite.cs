using UnityEngine;

public class ScrollingSprite : MonoBehaviour
{
    public Vector2 Speed;
    // Update is called once per frame
    void Update()
    {
        transform.position -= new Vector3(Speed.x, Speed.y, 0) * Time.deltaTime;
    }
}
