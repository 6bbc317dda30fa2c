/*
 * Computes the water height at a point through static methods the other scripts call. The height
 * is a bowl, -cos of the horizontal distance to the world origin scaled by 30, plus two spiral
 * waves that turn with time since level load. Awake gives the mesh a fixed 200 by 100 by 200
 * bounding box about its origin.
 */
using UnityEngine;

public class Whirlpool : MonoBehaviour {

        public Whirlpool() {
                

        }
        static Vector4 _Time {
                get {
                        return new Vector4(0,Time.timeSinceLevelLoad,0,0);
                }
        }
        public void Awake() {

                var filter = GetComponent<MeshFilter>();
                // Set on sharedMesh, so every object using this mesh gets the same bounds.
                filter.sharedMesh.bounds = new Bounds(new Vector3(0, 0, 0), new Vector3(200, 100, 200));
        }

        static Vector2 getAngDst(Vector3 vertex)
        {
                vertex.y = 0;
                var ang = atan2(vertex.x, vertex.z);
                // Near the origin atan2 has no stable direction, so the angle is pinned to 0.
                if (length(vertex) < 0.01f) {
                        ang = 0f;
                }
                var dst = length(vertex);

                return new Vector2(ang,dst);

        }

        // waving
        static float getWaveHeight1(float ang, float dst)
        {
                return 0.5f + 0.5f * sin((ang * 0.3f + _Time.y * 0.3f  + dst * 0.005f ) * 10);
        }

        static float getWaveHeight2(float ang, float dst)
        {
                return 0.5f + 0.5f * sin((ang * 0.5f + _Time.y * 0.2f + dst * 0.01f) * 10);
        }

        // complex wave
        static float getWaveHeight(float ang, float dst)
        {
                // Each wave term lies in 0..1 and is scaled by sqrt(dst/100), so waves vanish at
                // the centre and reach up to 1 unit at distance 100.
                return pow(dst / 100, 0.5f) * getWaveHeight1(ang, dst) * getWaveHeight2(ang, dst);
        }

        // pool
        static float getPoolHeight(float ang, float dst)
        {
                // Multiplied by 30 at the caller, this gives about -30 at the centre, about 0 at
                // distance 100 and about +30 at 200.
                return -cos(dst / 100 / 2 * 3.14f);
        }

        public static float GetHeightAt(Vector3 vertex, bool wave = true){
                 vertex.y = 0;
                var angDist = getAngDst(vertex);
                var ang = angDist.x;
                var dst = angDist.y;
                var waveHeight = getWaveHeight(ang, dst);
                var poolHeight = getPoolHeight(ang, dst);
                vertex.y += (wave ? waveHeight : 0) + poolHeight * 30;
                return vertex.y;
        }

        static float atan2(float x, float y)
        {
               return Mathf.Atan2(x, y);
        }
        static float pow(float v, float p)
        {
                return Mathf.Pow(v, p);
        }

        static float length(Vector3 pos)
        {
                return pos.magnitude;
        }
        static float sin(float v)
        {
                return Mathf.Sin(v);
        }

        static float cos(float v)
        {
                return Mathf.Cos(v);
        }


}
