using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the share button hidden until snsButton is called.
/// </summary>
public class Sns : MonoBehaviour
{
    public GameObject btn;

    // Use this for initialization
    void Start()
    {
        btn.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void snsButton()
    {
        btn.SetActive(true);
    }
}
