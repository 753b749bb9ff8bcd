using UnityEngine;

/// <summary>
/// Has no behaviour. Boss finds the side triggers by name, and Ennemy uses its assigned fields.
/// </summary>
public class Trigger : MonoBehaviour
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
