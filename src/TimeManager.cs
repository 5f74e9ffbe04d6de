/*
 * Controls Unity's Time.timeScale through static state. Pause calls nest through a counter, and
 * only the Resume that brings the counter back to zero restores the chosen speed. Fast and Normal
 * set that speed to 2 or 1 and announce the change; Normal also clears the counter.
 */
using UnityEngine;

public class TimeManager
{
	private static int _timeRef = 0;
	private static float _currentTimeScale = 1.0f;
    
    public static void Pause()
    {
		_timeRef++;

		Time.timeScale = 0.0f;
    }

    public static void Resume()
    {
		_timeRef--;

		// Extra Resume calls are clamped at zero; two Pauses followed by one Resume stay paused.
		if(0 >= _timeRef)
		{
			_timeRef = 0;
			Time.timeScale = _currentTimeScale;
		}
    }

    public static void Fast()
    {
		_currentTimeScale = 2.0f;

		Time.timeScale = _currentTimeScale;

		Singleton<MessageManager>.Instance.SendMessage(MessageID.FastArrow_Show, null, null);
    }

    public static void Normal()
    {
		_timeRef = 0;
		_currentTimeScale = 1.0f;

		Time.timeScale = _currentTimeScale;

		Singleton<MessageManager>.Instance.SendMessage(MessageID.FastArrow_Hide, null, null);
    }
}
