/*
 * Does the same lazy show and hide work as LazyLoadManager, but for a vertical GridLayoutGroup
 * whose items are handled row by row. On the scroll view, ChangedPosition gathers the active items
 * and checks only the first item of each row against the visible span. It copies that item's show
 * or hide flags to the rest of the row, and each item then calls DisableImagaes. Showing activates
 * the item's listed GameObjects and image and loads pathForImage asynchronously from Resources;
 * hiding deactivates them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LazyLoadVerticalManager : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IBeginDragHandler, IEndDragHandler
{
    public bool showDisabledElements;
    public bool hideDisabledElements;
    private ScrollRect scrollR;
    private RectTransform rectTransform;
    private float spacing;
    public GameObject imageObj;

    private Texture2D texture;
    public string pathForImage = string.Empty;
    private int numOfColumns;

    public List<GameObject> listOfObjectForDisable;

    public Image image;

    private Animator imageAnimator;


    void Awake()
    {
        if (transform.GetComponent<ScrollRect>() != null)
        {
            // constraintCount is taken as the column count, so the grid must use a fixed count of
            // at least 1 for the row loop in ChangedPosition to advance.
            numOfColumns = transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().constraintCount;
            scrollR = transform.GetComponent<ScrollRect>();
            GetSpaceing();
            rectTransform = scrollR.transform as RectTransform;
            transform.GetComponent<ScrollRect>().onValueChanged.AddListener(delegate { ChangedPosition(); });
            ChangedPosition();
        }
        else if (imageObj != null)
        {
            imageAnimator = imageObj.GetComponent<Animator>();
        }

    }

    private void GetSpaceing()
    {
        if (transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>() != null)
        {
            // Only vertical spacing is used, since rows are stepped from top to bottom.
            spacing = transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().spacing.y;
        }
    }

    private void DisableImagaes()
    {
        // Show runs first and hide second, so with both flags set the objects end up inactive.
        if (showDisabledElements)
        {
            foreach (GameObject obj in listOfObjectForDisable)
            {
                if (!obj.activeSelf)
                    obj.SetActive(true);
            }
            if (image != null)
            {
                if (image.enabled == false)
                    image.enabled = true;
            }
            // A load starts only when a path is set and no texture has arrived yet.
            if (texture == null)
            {
                if (pathForImage != string.Empty)
                {
                    StartCoroutine(LoadImage());
                }
            }
            if (imageAnimator != null)
            {
                imageAnimator.SetBool("Show", true);
            }
        }
        if (hideDisabledElements)
        {
            foreach (GameObject obj in listOfObjectForDisable)
            {
                if (obj.activeSelf)
                    obj.SetActive(false);
            }
            if (image != null)
            {
                if (image.enabled == true)
                    image.enabled = false;
            }
        }
    }

    public void SetPathAndLoad(string path)
    {
        pathForImage = path;
        // Synchronous counterpart of the LoadImage coroutine; the Vector2.zero pivot puts the
        // sprite's origin at its bottom-left corner.
        texture = Resources.Load(pathForImage) as Texture2D;

        if (texture != null)
        {
            Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            imageObj.GetComponent<Image>().enabled = true;
            imageObj.GetComponent<Image>().sprite = newSprite;
        }
    }

    public void ChangedPosition()
    {
        float scrollViewMin = 0;
        // A normalized position of 1 is the top, so one minus it is the scrolled fraction.
        // Example: content 2000 high, view 500 and position 0.75 give a visible span of 375 to
        // 875.
        if (scrollR.verticalNormalizedPosition < 1)
        {
            scrollViewMin = (scrollR.content.rect.height - rectTransform.rect.height) * Mathf.Max(0, 1 - scrollR.verticalNormalizedPosition);
        }
        float scrollViewMax = scrollViewMin + rectTransform.rect.height;

        // cellSize.y is the row height; with 100 and spacing 20 the first row spans 120 to 240
        // after the first step.
        float itemHeight = transform.GetComponent<ScrollRect>().transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().cellSize.y;

        float childMin = 0;
        float childMax = itemHeight + spacing;

        //Get all children refference
        List<Transform> myChildren = new List<Transform>();
        foreach (Transform child in transform.GetComponent<ScrollRect>().transform.GetChild(0).GetChild(0).transform)
        {
            if (child.gameObject.activeSelf)
                myChildren.Add(child);
        }

        //check every row and check myChildren count for num of columns
        for (int i = 0; i < myChildren.Count; i = i + numOfColumns)
        {
            LazyLoadVerticalManager childLazyLoadScript = myChildren[i].GetComponent<LazyLoadVerticalManager>();
            itemHeight = myChildren[i].GetComponent<RectTransform>().rect.height + spacing;

            childMin = childMin + itemHeight;
            childMax = childMax + itemHeight;

            bool hide; bool show;
            // In the example a row is hidden when both edges lie past 995 (875 + 120) or both lie
            // before 495 (375 + 120), so the first row, at 120 to 240, is hidden.
            if ((childMin > scrollViewMax + itemHeight && childMax > scrollViewMax + itemHeight) ||
                            (childMin < scrollViewMin + itemHeight && childMax < scrollViewMin + itemHeight))
            {
                hide = true;
                show = false;
                childLazyLoadScript.hideDisabledElements = true;
                childLazyLoadScript.showDisabledElements = false;

            }
            else
            {
                hide = false;
                show = true;
                childLazyLoadScript.hideDisabledElements = false;
                childLazyLoadScript.showDisabledElements = true;
            }

            childLazyLoadScript.DisableImagaes();

            //set other columns
            for (int j = 1; j < numOfColumns; j++)
            {
                if (i + j < myChildren.Count)
                {
                    Transform child = myChildren[i + j];
                    LazyLoadVerticalManager childScript = child.GetComponent<LazyLoadVerticalManager>();
                    childScript.hideDisabledElements = hide;
                    childScript.showDisabledElements = show;
                    childScript.DisableImagaes();
                }
            }
        }
    }

    public void SetPathForImage(string p)
    {
        pathForImage = p;
    }

    IEnumerator LoadImage()
    {
        // Loads without blocking; texture stays null until the request completes.
        ResourceRequest imgReq = Resources.LoadAsync(pathForImage);
        yield return imgReq;
        texture = (imgReq.asset as Texture2D);

        if (texture != null)
        {
            Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            imageObj.GetComponent<Image>().enabled = true;
            imageObj.GetComponent<Image>().sprite = newSprite;
        }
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
        // A pointer up during a drag leaves the flag for OnEndDrag to clear.
        if (!eventData.dragging)
        {
            GlobalVariables.clickedOnGUI = false;
        }
    }
    #endregion
}
