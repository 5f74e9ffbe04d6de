// Stand-in for the rope physics component (Rope): there is no physics simulation; EnablePhysics is
// plain data (a change is logged).
using UnityEngine;

public class Rope : MonoBehaviour
{
    private bool _enablePhysics = true;

    public bool EnablePhysics
    {
        get { return _enablePhysics; }
        set
        {
            _enablePhysics = value;
            Debug.Log("Rope stand-in: EnablePhysics " + value);
        }
    }
}
