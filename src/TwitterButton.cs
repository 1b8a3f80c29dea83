using UnityEngine;

/**
 * After login, many social networks will allow you to post a Tweet link using a URL. This class simply stores the twitter 
 * URL and has a Tweet method that can be hooked up to a button that will open the Twitter URL for you.
 */
public class TwitterButton : MonoBehaviour
{
    public const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";

    public const string TWITTER_LANGUAGE = "en";

    // Post to Twitter strings
    public string APP_STORE_LINK_ANDROID = "https://play.google.com/store/apps/details?id=com.examplestudio.TapnBuild3D";

    public string twitterNameParameter = "Check out this clicker game!";
    public string twitterDescriptionParam = "#Tapnbuild";
    public string YOUTUBE_LINK = string.Empty;

    public void Tweet()
    {
        // The text is URL-escaped so that spaces, line breaks, # and the link pass intact as a
        // single text parameter.
        Application.OpenURL(TWITTER_ADDRESS + "?text=" + WWW.EscapeURL(twitterNameParameter + "\n" + twitterDescriptionParam + "\n" + APP_STORE_LINK_ANDROID));
    }
}
