/*
 * Shows the aiming arrow and trajectory line while the player aims, and follows the ball's x
 * position. Pressing shows both, dragging rotates this transform and redraws the line, and
 * releasing hides both. In bonus mode, PlayInput_Enable does not bring the arrow back. Rotation is
 * reset to zero when input starts or is enabled.
 */
using UnityEngine;

public class ShotDirection : MessageListener
{
	public GameObject Direction;
	public ShotLine ShotLine;

	private bool _bonusMode = false;
	
	protected override void AddMessageListener ()
	{
		base.AddMessageListener ();
		AddListener (MessageID.Level_Info);
		//플레이 인풋 다운
		AddListener (MessageID.PlayInput_Down);
		//플레이 인풋 업
		AddListener (MessageID.PlayInput_Up);
		//플레이 인풋 아웃
		AddListener (MessageID.PlayInput_Out);
		//플레이 인풋 드래그 앵글
		AddListener (MessageID.PlayInput_DragAngle);
		//볼 포지션X 셋
		AddListener (MessageID.Ball_SetPositionX);
		//볼 포지션X 셋 애니메이션
		AddListener (MessageID.Ball_SetAnimationPositionX);
		//볼이 슛 끝나고 바닥에 닿았을때
		AddListener (MessageID.BallAll_Collision_Bottom);
		//인아웃 활성
		AddListener (MessageID.PlayInput_Enable);
		//인아웃 비활성
		AddListener (MessageID.PlayInput_Disable);
		//레벨 엔드
		AddListener (MessageID.Level_End);

		AddListener (MessageID.BonusShot_ModeBegin);
		AddListener (MessageID.BonusShot_ModeEnd);
	}
	
	protected override void OnMessage (MessageID msgID, object sender, object data)
	{
		base.OnMessage (msgID, sender, data);
		switch (msgID) {
		case MessageID.Level_Info :
			_bonusMode = false;
			break;
		case MessageID.PlayInput_Down :
			// Reset so that each press starts aiming from a zero angle.
			transform.localRotation = Quaternion.identity;
			Direction.SetActive (true);
			ShotLine.gameObject.SetActive (true);
			break;

		case MessageID.BonusShot_ModeBegin :
			_bonusMode = true;
			Direction.SetActive (false);
			ShotLine.gameObject.SetActive (false);
			break;
		case MessageID.BonusShot_ModeEnd :
			_bonusMode = false;
			break;

		case MessageID.PlayInput_Up :
			Direction.SetActive (false);
			ShotLine.gameObject.SetActive (false);
			break;
		case MessageID.PlayInput_Out :
			transform.localRotation = Quaternion.identity;
			// Leaving the input area hides only the line and clears the angle. The arrow stays
			// visible.
			ShotLine.gameObject.SetActive (false);
			break;
		case MessageID.PlayInput_DragAngle :
			// data is the angle in degrees about the z axis. UpdateLine runs after the rotation is
			// set, so the line follows the new angle.
			float angle = (float)data; 
			transform.localRotation = Quaternion.Euler (0, 0, angle);
			ShotLine.UpdateLine ();
			break;
		case MessageID.Ball_SetPositionX :
		case MessageID.Ball_SetAnimationPositionX :
			// Both messages carry a float x, and only the local x is changed.
			float positionX = (float)data;
			Vector3 currentPosition = transform.localPosition;
			currentPosition.x = positionX;
			transform.localPosition = currentPosition;
			break;
		case MessageID.PlayInput_Enable :
			// In bonus mode the arrow stays hidden.
			if (!_bonusMode) {
				transform.localRotation = Quaternion.identity;
				Direction.SetActive (true);
			}
			break;
		case MessageID.PlayInput_Disable :
		case MessageID.Level_End :
		case MessageID.BallAll_Collision_Bottom :
			// These hide the arrow only. The line is hidden by PlayInput_Up and PlayInput_Out.
			Direction.SetActive (false);
			break;
		}
	}
	
	void Start ()
	{
		Direction.SetActive (false);
	}
}
