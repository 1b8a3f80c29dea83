/*
 * Opens the given URL through Application.OpenURL, so UI events can call it.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour {

	public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
}
