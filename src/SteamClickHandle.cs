using UnityEngine;

/// <summary>
/// Remembers whether the player has found the steam; the flag is kept in the save.
/// </summary>
public class SteamClickHandle : MonoBehaviour
{
	public bool foundSteam = false;

	private static SteamClickHandle _instance;
	public static SteamClickHandle Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<SteamClickHandle>();
			}
			return _instance;
		}
	}
}
