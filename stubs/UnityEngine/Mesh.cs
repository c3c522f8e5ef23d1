// Plain stand-in for UnityEngine's Mesh and MeshFilter (part of the engine this project's scripts run in): geometry kept as data; RecalculateBounds really measures the vertices.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
        public Bounds bounds;

        public int vertexCount => vertices.Length;

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            triangles = new int[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds result = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 vertex in vertices)
            {
                result.Encapsulate(vertex);
            }
            bounds = result;
        }

        /// <summary>
        /// This stub does nothing, while Unity rebuilds the normals from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            // This stub returns the shared mesh itself, while Unity copies it on first access.
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }
}
