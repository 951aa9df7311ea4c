// A skin page: its grid of skin buttons takes the size of the view it is shown in.
using UnityEngine;

public class AutoGrid : MonoBehaviour
{
    public RectTransform Container;

    void Start()
    {
        ((RectTransform)transform).sizeDelta = Container.sizeDelta;
    }
}
