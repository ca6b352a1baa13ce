/*
 * Opens fixed social-site home pages in the device's browser, one method per site.
 */
using ElvoVik.UI;
using UnityEngine;

public static class OpenBrowser
{
    public static void OpenFacebook() {
        Application.OpenURL("https://www.facebook.com/");
    }

    public static void OpenTwitter() {
        Application.OpenURL("https://twitter.com/?lang=en");
    }

    public static void OpenInstagram() {
        Application.OpenURL("https://www.instagram.com/?hl=en");
    }
}
