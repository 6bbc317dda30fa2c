/*
 * Start runs an endless loop that places spawnAmount crates every SpawnInterval seconds. Each
 * crate goes at a random point in a square of side spawnRadius centred on the world origin, set to
 * the water height there.
 */
using UnityEngine;
using System.Collections;

public class crateSpawner : MonoBehaviour {


        public CrateController crate;
        public float SpawnInterval = 10;
        public float spawnAmount = 5;
        public float spawnRadius = 500;

	// Use this for initialization
	void Start () {
                StartCoroutine(SpawnCrate());
	}
	


        public IEnumerator SpawnCrate() {

                while (true) {

                        // A fractional spawnAmount rounds up: 2.5 spawns 3 crates.
                        for (int i = 0; i < spawnAmount; i++) {
                                Vector3 cratePos = new Vector3(Random.value -0.5f, 0, Random.value - 0.5f) * spawnRadius;
                                cratePos.y = Whirlpool.GetHeightAt(cratePos, true);

                                var _crate = Instantiate(crate);
                                _crate.transform.position = cratePos;
                        }
                        yield return new WaitForSeconds(SpawnInterval);

                }
        }

}
