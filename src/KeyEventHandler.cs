/*
 * Lazily created persistent singleton that, on Escape, calls the one registered close handler and
 * then clears it, so each registration gets at most one close event.
 */
using UnityEngine;

public class KeyEventHandler : MonoBehaviour {

	private static KeyEventHandler _instance;
	public static KeyEventHandler instance
	{
		get
		{
			if (!_instance)
			{
				var go = new GameObject("KeyEventsHandler");
				_instance = go.AddComponent<KeyEventHandler>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	public ICloseEventHandler currentCloseHandler;

	/// <summary>
	/// Replaces any earlier handler.
	/// </summary>
	public void SetCloseEventHandler(ICloseEventHandler handler)
	{
		currentCloseHandler = handler;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			FireCloseEvent();
		}
	}

	private void FireCloseEvent()
	{
		if(currentCloseHandler != null)
		{
			currentCloseHandler.CloseEvent();
			currentCloseHandler = null;
		}
	}
}
