/*
 * Draws the aiming line from this object to the first 2D collider hit along its rotated up
 * direction.
 */
using UnityEngine;

public class ShotLine : MessageListener
{
	private LineRenderer _line;
	private Vector3 _endPosition;

	protected override void AwakeImpl ()
	{
		base.AwakeImpl ();
		_line = GetComponent <LineRenderer> ();
	}

	protected override void AddMessageListener ()
	{
		base.AddMessageListener ();
	}
	
	protected override void OnMessage (MessageID msgID, object sender, object data)
	{
		base.OnMessage (msgID, sender, data);
	}

	public void UpdateLine ()
	{
		Vector3 dir = transform.rotation * Vector3.up; 
		// The ray starts one unit ahead, so colliders within that unit are not hit. If nothing is
		// hit, the line keeps its last positions, and the end point's z stays 0.
		RaycastHit2D hit = Physics2D.Raycast (transform.position + dir * 1f, dir, 100000f);
		if (hit.collider != null) {
			_endPosition.x = hit.point.x;
			_endPosition.y = hit.point.y;
			_line.SetPosition (0, transform.position);
			_line.SetPosition (1, _endPosition);
		}
	}
	
}
