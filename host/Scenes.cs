// The build settings: each scene name the code loads, with the builder that stands for its scene file.
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scenes
    {
        // The images in the main code's Resources folder, imported as textures under their Resources paths.
        private static void Images()
        {
            string folder = System.IO.Path.Combine(UnityEngine.Application.dataPath, "Resources");
            if (!System.IO.Directory.Exists(folder))
            {
                return;
            }
            foreach (string file in System.IO.Directory.GetFiles(folder, "*.png", System.IO.SearchOption.AllDirectories))
            {
                UnityEngine.Texture2D texture = new UnityEngine.Texture2D(2, 2);
                texture.LoadImage(System.IO.File.ReadAllBytes(file));
                string path = System.IO.Path.GetRelativePath(folder, file).Replace('\\', '/');
                UnityEngine.Resources.Register(path.Substring(0, path.Length - 4), texture);
            }
        }

        public static void Register()
        {
            Prefabs.Register();
            Images();
            SceneManager.RegisterScene("networklobby", 0, LobbyScene.Build);
            SceneManager.RegisterScene("LOADING", 1, MissionScenes.Loading);
            Story.RegisterScenes();
            SceneManager.RegisterScene(LobbyScene.SkirmishScene, 2, MissionScenes.Map);
            Campaign.RegisterScenes();
        }
    }
}
