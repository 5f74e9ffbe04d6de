/*
 * Loads scenes by enum name and remembers the scene loaded before. Each Scene value must match a
 * scene name in the build.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : Singleton<SceneController> {

	public enum Scene
	{
		Logo,
		Agree,
		Login,
		Main
	}

	public Scene LastLoadScene;
	public Scene CurrentLoadScene;

	public void LoadScene (Scene scene)
	{
		LastLoadScene = CurrentLoadScene;
		CurrentLoadScene = scene;
		SceneManager.LoadScene (scene.ToString ());
	}
}
