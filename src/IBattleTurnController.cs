/*
 * Contracts for the turn controller, for a telop player that plays by name, and for pre and post
 * actions gated by a trigger predicate.
 */
using System;


public interface IBattleTurnController
{
	void Next<T>(T menu, IActionTelop telop, Action action);
	void CallTelop(IActionTelop telop, TelopDefines.Telop type, Action action);
	void setInfoMessage(params object[] args);
	void setCurrentTurnChangeCallbackAction(Action action);
}

public interface IActionTelop
{
	void Play(string name);
}

public delegate void DActionDelegate ();
public interface IActionDelegate
{
	void preAction ();
	void postAction ();
	bool isTrigger();
	void setTrigger(Func<bool> method);
}
