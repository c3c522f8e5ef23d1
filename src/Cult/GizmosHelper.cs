/*
 * Builds debug visuals that work in both play and edit mode: a wire cube drawn in a transform's
 * local space, cube meshes under an empty root, floating text labels, line renderers and a pooled
 * debug sphere. CreateCubeMesh makes the root and a collider-free primitive child. The colour and
 * height overloads adjust that child, and the height-and-text variant adds a CreateText label
 * above the scaled cube. Several steps branch on Application.isPlaying, because Destroy and
 * Renderer.material are meant for play mode only.
 */
using TMPro;
using UnityEngine;

namespace Cult
{
    public static class GizmosHelper
    {
        public static void DrawRotatableWireCube(Transform transform, Vector3 size)
        {
            // The matrix is left set, so later Gizmos calls in the same pass also draw in this
            // transform's space.
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawWireCube(Vector3.zero, size);
        }

        public static Tuple<GameObject, GameObject> CreateCubeMesh(string name, Vector3 position)
        {
            GameObject go = new GameObject(name);
            GameObject mesh = GameObject.CreatePrimitive( PrimitiveType.Cube );

            Collider meshCollider = mesh.GetComponent<Collider>();
            // Destroy is deferred and only allowed in play mode, so edit-mode code has to use
            // DestroyImmediate.
            if (Application.isPlaying)
                Object.Destroy(meshCollider);
            else
                Object.DestroyImmediate(meshCollider);

            // Both objects are still at the world origin here, so the child keeps a zero local
            // offset and follows the root when it is moved.
            mesh.transform.SetParent(go.transform);

            go.transform.position = position;
            return Tuple.Create(go, mesh);
        }

        public static GameObject CreateCubeMesh(string name, Vector3 position, Color color)
        {
            var tuple = CreateCubeMesh(name, position);
            var mesh = tuple.Item2;

            Renderer renderer = mesh.GetComponent<Renderer>();
            renderer.material.SetColor("_Color", color);
            return tuple.Item1;
        }

        public static GameObject CreateCubeMeshWithHeight(string name, Vector3 position, float height)
        {
            var tuple = CreateCubeMesh(name, position);
            var mesh = tuple.Item2;

            var meshTransform = mesh.transform;
            // Example: height 4 scales the unit cube to 5×4×5 and lifts it by 2, so its base sits
            // at the root and its top at 4.
            meshTransform.localScale = new Vector3( 5f, height, 5f );
            meshTransform.localPosition = height * 0.5f * Vector3.up;
            return tuple.Item1;
        }

        public static GameObject CreateCubeMeshWithHeightAndText(string name, Vector3 position, float height, string text)
        {
            var root = CreateCubeMeshWithHeight(name, position, height);
            CreateText(root, text, Color.black, height, name);
            return root;
        }

        public static GameObject CreateText(this GameObject obj, string text, Color color,
            float height = 0f, string name = "")
        {
            if (name.IsNullOrEmpty())
                name = obj.name;

            GameObject textObject = new GameObject( $"{name}_Text" );
            var textTransform = textObject.transform;

            textTransform.SetParent( obj.transform );
            // The label floats 2 units above the cube top, for example at local y 6 for height 4.
            // Its rotation is set in world space, so the parent's rotation does not turn it.
            textTransform.localPosition = (height + 2f) * Vector3.up;
            textTransform.rotation = Quaternion.Euler( 90f, 0f, 180f );

            TextMeshPro tmp = textObject.AddComponent<TextMeshPro>();
            tmp.alignment = TextAlignmentOptions.Center;
            tmp.text = text;

            Renderer renderer = textObject.GetComponent<Renderer>();
            // In play mode .material gives this renderer its own copy. In edit mode sharedMaterial
            // is changed instead, which affects every object using that material.
            if (Application.isPlaying)
                renderer.material.SetColor("_FaceColor", color);
            else
                renderer.sharedMaterial.SetColor("_FaceColor", color);
            return textObject;
        }

        public static LineRenderer CreateLine(bool useWorldSpace, Transform transform = null, string name = "" )
        {
            if (name.IsNullOrEmpty())
                name = "Line";
            else
                name = $"{name}_Line";

            GameObject linesParent = new GameObject( $"{name}" );
            LineRenderer line = linesParent.AddComponent<LineRenderer>();

            if (transform != null)
                linesParent.transform.SetParent(transform);

            line.useWorldSpace = useWorldSpace;
            return line;
        }

        public static void SpawnDebugSphere(Vector3 newDestination,
            Color color = default(Color), float time = 5f)
        {
            var prefab = GameFlowController.i.PrefabsManager.Other.debugSphere;
            var spawnPoint = newDestination;
            var sphere = CGC.i.poolManager.SpawnAndDespawnAfter(prefab, spawnPoint, time);
            sphere.GetComponent<Renderer>().material.color = color;
        }
    }
}
