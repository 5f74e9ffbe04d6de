/*
 * Empty MessageListener subclass whose Update does nothing and which adds no listeners of its own.
 */
using UnityEngine;

public class TestController : MessageListener
{
	private void Update()
	{
	}
}
