// Stand-in for the in-app web view plug-in (WebViewObject): it records the address it is given and
// whether it is shown, and prints the address; no page is rendered.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public string url;
    public bool visible;

    public void Init() { }

    public void LoadURL(string url)
    {
        this.url = url;
        StandIn.OpenedUrls.Add(url);
        Console.WriteLine("[web view] " + url);
    }

    public void SetVisibility(bool visibility) { visible = visibility; }

    public void SetMargins(int left, int top, int right, int bottom) { }
}
