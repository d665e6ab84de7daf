using UnityEngine;

/// <summary>
/// Adds nothing to EggObject; its Start is empty.
/// </summary>
public class EggUser : EggObject
{

    // Use this for initialization
    void Start()
    {
        
    }
}
