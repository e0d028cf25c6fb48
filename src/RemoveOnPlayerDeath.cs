using UnityEngine;

public class RemoveOnPlayerDeath : MonoBehaviour
{
	private Player playerInf;


    // Start is called before the first frame update
    void Start()
    {
		playerInf = Player.current;
    }

    // Update is called once per frame
    void Update()
    {
		// Checked every frame; Player.current must exist by Start.
		if(playerInf.isDead)
		{
			Destroy (gameObject);
		}
    }
}
