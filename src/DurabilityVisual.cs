/*
 * Swaps this object's material as its Target loses health: to Damaged at or below numForDamaged,
 * then to Rubble at or below numForRubble, playing the same sound each time, with a flag so each
 * swap happens only once.
 */
using UnityEngine;

public class DurabilityVisual : MonoBehaviour
{
  [Header("Entity Information")]
  private Target target;
  [Header("Trigger Variables")]
  public int numForDamaged;
  public int numForRubble;
  [Header("Visuals")]
  private Renderer rend;
  public Material Damaged;
  public Material Rubble;
  public GameObject DestroyedModel;
  private AudioSource aSrc;
  private bool isDamaged;
  private bool isRubble;

  private void Start()
  {
    this.target = this.GetComponent<Target>();
    this.rend = this.GetComponent<Renderer>();
  }

  private void Update()
  {
    if (this.target.Health <= this.numForDamaged && !this.isDamaged)
    {
      this.rend.material = this.Damaged;
      AudioManager.instance.Play("destructible_dmg");
      this.isDamaged = true;
    }
    // One large hit can pass both thresholds in the same frame, leaving Rubble applied.
    if (this.target.Health > this.numForRubble || this.isRubble)
      return;
    this.rend.material = this.Rubble;
    AudioManager.instance.Play("destructible_dmg");
    this.isRubble = true;
  }
}
