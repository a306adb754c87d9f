/*
 * Hands the given URL to Application.OpenURL whenever OpenLink is called.
 */
using UnityEngine;

public class LinkOpener : MonoBehaviour
{
    public void OpenLink(string url)
    {
        Application.OpenURL(url);
    }
}
