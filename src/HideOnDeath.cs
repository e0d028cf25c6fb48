using UnityEngine;

/// <summary>
/// Disables its own GameObject the first frame the current player is dead; it stays off until
/// something re-enables it.
/// </summary>
public class HideOnDeath : MonoBehaviour
{
    public Player playerInf;
    // Start is called before the first frame update
    void Start()
    {
        playerInf = Player.current;
    }

    // Update is called once per frame
    void Update()
    {
        if (playerInf.isDead) { this.gameObject.SetActive(false); }
    }
}
