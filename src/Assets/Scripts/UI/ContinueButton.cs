// The continue screen's button: without its video mark once continues are ad-free.
using UnityEngine;

public class ContinueButton : MonoBehaviour
{
    public GameObject VideoMark;

    public void SetAdFreeContinues()
    {
        VideoMark.SetActive(false);
    }
}
