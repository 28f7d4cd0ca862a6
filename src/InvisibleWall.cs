using UnityEngine;

/// <summary>
/// Carries no behaviour; both Unity callbacks are left empty.
/// </summary>
public class InvisibleWall : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
