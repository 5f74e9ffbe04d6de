using UnityEngine;

public class MainScene : MessageListener {

	void Start ()
	{
	}
	
}
