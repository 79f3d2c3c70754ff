// Stands in for NGUI 2's widgets (UIWidget, UILabel, UISprite, UISlider) and NGUITools: plain values, nothing drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UISlider : MonoBehaviour
{
    public float sliderValue = 1f;
}

public static class NGUITools
{
    // Showing an object whose children are all off shows them too, as NGUI does for the Unity 4 hierarchy.
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
        if (!state)
            return;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
                return;
        }
        for (int i = 0; i < t.childCount; i++)
            SetActive(t.GetChild(i).gameObject, true);
    }
}
