/*
 * Keeps one instance alive across scene loads; any later copy destroys its own GameObject in
 * Awake.
 */
using GameSparks.Core;
using GameSparks.Unity;
using UnityEngine;
using UnityEngine.Advertisements;

public class GameSparksManager : MonoBehaviour 
{
    private static GameSparksManager instance = null;

    void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
}
