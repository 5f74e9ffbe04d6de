/*
 * Test helper: pressing Q logs the attached Rigidbody2D's angular velocity, then adds 100 torque.
 */
using UnityEngine;

public class _testWheel : MonoBehaviour
{
	
    void Start()
    {
		
    }
	
    void Update()
    {
		if(Input.GetKeyDown(KeyCode.Q))
		{
            Debug.Log("Torque:"+GetComponent<Rigidbody2D>().angularVelocity);
            GetComponent<Rigidbody2D>().AddTorque(100);
		}
    }
}
