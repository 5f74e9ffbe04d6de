/*
 * Declares empty Start, Update and OnTriggerEnter2D callbacks, so it adds no behavior.
 */
using UnityEngine;

public class _testWheelArrow : MonoBehaviour
{
    void Start()
    {
		
    }

    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        
    }
}
