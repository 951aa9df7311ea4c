using UnityEngine;
using UnityEngine.UI;

public class SkinButton : MonoBehaviour
{
    Material material;
    public Image PreviewImage;
    public GameObject SelectionRect;

    SkinMenu menuController;
    int id;
    bool unlocked;

    void Awake()
    {
        SelectionRect.SetActive(false);
    }

    public void Setup(int _id, Sprite image, bool active, SkinMenu _menuController)
    {
        id = _id;
        PreviewImage.sprite = image;
        // Copies the image's material so that setting the grayscale value on this button does not
        // change other images that share the original material.
        material = Instantiate(PreviewImage.material);
        PreviewImage.material = material;
        SetImageUnlocked(active);
        menuController = _menuController;
    }

    public void SetImageUnlocked(bool _unlocked)
    {
        unlocked = _unlocked;
        // Unlocked shows the preview in full color and fully opaque; locked sets grayscale to 1
        // and halves the alpha.
        if (unlocked)
        {
            PreviewImage.materialForRendering.SetFloat("_GrayscaleAmount", 0f);
            PreviewImage.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            // Locking also hides the selection frame, while unlocking leaves it as it was.
            SelectionRect.SetActive(false);
            PreviewImage.materialForRendering.SetFloat("_GrayscaleAmount", 1f);
            PreviewImage.color = new Color(1f, 1f, 1f, 0.5f);
        }
    }

    public void SetSelected(bool select)
    {
        SelectionRect.SetActive(select);
    }

    public void OnClick()
    {
        // Hands both the id and this button to the menu.
        menuController.ButtonClick(id, this);
    }
}
