/*
 * Builds a closed ring of quads for a wake around an object, in local space. Awake builds it only
 * if the filter has no mesh; the context menu rebuilds it.
 */
using UnityEngine;

public class WakeRing : MonoBehaviour
{
    public readonly static int[] _quadInds = new[]{ 0, 1, 3, 0, 3, 2 };

    public int SegmentCount = 8;
    public Vector3 Radius = new Vector3(1, 0, 1);
    public Vector3 Offset = new Vector3(0, 0.2f, 0);
    public float Width = 1f;

    public void Awake()
    {
        MeshFilter filter = GetComponent<MeshFilter>();

        if (filter.sharedMesh == null)
        {
            UpdateMesh();
        }
    }

    [ContextMenu("Update mesh")]
    public void UpdateMesh()
    {
        MeshFilter filter = GetComponent<MeshFilter>();

        if(filter.sharedMesh == null)
        {
            filter.sharedMesh = new Mesh { name = "Wake" };
        }

        Mesh mesh = filter.sharedMesh;

        var vertices = new Vector3[SegmentCount * 2];
        var uvs = new Vector2[vertices.Length];
        var tris = new int[SegmentCount * _quadInds.Length];

        for (int seg = 0; seg < SegmentCount; seg++)
        {
            int vertOffset = seg * 2;
            // Segments are spaced evenly: 8 segments give 45 degrees each.
            float angle = (2f * Mathf.PI) * seg / SegmentCount;
            Vector3 across = new Vector3() { x = Mathf.Sin(angle), y = 0, z = Mathf.Cos(angle) };
            // Radius scales the unit circle per axis, so unequal x and z give an ellipse.
            Vector3 pos = Vector3.Scale(across, Radius);
            pos = transform.TransformPoint(pos);
            pos = transform.InverseTransformPoint(pos);

            pos = pos + Offset;
            for (int vert = 0; vert < 2; vert++)
            {
                // The two vertices sit half a Width inside and outside the ring, along the radial
                // direction.
                vertices[vertOffset + vert] = pos + (vert - 0.5f) * across * Width;
                uvs[vertOffset + vert] = new Vector2(seg / (float)SegmentCount, vert);
            }

            {
                for (int q = 0; q < _quadInds.Length; q++)
                {
                    // The modulo wraps the last quad onto the first vertices to close the ring:
                    // with 8 segments, vertOffset 14 gives 14, 15, 1, 14, 1, 0.
                    tris[seg * _quadInds.Length + q] = (vertOffset + _quadInds[q]) % vertices.Length;
                }
            }
        }

        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = tris;
    }
}
