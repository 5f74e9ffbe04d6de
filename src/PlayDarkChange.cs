/*
 * Hides a fog-of-war overlay on creation and fades it back in each time the object is re-enabled
 * after being disabled once. Awake stores the configured fog colour, sets its alpha to zero and
 * disables every HideInFog child. After the first OnDisable, each OnEnable starts the fade
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using FoW;
using DG.Tweening;

public class PlayDarkChange : MessageListener {

	public FogOfWar FogOfWar;

	private Color _fogColor;
	private bool _disableOn = false;

	protected override void AwakeImpl ()
	{
		base.AwakeImpl ();
		Reset ();
	}

	private void Reset ()
	{
		_fogColor = FogOfWar.fogColor;
		Color currentColor = _fogColor;
		currentColor.a = 0f;
		FogOfWar.fogColor = currentColor;

		HideInFog[] hideInFogList = GetComponentsInChildren<HideInFog> ();
		for (int i = 0; i < hideInFogList.Length; i++) {
			hideInFogList [i].enabled = false;
		}
	}

	private void EnableFog ()
	{
		StartCoroutine (BlockMasking ());
	}

	IEnumerator BlockMasking ()
	{
		// After 0.6 s the alpha tweens from 0 to the stored alpha over 0.5 s. HideInFog children
		// are re-enabled 0.2 s into that tween.
		yield return new WaitForSeconds (0.6f);
		float alpha = 0f;
		//블럭 마스킹 생성
		DOTween.To (() => alpha,
				x => {
			alpha = x;
			Color prevColor = _fogColor;
			prevColor.a = x;
			FogOfWar.fogColor = prevColor;
		}, _fogColor.a, 0.5f);
		yield return new WaitForSeconds (0.2f);
		HideInFog[] hideInFogList = GetComponentsInChildren<HideInFog> ();
		for (int i = 0; i < hideInFogList.Length; i++) {
			hideInFogList [i].enabled = true;
		}
	}

	void OnEnable () {
		if (_disableOn) {
			EnableFog ();
		}
	}

	void OnDisable () {
		_disableOn = true;
	}
	
}
