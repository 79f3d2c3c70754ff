// Stands in for NGUI 2's UIButtonActivate: a click on its button sets the target's active state.
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    void OnClick()
    {
        NGUITools.SetActive(target, state);
    }
}
