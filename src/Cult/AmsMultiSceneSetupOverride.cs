/*
 * Turns off the automatic runtime load of a multi-scene setup, logging instead, so scenes load
 * only when LoadScenes calls the base behaviour. LoadEntriesAtRuntime loads, one at a time, each
 * entry flagged loadInEditor.
 */
using CodingJar.MultiScene;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cult
{
	public class AmsMultiSceneSetupOverride : AmsMultiSceneSetup
	{
		private Scene _scene;

		public string folderPath = "Assets/scripts/ScriptableAssets/MissionsSetups";

		protected override void LoadSceneSetupAtRuntime()
		{
			Debug.Log("AMS LoadSceneSetupAtRuntime");
		}

		internal void LoadScenes()
		{
			base.LoadSceneSetupAtRuntime();
		}

		internal void LoadEntriesAtRuntime()
		{
			// Loops over a copy, so changes that LoadEntryAtRuntime makes to _sceneSetup do not
			// affect this loop.
			var entries = new List<SceneEntry>(_sceneSetup);
			foreach (var entry in entries)
			{
				if (entry.loadInEditor)
				{
					LoadEntryAtRuntime(entry);
				}
			}
		}
	}
}
