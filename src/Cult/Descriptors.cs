using System.Collections.Generic;
using Ralsatix.Scripts.UI.Elements;
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using System.Linq;

namespace Cult
{
	public abstract class Descriptors<TKey, TDescriptor> where TDescriptor : BaseDescriptor
	{
		[HideInInspector]
		private Dictionary<TKey, TDescriptor> _descriptors = new Dictionary<TKey, TDescriptor>();
		
		private List<TDescriptor> _listOfDescriptors = new List<TDescriptor>();
		
		/// <summary>
		/// The setter rebuilds the list snapshot. Changes made through the getter's dictionary do
		/// not reach ListOfDescriptors or FindDescriptorByTechnicalName, so replace the whole
		/// dictionary instead.
		/// </summary>
		protected Dictionary<TKey, TDescriptor> DescriptorsDictionary
		{
			get => _descriptors;
			set
			{
				_descriptors = value;
				_listOfDescriptors = _descriptors.Values.ToList();
			}
		}
		
		public int DescriptorsCount => DescriptorsDictionary.Count;
		public IReadOnlyList<TDescriptor> ListOfDescriptors => _listOfDescriptors;

		/// <summary>
		/// Linear search that returns the first match in list order, or null if none matches.
		/// </summary>
		public TDescriptor FindDescriptorByTechnicalName(string technicalName)
		{
			return ListOfDescriptors.FirstOrDefault(pair => pair.technicalName == technicalName);
		}
		
		/// <summary>
		/// Returns null for a missing key instead of throwing. A null key still throws from
		/// TryGetValue.
		/// </summary>
		public TDescriptor FindByType(TKey type)
		{
			if (DescriptorsDictionary.TryGetValue(type, out TDescriptor pair))
				return pair;
			return null;
		}

		/// <summary>
		/// Clears both collections so the list never keeps descriptors the dictionary no longer
		/// has.
		/// </summary>
		public void Clear()
		{
			DescriptorsDictionary.Clear();
			_listOfDescriptors.Clear();
		}

		/// <summary>
		/// To avoid issues with unity <see cref="Object"/> construction, that will destroy all serialized data<br/>
		/// When using prefabs for instance, force each consumer to initialize its data
		/// </summary>
		public abstract void Add();
	}
}
