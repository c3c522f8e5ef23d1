/*
 * Wraps an Action event and also stores each subscriber in a dictionary keyed by text built from
 * its target, method, delegate and hash code, so current subscribers can be inspected. The + and -
 * operators change the instance they are given and return it. Adding the same delegate twice keeps
 * one dictionary entry but subscribes it twice to the event.
 */
using System;
using System.Collections.Generic;

namespace Cult
{
	public class DebuggableEvent<TParam>
	{
		private event Action<TParam> InternalEvent;
		
		private readonly Dictionary<string, Action<TParam>> _methodsInfo = new Dictionary<string, Action<TParam>>();

		public static DebuggableEvent<TParam> operator +(DebuggableEvent<TParam> e, Action<TParam> action)
		{
			string key = CreateInfo(action);
			e._methodsInfo[key] = action;
			
			e.InternalEvent += action;
			
			return e;
		}

		private static string CreateInfo(Action<TParam> action)
		{
			return string.Format("{0} {1} {2} {3}", action.Target, action.Method, action, action.GetHashCode());
		}
		
		public static DebuggableEvent<TParam> operator -(DebuggableEvent<TParam> e, Action<TParam> action)
		{
			string key = CreateInfo(action);
			e._methodsInfo.Remove(key);
			
			e.InternalEvent -= action;
			
			return e;
		}

		public void Invoke(TParam param)
		{
			if (InternalEvent == null) return;

			InternalEvent(param);
		}
	}
}
