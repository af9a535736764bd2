using UnityEngine;

public class EndCreditTrigger : MonoBehaviour, IJumperCollider
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnCollid(Player player)
    {
        player.OnEndCredit();
    }
}
