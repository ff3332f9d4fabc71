using UnityEngine;

/// <summary>
/// Empty placeholder; its Start and Update do nothing.
/// </summary>
public class LogicState : MonoBehaviour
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
