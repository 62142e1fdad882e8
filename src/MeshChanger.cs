using UnityEngine;

/// <summary>
/// Switches between the day and night light objects.
/// </summary>
public class MeshChanger : MonoBehaviour
{

	// Use this for initialization
	public GameObject dayLight;
	public GameObject nightLight;

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void setLight(int light)
	{
		// Only 0 (day) and 1 (night) are handled; any other value changes nothing.
		switch (light)
		{
			case 0:
			dayLight.SetActive(true);
			nightLight.SetActive(false);
			break;
			case 1:
			dayLight.SetActive(false);
			nightLight.SetActive(true);
			break;
		}
	}
}
