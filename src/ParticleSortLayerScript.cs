using UnityEngine;

/// <summary>
/// Moves particles to the "Foreground" sorting layer so they draw above sprites.
/// </summary>
public class ParticleSortLayerScript : MonoBehaviour {

	// Use this for initialization
	void Start () {

        particleSystem.renderer.sortingLayerName = "Foreground";
        particleSystem.renderer.sortingOrder     = 5;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
