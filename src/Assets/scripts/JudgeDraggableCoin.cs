using UnityEngine;

public class JudgeDraggableCoin : MonoBehaviour
{


    /// <summary>
    /// Set by enter and cleared by exit. A single exit clears it even while another collider is
    /// still inside.
    /// </summary>
    public bool isContactArea;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider col)
    {
        isContactArea = true;
    }

    void OnTriggerExit(Collider col)
    {
        isContactArea = false;

    }
}
