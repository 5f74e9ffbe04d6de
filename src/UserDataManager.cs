/*
 * Creates UserData objects for given IDs and tracks one as current. GetCurrentUserData and
 * SetCurrentUserData need SetUser to be called first, or _currentUser is null.
 */
using UnityEngine;

public class UserDataManager
{
	public const string User_Guest = "Guest";

	private UserData _currentUser;
	public UserDataManager()
	{
	}

	public UserData SetUser(string id)
	{
		var user = new UserData();
		user.Init(id);
		_currentUser = user;

		return user;
	}

	public void ResetGuest()
	{
		var newUser = new UserData();
		newUser.Init("temp");

		// Writes the GetData output of a new user set up with "temp" into a user set up as Guest.
		var deleteUser = new UserData();
		deleteUser.Init(UserDataManager.User_Guest);
		deleteUser.SetData(newUser.GetData());
	}

	public UserData LoadUser(string playerID, string loadData)
	{
		var user = new UserData();
		user.Init(playerID);
		user.SetData(loadData);
		return user;
	}


	public string GetCurrentUserData()
	{
		return _currentUser.GetData();
	}
	public void SetCurrentUserData(string json)
	{
		_currentUser.SetData(json);
	}
}
