using UnityEngine;

public class StageCreator : MonoBehaviour
{

	// Use this for initialization
	private void Start ()
	{
		
	}
	
	// Update is called once per frame
	private void Update ()
	{
		
	}
}
