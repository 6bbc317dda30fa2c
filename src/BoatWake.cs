/*
 * Draws a trailing wake ribbon behind a moving object. Points are authored in local space; Awake
 * keeps those as anchors and moves the live points to world space. Each physics step pulls every
 * point toward its anchor, floats it on the water and rebuilds a strip mesh with two vertices per
 * point.
 */
using UnityEngine;

public class BoatWake : MonoBehaviour
{
    [System.Serializable]
    public struct Point
    {
        public Vector3 Position;
        public float Width;
        public float Stickyness;
        public Color Color;
    }

    public Point[] points;

    /// <summary>
    /// Two triangles of the quad between point i (vertices 0 and 1) and point i+1 (vertices 2 and
    /// 3), relative to vertOffset.
    /// </summary>
    public static readonly int[] _quadInds = new[] { 0, 1, 3, 0, 3, 2 };
    private Vector3[] initialPoints;

    // Use this for initialization
    public void Awake()
    {
        initialPoints = new Vector3[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            initialPoints[i] = points[i].Position;
            points[i].Position = transform.TransformPoint(points[i].Position);
        }
    }

    // Update is called once per frame
    public void FixedUpdate()
    {
        for(int i = 0; i < points.Length; i++)
        {
            Vector3 pos = points[i].Position;
            Vector3 targetPos = transform.TransformPoint(initialPoints[i]);

            // A lower Stickyness lets a point lag further behind its anchor, which stretches the
            // wake.
            pos = Vector3.Lerp(pos, targetPos, Time.fixedDeltaTime * points[i].Stickyness);
            // Keeps the ribbon 0.2 units above the water surface.
            pos.y = Whirlpool.GetHeightAt(pos, true) + 0.2f;
            points[i].Position = pos;
        }

        UpdateMesh();
    }

    public void UpdateMesh()
    {
        MeshFilter filter = GetComponent<MeshFilter>();

        if(filter.sharedMesh == null)
        {
            filter.sharedMesh = new Mesh { name = "Wake" };
            filter.sharedMesh.MarkDynamic();
        }

        Mesh mesh = filter.sharedMesh;

        var vertices = new Vector3[points.Length * 2];
        var uvs = new Vector2[vertices.Length];
        var colors = new Color[vertices.Length];
        var tris = new int[points.Length * _quadInds.Length];

        for (int i = 0; i < points.Length; i++)
        {
            // The end points use themselves as one neighbour, so the direction along the ribbon is
            // still defined there.
            Vector3 before = points[Mathf.Max(0, i - 1)].Position, after = points[Mathf.Min(points.Length - 1, i + 1)].Position, pos = points[i].Position;
            Vector3 along = after - before;
            Vector3 across = Vector3.Cross(along, Vector3.up).normalized;

            int vertOffset = i * 2;
            for(int j = 0; j < 2; j++)
            {                
                // j = 0 and j = 1 give offsets of minus and plus half the width across the ribbon;
                // the result is converted back to local space.
                vertices[vertOffset + j] = transform.InverseTransformPoint(pos + (j - 0.5f) * across * points[i].Width);
                colors[vertOffset + j] = points[i].Color;
                uvs[vertOffset + j] = new Vector2(i / (float)points.Length, j);
            }

            if (i < points.Length - 1)
            {
                for (int q = 0; q < _quadInds.Length; q++)
                {
                    // For i = 2, vertOffset 4 gives the triangles 4,5,7 and 4,7,6.
                    tris[i * _quadInds.Length + q] = vertOffset + _quadInds[q];
                }
            }
        }

        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.colors = colors;
        mesh.triangles = tris;
    }
}
