/*
 * Downloads a store-specific XML list of games at start, picks one Game entry at random and
 * downloads its image. On a download error or a link in ignoreLinks, it uses the fallback image
 * and link set on the component instead. CreateUI builds a full-screen promo panel under the
 * Canvas the first time and only reactivates it on later calls. Clicking the image opens the
 * chosen link. Closing hides the panel, or quits the application if the latest CreateUI call asked
 * for that. The static instance is set in Awake, or found lazily if the property is read first.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PromoGames : MonoBehaviour
{
    public static PromoGames _instance;

    public static PromoGames instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<PromoGames>();

            return _instance;
        }
    }

    public string linkWebXML = "http://promo.example/PromoGames.xml";
    public string linkAndroidGooglePlayXML = "http://promo.example/PromoGamesGooglePlay.xml";
    public string linkAndroidSlideMeXML = "http://promo.example/PromoGamesSlideMe.xml";
    public string linkIosXML = "http://promo.example/PromoGames.xml";
    public List<string> ignoreLinks = new List<string>();

    public Texture2D fallbackGameImage;
    public string fallbackGameLink;
    public string fallbackGameLinkGooglePlay;
    public string fallbackGameLinkSlideMe;

    public Sprite backgroundSprite;
    public Sprite closeSprite;
    public Font font;
    public Vector2 anchorMin;
    public Vector2 anchorMax = Vector2.one;

    private string gameLink;
    private Texture2D gameImage;

    /// <summary>
    /// This becomes true when the loading coroutine ends, whether or not the download succeeded.
    /// </summary>
    private bool loaded;
    private bool quit;

    private GameObject promoPanel;

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoadPromoGame());
    }

    IEnumerator LoadPromoGame()
    {
        string link;
        // Every store other than GooglePlay and SlideMe uses the web list.
        if (Utility.instance.store == Utility.Store.GooglePlay)
            link = linkAndroidGooglePlayXML;
        else if (Utility.instance.store == Utility.Store.SlideMe)
            link = linkAndroidSlideMeXML;
        else
            link = linkWebXML;
        print(link);

        WWW www = new WWW(link);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            FallbackPromo();
        }
        else
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, DTDs or external entities referenced in the downloaded text are
            // not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(www.text);
            XmlNodeList nodes = xmlDoc.GetElementsByTagName("Game");
            int count = 0;
            // The index runs from 0 to Count - 1. With no Game nodes the loop never runs, both
            // fields stay null and CreateUI later falls back.
            int randomGame = Random.Range(0, nodes.Count);
            foreach (XmlNode node in nodes)
            {
                // The post-increment makes index 2 match the third node. No game is picked if the
                // panel has already been built with other values.
                if (count++ == randomGame && promoPanel == null)
                {
                    gameLink = node.SelectSingleNode("GameURL").InnerText;
                    string imageURL = node.SelectSingleNode("ImageURL").InnerText;
                    // Line breaks and spaces inside the XML text would otherwise end up in the
                    // URLs.
                    gameLink = System.Text.RegularExpressions.Regex.Replace(gameLink, @"\s+", string.Empty);
                    imageURL = System.Text.RegularExpressions.Regex.Replace(imageURL, @"\s+", string.Empty);
                    WWW wwwI = new WWW(imageURL);
                    yield return wwwI;
                    
                    // An ignored game is replaced by the fallback even though its image downloaded
                    // successfully.
                    if (wwwI.error != null || ignoreLinks.Contains(gameLink))
                    {
                        FallbackPromo();
                    }
                    else
                    {
                        gameImage = wwwI.texture;
                    }
                }
            }
        }
        loaded = true;
    }

    /// <summary>
    /// Both the image and the link are overwritten, so the panel never pairs one game's image with
    /// another game's link.
    /// </summary>
    void FallbackPromo()
    {
        gameImage = fallbackGameImage;
        if (Utility.instance.store == Utility.Store.GooglePlay)
            gameLink = fallbackGameLinkGooglePlay;
        else if (Utility.instance.store == Utility.Store.SlideMe)
            gameLink = fallbackGameLinkSlideMe;
        else
            gameLink = fallbackGameLink;
    }

    /// <summary>
    /// The quit flag is stored on every call, even when the existing panel is only reactivated.
    /// </summary>
    public void CreateUI(bool quitAfter)
    {
        quit = quitAfter;

        if (promoPanel != null)
        {
            promoPanel.SetActive(true);
            return;
        }
        
        // If the download has not finished or produced nothing, the fallback is shown.
        if (!loaded || gameLink == null || gameImage == null)
            FallbackPromo();

        promoPanel = new GameObject("FreeGamePromo");
        // This needs a scene object named exactly "Canvas".
        promoPanel.transform.parent = GameObject.Find("Canvas").transform;
        RectTransform panelRect = promoPanel.AddComponent<RectTransform>();
        // Anchors of zero to one with zero offsets stretch the panel over the whole canvas.
        panelRect.anchorMin = Vector3.zero;
        panelRect.anchorMax = Vector3.one;
        panelRect.anchoredPosition = Vector3.zero;
        panelRect.sizeDelta = Vector3.zero;
        panelRect.localScale = Vector3.one;

        GameObject bg = new GameObject("Background");
        bg.transform.parent = promoPanel.transform;
        RectTransform bgRect = bg.AddComponent<RectTransform>();
        bg.AddComponent<CanvasRenderer>();
        Image bgImage = bg.AddComponent<Image>();
        bgImage.type = Image.Type.Sliced;
        bgImage.sprite = backgroundSprite;
        bgRect.anchorMin = anchorMin;
        bgRect.anchorMax = anchorMax;
        bgRect.anchoredPosition = Vector3.zero;
        bgRect.sizeDelta = Vector3.zero;
        bgRect.localScale = Vector3.one;

        GameObject imageGO = new GameObject("GameImage");
        imageGO.transform.parent = bg.transform;
        RectTransform imageRect = imageGO.AddComponent<RectTransform>();
        imageGO.AddComponent<CanvasRenderer>();
        Image image = imageGO.AddComponent<Image>();
        image.type = Image.Type.Simple;
        image.preserveAspect = true;
        // The sprite covers the whole texture, has a centred pivot and uses one pixel per unit.
        image.sprite = Sprite.Create(gameImage, new Rect(0, 0, gameImage.width, gameImage.height), new Vector2(0.5f, 0.5f), 1f);
        imageRect.anchorMin = new Vector2(0.05f, .1f);
        imageRect.anchorMax = new Vector2(0.95f, .75f);
        imageRect.anchoredPosition = Vector3.zero;
        imageRect.sizeDelta = Vector3.zero;
        imageRect.localScale = Vector3.one;

        GameObject textGO = new GameObject("Text");
        textGO.transform.parent = bg.transform;
        RectTransform textRect = textGO.AddComponent<RectTransform>();
        textGO.AddComponent<CanvasRenderer>();
        Text text = textGO.AddComponent<Text>();
        text.text = "Free Game";
        // Without a font assigned, the built-in Arial is used.
        text.font = font == null ? Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font : font;
        text.alignment = TextAnchor.MiddleCenter;
        text.resizeTextForBestFit = true;
        text.resizeTextMaxSize = 70;
        textGO.AddComponent<Outline>();

        textRect.anchorMin = new Vector2(0.2f, 0.75f);
        textRect.anchorMax = new Vector2(0.8f, 0.95f);
        textRect.anchoredPosition = Vector3.zero;
        textRect.sizeDelta = Vector3.zero;
        textRect.localScale = Vector3.one;

        GameObject buttonGO = new GameObject("GameLinkButton");
        buttonGO.transform.parent = promoPanel.transform;
        RectTransform buttonRect = buttonGO.AddComponent<RectTransform>();
        buttonGO.AddComponent<CanvasRenderer>();
        var buttonImage = buttonGO.AddComponent<Image>();
        // An alpha of zero makes the button's image invisible while it still covers the background
        // area and catches clicks. Its press tint shows on the game image instead.
        buttonImage.color = new Color(255, 255, 255, 0);
        Button promoButton = buttonGO.AddComponent<Button>();
        promoButton.targetGraphic = image;
        promoButton.onClick.RemoveAllListeners();
        promoButton.onClick.AddListener(() => { OpenLink(); });
        buttonRect.anchorMin = anchorMin;
        buttonRect.anchorMax = anchorMax;
        buttonRect.anchoredPosition = Vector3.zero;
        buttonRect.sizeDelta = Vector3.zero;
        buttonRect.localScale = Vector3.one;

        GameObject closeGO = new GameObject("Close");
        closeGO.transform.parent = promoPanel.transform;
        RectTransform closeRect = closeGO.AddComponent<RectTransform>();
        closeGO.AddComponent<CanvasRenderer>();
        var closeImage = closeGO.AddComponent<Image>();
        closeImage.sprite = closeSprite;
        closeImage.preserveAspect = true;
        Button promoClose = closeGO.AddComponent<Button>();
        promoClose.onClick.RemoveAllListeners();
        promoClose.onClick.AddListener(() => { Close(); });
        // The close box spans from 0.07 below to 0.06 above the background's top-right anchor.
        // With anchorMax (1,1), it runs from (0.93,0.93) to (1.06,1.06), partly outside the
        // canvas.
        closeRect.anchorMin = anchorMax - (Vector2.one * .07f);
        closeRect.anchorMax = anchorMax + (Vector2.one * .06f);
        closeRect.anchoredPosition = Vector3.zero;
        closeRect.sizeDelta = Vector3.zero;
        closeRect.localScale = Vector3.one;
    }

    /// <summary>
    /// Close runs right after opening the link, so the quit request is honoured here too.
    /// </summary>
    public void OpenLink()
    {
        Application.OpenURL(gameLink);
        Close();
    }

    /// <summary>
    /// The panel is hidden in either case.
    /// </summary>
    public void Close()
    {
        if (quit)
            Application.Quit();

        promoPanel.SetActive(false);
    }
}
