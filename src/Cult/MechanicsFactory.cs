/*
 * Builds strategies and interactions by reflection from a class name in the Cult namespace,
 * passing the person to the constructor. The static i() returns CGC's factory when one is set and
 * otherwise a new instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
	public class MechanicsFactory
	{
		private List<Strategy> activeStrategies = new List<Strategy>();

		private List<Interaction> activeInteractions = new List<Interaction>();

		private MechanicsFactory()
		{
		}

		public static MechanicsFactory i()
		{
			return (!(CGC.i.MechanicsFactory == null)) ? CGC.i.MechanicsFactory : new MechanicsFactory();
		}

		public Strategy GetStrategy(string strategyName, Person p)
		{
			Strategy result = null;
			try
			{
				// A name that doesn't resolve, or that has no matching constructor, throws; the
				// error is logged with the person's name and spawner name, then rethrown.
				result = (Activator.CreateInstance(Type.GetType("Cult." + strategyName), p) as Strategy);
				return result;
			}
			catch (Exception)
			{
				Debug.LogError($"Zjebalo sie przy strategii: {strategyName}, person name: {p.pObj.name}, path to initializer: {p.pObj.mySpawnerName}");
				throw;
			}
		}

		/// <summary>
		/// Unlike GetStrategy, failures here propagate without being logged.
		/// </summary>
		public Interaction GetInteraction(string interactionName, Person p)
		{
			return Activator.CreateInstance(Type.GetType("Cult." + interactionName), p) as Interaction;
		}
	}
}
