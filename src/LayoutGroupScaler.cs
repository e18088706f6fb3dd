/*
 * Resizes its own RectTransform once at start so that a horizontal or vertical layout group is
 * long enough for all its children. The needed length is measured against the on-screen span of
 * the scroll area's anchors. The component then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutGroupScaler : MonoBehaviour
{
    public RectTransform scrollRect;

    public float elementSize = 0.1f;

    // Use this for initialization
    void Start()
    {
        RectTransform rect = GetComponent<RectTransform>();

        float rectXDif = 0;
        float rectYDif = 0;

        if (scrollRect != null)
        {
            if (GetComponent<HorizontalLayoutGroup>() != null)
                rectXDif = (scrollRect.anchorMax.x * Screen.width) - (scrollRect.anchorMin.x * Screen.width);
            if (GetComponent<VerticalLayoutGroup>() != null)
                rectYDif = (scrollRect.anchorMax.y * Screen.height) - (scrollRect.anchorMin.y * Screen.height);
        }
        else
            print("missing scrollrect");

        if (GetComponent<HorizontalLayoutGroup>() != null)
            rect.offsetMax = new Vector2((transform.childCount * Screen.width * elementSize) - rectXDif + GetComponent<HorizontalLayoutGroup>().spacing * transform.childCount, 0);
        if (GetComponent<VerticalLayoutGroup>() != null)
            rect.offsetMax = new Vector2(0, (transform.childCount * Screen.height * elementSize) - rectYDif);

        // Only this component is removed. The size is never recomputed, even if the children or
        // the screen size change later.
        Destroy(this);
    }
}
