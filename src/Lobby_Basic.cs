/*
 * Abstract base for the lobby sub-screens, adding nothing to LocationDefault.
 */
using UnityEngine;

public abstract class Lobby_Basic<T> : LocationDefault<T> where T : class
{
	protected Lobby_Basic () {}
}
