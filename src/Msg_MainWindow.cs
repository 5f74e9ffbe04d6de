using UnityEngine;

	/// <summary>
	/// Separates the level shown on screen from the one played.
	/// </summary>
	public class Msg_MainWindow
	{
		public int  ScreenLevel;
		public int	PlayedLevel;				//플레이 시작된 Level
		public bool NextLevelOpen;
	}
