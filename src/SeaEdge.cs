using UnityEngine;

/// <summary>
/// Strip spanning x from -10 up to (but not reaching) 10, one unit high: the two vertices of a
/// segment are its bottom and top edges.
/// </summary>
public class SeaEdge : MonoBehaviour
{
    public readonly static int[] _quadInds = new[] { 0, 1, 3, 0, 3, 2 };
    public int SegmentCount = 16;    

    [ContextMenu("Update mesh")]
    public void UpdateMesh()
    {
        MeshFilter filter = GetComponent<MeshFilter>();

        if (filter.sharedMesh == null)
        {
            filter.sharedMesh = new Mesh { name = "Wake" };
            filter.sharedMesh.MarkDynamic();
        }

        Mesh mesh = filter.sharedMesh;

        // The last segment adds no quad, so its six indices stay 0.
        var vertices = new Vector3[SegmentCount * 2];
        var uvs = new Vector2[vertices.Length];
        var tris = new int[SegmentCount * _quadInds.Length];

        for (int seg = 0; seg < SegmentCount; seg++)
        {
            int vertOffset = seg * 2;

            for (int vert = 0; vert < 2; vert++)
            {
                // vert 0 is the bottom edge and vert 1 the top edge, matching the uv.
                vertices[vertOffset + vert] = new Vector3( Mathf.Lerp(-10, 10, seg / (float) SegmentCount), vert);
                uvs[vertOffset + vert] = new Vector2(seg / (float)SegmentCount, vert);
            }

            if (seg < SegmentCount - 1)
            {
                for (int q = 0; q < _quadInds.Length; q++)
                {
                    tris[seg * _quadInds.Length + q] = vertOffset + _quadInds[q];
                }
            }
        }

        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = tris;
    }
}
