/*
 * Drives lazy showing and loading of images in a horizontal scroll list. The same component sits
 * on the scroll view and on each item. On the scroll view, Awake hooks ChangedPosition to
 * scrolling. ChangedPosition measures each active item against the visible span, sets that item's
 * show or hide flags and then calls its DisableImagaes. A shown item re-enables its images, starts
 * a one-time download of pathForImage and sets its Animator's Show flag, while a hidden item only
 * has its images disabled. The pointer and drag handlers keep GlobalVariables.clickedOnGUI true
 * while the list is pressed or dragged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LazyLoadManager : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IBeginDragHandler, IEndDragHandler
{
    public bool showDisabledElements;
    public bool hideDisabledElements;
    private ScrollRect scrollR;
    private RectTransform rectTransform;
    private float spacing;
    public GameObject imageObj;

    private Texture2D texture;
    public string pathForImage = string.Empty;
    private bool startedLoading;
    public GameObject shine;

    public List<Image> listOfImagesForDisable;

    private Animator imageAnimator;

    void Awake()
    {
        // Only the scroll view owner takes this branch; items have no ScrollRect and just cache
        // the Animator of imageObj.
        if (transform.GetComponent<ScrollRect>() != null)
        {
            scrollR = transform.GetComponent<ScrollRect>();
            GetSpaceing();
            rectTransform = scrollR.transform as RectTransform;
            transform.GetComponent<ScrollRect>().onValueChanged.AddListener(delegate { ChangedPosition(); });
            // Running ChangedPosition once right away sets every item's state before the first
            // scroll event arrives.
            ChangedPosition();
        }
        else if (imageObj != null)
        {
            imageAnimator = imageObj.GetComponent<Animator>();
        }
    }

    private void GetSpaceing()
    {
        // Spacing is read from the layout group on the grandchild at index 0/0, the item container
        // that ChangedPosition also walks; without one it stays 0.
        if (transform.GetChild(0).GetChild(0).GetComponent<HorizontalOrVerticalLayoutGroup>() != null)
        {
            spacing = transform.GetChild(0).GetChild(0).GetComponent<HorizontalOrVerticalLayoutGroup>().spacing;
        }
    }

    private void DisableImagaes()
    {
        // Both flags are checked in turn, so with both set the images are enabled and then
        // disabled again in the same call.
        if (showDisabledElements)
        {
            foreach (Image img in listOfImagesForDisable)
            {
                if (img != null)
                {
                    if (!img.enabled)
                        img.enabled = true;
                }
            }
            if (texture == null)
            {
                if (pathForImage != string.Empty)
                {
                    // startedLoading keeps scrolling from starting a second download when the item
                    // is shown again, whether the first download is still running or has failed.
                    if (!startedLoading)
                        StartCoroutine(LoadImageCorutine());
                }
            }
            if (imageAnimator != null)
            {
                imageAnimator.SetBool("Show", true);
            }
        }
        if (hideDisabledElements)
        {
            foreach (Image img in listOfImagesForDisable)
            {
                if (img != null)
                {
                    if (img.enabled)
                        img.enabled = false;
                }
            }
        }
    }

    public void SetPathAndLoad(string path)
    {
        if (imageObj != null)
        {
            pathForImage = path;
            // Synchronous load from a Resources folder; the Vector2.zero pivot puts the sprite's
            // origin at its bottom-left corner. A texture got here does not set startedLoading, so
            // OnDestroy leaves it alone.
            texture = Resources.Load(pathForImage) as Texture2D;

            if (texture != null)
            {
                Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                imageObj.GetComponent<Image>().enabled = true;
                imageObj.GetComponent<Image>().sprite = newSprite;
            }
        }
    }

    public void ChangedPosition()
    {
        float scrollViewMin = 0;
        // Positions at or below 0.001 count as the left edge. Example: content 1000 wide, view 300
        // and position 0.5 give a visible span of 350 to 650.
        if (scrollR.horizontalNormalizedPosition > 0.001f)
        {
            scrollViewMin = (scrollR.content.rect.width - rectTransform.rect.width) * scrollR.horizontalNormalizedPosition;
        }
        float scrollViewMax = scrollViewMin + rectTransform.rect.width;
        if (transform.GetChild(0).GetChild(0).childCount == 0)
            return;

        float itemWidth = transform.GetComponent<ScrollRect>().transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>().rect.width;

        // Starting one item plus spacing before zero makes the first loop step place the first
        // item at 0; with item width 100 and spacing 10 the first item spans 0 to 100.
        float childMin = -(itemWidth + spacing);
        float childMax = -spacing;
        foreach (Transform child in transform.GetComponent<ScrollRect>().transform.GetChild(0).GetChild(0).transform)
        {
            if (child.gameObject.activeSelf)
            {
                // Every active item is expected to carry this component.
                LazyLoadManager childLazyLoadScript = child.GetComponent<LazyLoadManager>();
                // From here itemWidth includes spacing, so it is both the step between items and
                // the margin past the view. In the example an item is hidden only when it lies
                // wholly beyond 760 or wholly before 240, so the first item, at 0 to 100, is
                // hidden.
                itemWidth = child.GetComponent<RectTransform>().rect.width + spacing;

                childMin = childMin + itemWidth;
                childMax = childMax + itemWidth;

                if ((childMin > scrollViewMax + itemWidth && childMax > scrollViewMax + itemWidth) ||
                                (childMin < scrollViewMin - itemWidth && childMax < scrollViewMin - itemWidth))
                {
                    childLazyLoadScript.hideDisabledElements = true;
                    childLazyLoadScript.showDisabledElements = false;
                }
                else
                {
                    childLazyLoadScript.hideDisabledElements = false;
                    childLazyLoadScript.showDisabledElements = true;
                }

                childLazyLoadScript.DisableImagaes();
            }


        }
    }

    public void SetPathForImage(string p)
    {
        pathForImage = p;
    }

    IEnumerator LoadImageCorutine()
    {
        if (shine != null)
        {
            shine.SetActive(true);
        }
        // Set before the first yield; StartCoroutine runs the body up to that point at once, so
        // the check in DisableImagaes sees the flag immediately.
        startedLoading = true;
        // pathForImage is fetched here as a URL, unlike the Resources path used by SetPathAndLoad.
        WWW www = new WWW(pathForImage);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("--------------------------- " + www.error);
            www.Dispose();
            yield break;
        }
        else
        {
            // Load texture and dispose WWW Object
            texture = new Texture2D(256, 256);
            // LoadImageIntoTexture replaces the 256x256 placeholder with the downloaded image at
            // its own size.
            www.LoadImageIntoTexture(texture);
            www.Dispose();
            if (imageObj != null)
            {
                Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                imageObj.GetComponent<Image>().enabled = true;
                imageObj.GetComponent<Image>().sprite = newSprite;
            }

            if (imageObj != null)
            {
                StartCoroutine(LerpAlphaOnImage());
            }
        }
    }

    IEnumerator LerpAlphaOnImage()
    {
        float currentTime = 0;
        Color startColor = imageObj.GetComponent<Image>().color;
        float startA = startColor.a;
        // Fades from the current alpha toward 1 over 0.6 seconds; starting from alpha 0, the alpha
        // is 0.5 after 0.3 seconds.
        while (currentTime < 0.6f)
        {
            startColor.a = Mathf.Lerp(startA, 1, currentTime / 0.6f);
            imageObj.GetComponent<Image>().color = startColor;
            currentTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    void OnDestroy()
    {
        // Only a texture made by the download coroutine is destroyed here.
        if (startedLoading)
            Destroy(texture);
    }

    public void LoadImage()
    {
        // startedLoading is already true when StartCoroutine returns, so the DisableImagaes call
        // below does not start a second download.
        StartCoroutine(LoadImageCorutine());
        showDisabledElements = true;
        DisableImagaes();
    }
    #region EVENTS FOR SCROLLBAR
    public void OnBeginDrag(PointerEventData eventData)
    {
        GlobalVariables.clickedOnGUI = true;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        GlobalVariables.clickedOnGUI = false;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        GlobalVariables.clickedOnGUI = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // During a drag the flag stays set here and OnEndDrag clears it.
        if (!eventData.dragging)
        {
            GlobalVariables.clickedOnGUI = false;
        }
    }
    #endregion
}
