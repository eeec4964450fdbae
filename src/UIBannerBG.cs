/*
 * Shows one of two banner backgrounds while the player is not premium, choosing the tall-screen
 * one when height divided by width exceeds 16:9. It refreshes whenever the app signals an in-app
 * purchase update.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UIBannerBG: MonoBehaviour
{
    private static readonly float maxIphoneXRatio = 16.0f / 9.0f;

    [SerializeField]
    private RectTransform targetDefault;

    [SerializeField]
    private RectTransform targetIphoneX;

    [SerializeField]
    private AppController app;

    private float lastWidth;
    private float lastHeight;

    void Start()
    {
        app.onIapUpdated.AddListener(Refresh);
    }

    IEnumerator AutoRefresh()
    {
        yield return null;
    }

    private void Refresh()
    {
        bool noAds = !DalmevanSauce.IsPremium();
        lastWidth = Screen.width;
        lastHeight = Screen.height;

        targetDefault.gameObject.SetActive(noAds && !IsPhoneX());
        targetIphoneX.gameObject.SetActive(noAds && IsPhoneX());
    }

    bool IsPhoneX()
    {
        // A 1080 by 2340 screen gives 2.17, above 1.78, so the tall variant shows; 1080 by 1920
        // gives exactly 1.78 and keeps the default.
        return (lastHeight / lastWidth > maxIphoneXRatio);
    }
}
