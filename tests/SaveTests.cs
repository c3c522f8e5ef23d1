// Round trip of a game state through the project's own save code and the save-file stand-in.
using System;
using System.IO;
using Cult;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        [Fact]
        public void UserProgressSavedToFileLoadsBackTheSameValues()
        {
            // A manager is added only when Instance is null, so one left by an earlier test in the
            // same process is reused rather than doubled.
            if (SaveGameManager.Instance == null)
            {
                new GameObject("SaveGameManager").AddComponent<SaveGameManager>();
            }
            // Each run writes into its own GUID-named temp folder, so parallel or repeated runs
            // never read one another's file.
            string folder = Path.Combine(Path.GetTempPath(), "save-tests-" + Guid.NewGuid().ToString("N"));
            string path = Path.Combine(folder, "progress.es3");

            UserProgress saved = new GameObject("saved").AddComponent<UserProgress>();
            saved.boughtDogmasCount = 3;
            saved.aggressiveCivilianTutorialWasShown = true;
            saved.TutorialHighlightShown(ActionBase.PossibleActions.HealAction);
            ES3File writer = new ES3File(new ES3Settings { path = path });
            saved.Save(writer);
            // Sync writes the values the ES3File holds to the path; without it the reading file
            // below would find nothing.
            writer.Sync();

            UserProgress loaded = new GameObject("loaded").AddComponent<UserProgress>();
            // A second component and a second ES3File on the same path, so every asserted value
            // must come back from disk.
            loaded.Load(new ES3File(new ES3Settings { path = path }));
            Directory.Delete(folder, true);

            Assert.Equal(3, loaded.boughtDogmasCount);
            Assert.True(loaded.aggressiveCivilianTutorialWasShown);
            // This flag was never set, so it must load as false.
            Assert.False(loaded.destructibleTutorialWasShown);
            Assert.False(loaded.ShouldShowTutorialHighlight(ActionBase.PossibleActions.HealAction));
            Assert.False(loaded.ShouldShowTutorialHighlight(ActionBase.PossibleActions.AreaConvertAction));
            Assert.True(loaded.ShouldShowTutorialHighlight(ActionBase.PossibleActions.GroupHealAction));
        }
    }
}
