/*
 * Single-banner cross-promotion popup for one title. show and hide set up a tween that Update
 * plays over easeDuration: the banner slides along X and a dimmer fades between 0 and 0.8. After a
 * hide finishes, the object is destroyed. loadBanner must run before a click, since OnBannerClick
 * reads the title it stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DrariVo
{
    public class PalantirInterstitial : PalantirAdUnit
    {
        public RectTransform bannerRectTransform;
        public RawImage banner;

        public Image dimmer;

        float easeDuration = 0.75f;
        bool isLerp = false;
        bool isVisible = false;
        Vector3 bannerPosStart;
        Vector3 bannerPosEnd;
        float dimmerAlphaStart;
        float dimmerAlphaEnd;
        float currTime = 0.0f;

        CrossPromoTitle crossPromoTitleData;

        void Start()
        {
            DontDestroyOnLoad(this.gameObject);
        }

        void Update()
        {
            if (isLerp)
            {
                // Clamped so the final frame evaluates exactly at the end position and alpha.
                currTime = Mathf.Min(currTime, easeDuration);

                float posXChange = bannerPosEnd.x - bannerPosStart.x;
                float posX = easeInOutBack(currTime, bannerPosStart.x, posXChange, easeDuration, 0.7f);
                bannerRectTransform.anchoredPosition = new Vector2(posX, 0);


                float dimmerAlphaChange = dimmerAlphaEnd - dimmerAlphaStart;
                float dimmerAlpha = easeInOutCubic(currTime, dimmerAlphaStart, dimmerAlphaChange, easeDuration);
                Color color = dimmer.color;
                color.a = dimmerAlpha;
                dimmer.color = color;

                // Finishing a hide deactivates the dimmer and destroys this popup, so it cannot be
                // shown again.
                if (currTime >= easeDuration)
                {
                    isLerp = false;
                    if (!isVisible)
                    {
                        dimmer.gameObject.SetActive(false);
                        Destroy(this.gameObject);
                    }
                }
                currTime += Time.fixedDeltaTime;
            }
        }

        public void OnBannerClick()
        {
            string url = null;

            // The banner opens the Android store URL; an empty or missing URL makes the click do
            // nothing.
            url = crossPromoTitleData.urlAndroid;

            if (!String.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }

        public void loadBanner(CrossPromoTitle titleData)
        {
            crossPromoTitleData = titleData;

            // If the banner texture has not loaded yet, the RawImage keeps whatever texture it
            // already had.
            if (titleData.bannerTexture2D != null)
            {
                banner.texture = titleData.bannerTexture2D;
            }
        }

        public override void show()
        {
            isLerp = true;
            isVisible = true;
            currTime = 0.0f;
            // The banner enters from the right (x = 1600 to 0). hide keeps moving it left to x =
            // -1600 instead of back to the right.
            bannerPosStart = new Vector3(1600, 0, 0);
            bannerPosEnd = new Vector3(0, 0, 0);
            dimmer.gameObject.SetActive(true);
            dimmerAlphaStart = 0.0f;
            dimmerAlphaEnd = 0.8f;
            base.show();
        }

        public override void hide()
        {
            isLerp = true;
            isVisible = false;
            currTime = 0.0f;
            bannerPosStart = new Vector3(0, 0, 0);
            bannerPosEnd = new Vector3(-1600, 0, 0);
            dimmerAlphaStart = 0.8f;
            dimmerAlphaEnd = 0.0f;
            base.hide();
        }
    }
}
