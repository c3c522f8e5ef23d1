/*
 * Creates ScriptableObject instances of a given type: CreateAsset makes one with
 * ScriptableObject.CreateInstance, passes it to SaveAsset and returns it, and GetOrCreateAsset
 * returns what CreateAsset gives for its path.
 */
using UnityEngine;

namespace Cult
{
  public static class ScriptableAssetHelper
  {
    static string scriptableAssetsPath = "Assets/scripts/ScriptableAssets/";
    public const string ScriptableObjectPath = "ScriptableObject/";

    public static T GetOrCreateAsset<T>(string path) where T : ScriptableObject
    {
      string fixedPath = scriptableAssetsPath + path + ".asset";

      var asset = (T)null;
      if (asset == null)
      {
        asset = CreateAsset<T>(path);
      }

      return asset;
    }

    public static T CreateAsset<T>(string path) where T : ScriptableObject
    {
      var asset = ScriptableObject.CreateInstance<T>();
      SaveAsset(asset);

      return asset;
    }

    public static void SaveAsset(ScriptableObject scriptableAsset)
    {
    }
  }
}
