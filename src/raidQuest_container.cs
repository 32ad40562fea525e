/*
 * Holds an int Stamina and an ErrAction callback, with no behaviour of its own.
 */
using System;

using LitJson;

using UnityEngine;

public class raidQuest_container
{
	public int Stamina;
	public Action ErrAction;
}
