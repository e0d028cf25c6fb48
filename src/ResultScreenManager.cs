using UnityEngine;

/// <summary>
/// Starts the results-screen animation once on load.
/// </summary>
public class ResultScreenManager : MonoBehaviour
{

    public Animator sukiAnim;
    public Animator changAnim;

    // Start is called before the first frame update
    void Start()
    {
        sukiAnim.SetTrigger("poleDance");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
