/*
 * Plays the explosion sound if sound is enabled, and destroys its own object 0.61 seconds after
 * start.
 */
using UnityEngine;
using System.Collections;

public class NukeExplosion : MonoBehaviour {

	void Start () {

        if(GameState.Instance.getSoundState()) {
            audio.Play();
        }

        StartCoroutine(CrateNukeExplode());

    }

    IEnumerator CrateNukeExplode() {

        yield return new WaitForSeconds(0.61f);

        Destroy(gameObject);
    }
}
