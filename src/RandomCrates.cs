/*
 * Starts one second after Awake and then spawns one random crate every two seconds.
 */
using UnityEngine;
using System.Collections;

public class RandomCrates : MonoBehaviour {

    void Awake() {

        StartCoroutine(StartSimulation());
    }

    IEnumerator StartSimulation() {

        yield return new WaitForSeconds(1);

        InvokeRepeating("Spawn", 0.0f, 2f);
    }

	void Spawn () {

        string[] cratesArray = {
            "pfWoodCrateSmall",
            "pfNukeCrate",
            "pfWoodCrateMedium",
            "pfWoodLarge"
        };

        // The integer Random.Range excludes its maximum, so the index is 0 to 3, x is -2 to 1 and
        // the rotation is 0 to 359 degrees; crates drop from y 10.
        GameObject go = Resources.Load(cratesArray[Random.Range(0, 4)]) as GameObject;
        Instantiate(go, new Vector3(Random.Range(-2, 2), 10f, 0f), Quaternion.Euler(0, 0, Random.Range(0, 360)));
    }
}
