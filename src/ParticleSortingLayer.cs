using UnityEngine;

public class ParticleSortingLayer : MonoBehaviour 
{
	public ParticleSystem  particleSystem;
	// Use this for initialization
	void Start () 
	{
		// Puts the particles on the Foreground layer so they draw over the UI sprites.
		particleSystem.GetComponent<Renderer>().sortingLayerName = "Foreground";
		particleSystem.GetComponent<Renderer>().sortingOrder = 2;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
