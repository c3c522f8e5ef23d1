/*
 * Abstract named effect that subclasses apply from one GameObject to another through invoke.
 */
using UnityEngine;

public abstract class Effect
{
	public string effectName;

	public abstract void invoke(GameObject from, GameObject to);

	protected Effect()
	{
	}
}
