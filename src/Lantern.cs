using UnityEngine;

/// <summary>
/// Per-lantern state read and set by Character_Anims; fire is the visual shown when lit.
/// </summary>
public class Lantern : MonoBehaviour
{
    public bool isLitAlready;

    public GameObject fire;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
