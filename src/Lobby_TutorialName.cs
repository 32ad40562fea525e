/*
 * Lobby screen that relies entirely on Lobby_Basic for its behaviour.
 */
using UnityEngine;

public class Lobby_TutorialName : Lobby_Basic<Lobby_TutorialName>
{
	public Lobby_TutorialName()
	{
	}
}
