/*
 * Full-screen cross-promotion list that slides up over a dimmed background. loadData sets the
 * localized header and starts a coroutine that adds one entry per title. Titles from the ordered
 * list come first, then the rest; the app's own title and duplicates are skipped. Each entry gets
 * its icon from memory, the disk cache or a download. show and hide only set the tween's start and
 * end values. Update then eases the banner's Y and the dimmer alpha over easeDuration, and
 * destroys the wall when a hide finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DrariVo
{
    public class PalantirAppWall : PalantirAdUnit
    {
        public RectTransform bannerRectTransform;
        public Image dimmer;

        public Text headerText;

        public VerticalLayoutGroup contentVerticalLayoutGroup;
        public ContentSizeFitter contentContentSizeFitter;

        public Sprite badgeNew;
        public Sprite badgeHot;

        /// <summary>
        /// Tween length in seconds, shared by the slide and the fade.
        /// </summary>
        float easeDuration = 0.75f;
        bool isLerp = false;
        bool isVisible = false;
        Vector3 bannerPosStart;
        Vector3 bannerPosEnd;
        float dimmerAlphaStart;
        float dimmerAlphaEnd;
        /// <summary>
        /// Reset to zero by show and hide. Update advances it after drawing, so the first frame
        /// draws the start values.
        /// </summary>
        float currTime = 0.0f;

        Dictionary<string, CrossPromoTitle> crossPromoTitleData;

	    void Start ()
        {
            DontDestroyOnLoad(this.gameObject);
        }
	
	    void Update ()
        {
	        if(isLerp)
            {
                // Clamping makes the last frame land exactly on the end values. For example, 0.78
                // becomes 0.75, so posY is bannerPosEnd.y.
                currTime = Mathf.Min(currTime, easeDuration);

                float posYChange = bannerPosEnd.y - bannerPosStart.y;
                float posY = easeInOutBack(currTime, bannerPosStart.y, posYChange, easeDuration, 0.7f);
                bannerRectTransform.anchoredPosition = new Vector2(0, posY);

                float dimmerAlphaChange = dimmerAlphaEnd - dimmerAlphaStart;
                float dimmerAlpha = easeInOutCubic(currTime, dimmerAlphaStart, dimmerAlphaChange, easeDuration);
                Color color = dimmer.color;
                color.a = dimmerAlpha;
                dimmer.color = color;

                // When a hide finishes, the dimmer is turned off and the whole object is
                // destroyed. Showing the wall again needs a new instance.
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

        public void loadData(Dictionary<string, CrossPromoTitle> titleData)
        {
            crossPromoTitleData = titleData;
            // If there is no header map or no entry for the current language key, the header keeps
            // its existing text.
            if(Palantir.Instance.appWallData.headerText != null)
            {
                string langKey = Palantir.Instance.getLanguageKey();
                if(Palantir.Instance.appWallData.headerText.ContainsKey(langKey))
                {
                    headerText.text = Palantir.Instance.appWallData.headerText[langKey];
                }
            }
            StartCoroutine(loadDataCoroutine());
        }

        IEnumerator loadDataCoroutine()
        {
            // Layout components stay on while entries are added and for one frame after (the
            // yield). Turning them off then stops the list from being laid out again.
            contentVerticalLayoutGroup.enabled = true;
            contentContentSizeFitter.enabled = true;

            Dictionary<string, bool> displayedList = new Dictionary<string, bool>();
            List<string> orderedList = Palantir.Instance.getAppWallOrderedList();
            if(orderedList != null)
            {
                for (int i = 0; i < orderedList.Count; i++)
                {
                    var uid = orderedList[i];
                    // An ordered uid is skipped if it is empty or has no title data. It is also
                    // skipped if it is the app's own uid or was already placed.
                    if(!String.IsNullOrEmpty(uid) && crossPromoTitleData.ContainsKey(uid))
                    {
                        if(uid == Palantir.Instance.AppUid)
                        {
                            continue;
                        }
                        if(displayedList.ContainsKey(uid))
                        {
                            continue;
                        }
                        createEntry(crossPromoTitleData[uid]);
                        // Marks the uid as shown, so the dictionary pass below doesn't add it a
                        // second time.
                        PalantirUtil.safeAddValueToDict<bool>(displayedList, uid, true);
                    }
                }
            }

            // Adds every title the ordered list did not place. These follow the dictionary's own
            // enumeration order, not any ranking.
            var e = crossPromoTitleData.GetEnumerator();
            while (e.MoveNext())
            {
                string key = e.Current.Key;
                CrossPromoTitle value = e.Current.Value;

                if (key == Palantir.Instance.AppUid)
                {
                    continue;
                }
                if (displayedList.ContainsKey(key))
                {
                    continue;
                }
                createEntry(value);
                PalantirUtil.safeAddValueToDict<bool>(displayedList, key, true);
            }

            yield return null;
            contentContentSizeFitter.enabled = false;
            contentVerticalLayoutGroup.enabled = false;
        }

        void createEntry(CrossPromoTitle node)
        {
            // The node prefab is loaded by name from a Resources folder on every call.
            GameObject pAppWallNode = (GameObject)Instantiate(Resources.Load("PalantirAppWallNode"));
            pAppWallNode.transform.SetParent(contentVerticalLayoutGroup.gameObject.transform);
            pAppWallNode.transform.localScale = Vector3.one;
            pAppWallNode.name = "node_" + node.uid;

            PalantirAppWallNode script = pAppWallNode.GetComponent<PalantirAppWallNode>();
            script.appTitle.text = node.getAppName(null);
            script.appDesc.text = node.getShortDesc(null);
            // Only NEW and HOT show a badge; any other status hides the badge container.
            switch (node.promoStatus)
            {
                case PromoStatus.NEW:
                    script.badgeIcon.sprite = badgeNew;
                    break;
                case PromoStatus.HOT:
                    script.badgeIcon.sprite = badgeHot;
                    break;
                default:
                    script.badgeIcon.sprite = null;
                    script.badgeContainer.gameObject.SetActive(false);
                    break;
            }
            script.url = node.getUrl();

            // The cache key is the bundle id, ".appicon." and promoVer. A changed promoVer misses
            // the old file and triggers a fresh download.
            if (node.iconTexture2D == null)
            {
                //try to get data from cache first
                Texture2D cachedImg = PalantirUtil.getImageFromCache(node.getAppBundleId() + ".appicon." + node.promoVer);
                if (cachedImg != null)
                {
                    node.iconTexture2D = cachedImg;
                    script.appIcon.texture = cachedImg;
                }
                else
                {
                    string imageUrl = node.appIconAndroid;
                    StartCoroutine(loadIconToAppWallCoroutine(imageUrl, node, script.appIcon));
                }
            }
            else
            {
                script.appIcon.texture = node.iconTexture2D;
            }
        }

        /// <summary>
        /// Static so it can fill any RawImage. On success it stores the texture on the title,
        /// writes the disk cache and sets the image if one was given. A request error does nothing,
        /// and exceptions are only logged.
        /// </summary>
        public static IEnumerator loadIconToAppWallCoroutine(string imageUrl, CrossPromoTitle title, RawImage iconRawImage)
        {
            Palantir.Instance.log("Loading image from: " + imageUrl);
            // The URL is unescaped and trimmed before the request, so encoded or padded URLs from
            // the data still load.
            imageUrl = WWW.UnEscapeURL(imageUrl);
            imageUrl = imageUrl.Trim();
            using (WWW www = new WWW(imageUrl))
            {
                // Yields one frame at a time until the download completes. The entry keeps its
                // default icon until then.
                while (!www.isDone)
                    yield return null;

                if (string.IsNullOrEmpty(www.error))
                {
                    try
                    {
                        title.iconTexture2D = www.texture;
                        if(title.iconTexture2D != null)
                        {
                            //save to local
                            PalantirUtil.saveImageToCache(title.getAppBundleId() + ".appicon." + title.promoVer, www.texture);
                            if(iconRawImage != null)
                            {
                                iconRawImage.texture = title.iconTexture2D;
                            }
                            Palantir.Instance.log("Loaded success. Image from: " + imageUrl);
                        }
                    }
                    catch (Exception e)
                    {
                        Palantir.Instance.log("Exception: " + e.Message + ". " + e.ToString());
                    }
                }
            }
        }

        public override void show()
        {
            isLerp = true;
            isVisible = true;
            currTime = 0.0f;
            // Slides in from y = -2200 to 0 while the dimmer fades from 0 to 0.8; hide runs the
            // reverse.
            bannerPosStart = new Vector3(0, -2200, 0);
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
            bannerPosEnd = new Vector3(0, -2200, 0);
            dimmerAlphaStart = 0.8f;
            dimmerAlphaEnd = 0.0f;
            base.hide();
        }
    }
}
