/*
 * Sets the image's alpha to (400 - z) / 400 from its parent's local z, so z 100 gives 0.75.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameName : MonoBehaviour
{
    public RectTransform parent_t;
    public Image image;
    void Update()
    {
        image.color = new Color(1,1,1,(400-parent_t.localPosition.z)/400);

    }
}
