// Moves the menu's parts: the home screen's out for a game and back on Home, the donuts and settings bar,
// and the restart screen's buttons.
using UnityEngine;
using DG.Tweening;

public class MenuAnimator : MonoBehaviour
{
    public static MenuAnimator instance;

    public Transform[] MainParts;
    public GameObject CurrencySettings;
    public GameObject Buttons;

    /// <summary>
    /// On-screen X of each main part and Y of the bar, read in Awake before any tween has moved
    /// them; the tweens always return the parts to these values.
    /// </summary>
    float[] mainX;
    float barY;

    void Awake()
    {
        if (instance == null)
            instance = this;
        mainX = new float[MainParts.Length];
        for (int i = 0; i < MainParts.Length; i++)
            mainX[i] = MainParts[i].position.x;
        barY = CurrencySettings.transform.position.y;
    }

    public void AnimateMainIn(bool delayed)
    {
        // Activated first because AnimateMainOut switched it off, and the parts must be visible
        // while they slide back.
        MenuController.instance.HomeScreen.SetActive(true);
        for (int i = 0; i < MainParts.Length; i++)
            MainParts[i].DOMoveX(mainX[i], .5f).SetEase(Ease.OutBack).SetDelay(delayed ? .3f : 0);
    }

    public void AnimateMainOut()
    {
        GameObject home = MenuController.instance.HomeScreen;
        for (int i = 0; i < MainParts.Length; i++)
            MainParts[i].DOMoveX(mainX[i] - Screen.width, .5f).SetEase(Ease.InCubic).OnComplete(() => home.SetActive(false));
    }

    public void AnimateCurrencySettings(bool show)
    {
        Transform bar = CurrencySettings.transform;
        // Stops a running show or hide, so an earlier hide's OnComplete cannot switch the bar off
        // after a later show.
        bar.DOKill();
        if (show)
        {
            CurrencySettings.SetActive(true);
            bar.DOMoveY(barY, .4f).SetEase(Ease.OutCubic);
        }
        else
            bar.DOMoveY(barY + Screen.height * .2f, .3f).SetEase(Ease.InCubic).OnComplete(() => CurrencySettings.SetActive(false));
    }

    public void HideButtons()
    {
        Buttons.transform.DOKill();
        // Instant, with no animation, unlike HideButtonsAnim.
        Buttons.SetActive(false);
    }

    public void ShowButtons()
    {
        Buttons.transform.DOKill();
        Buttons.SetActive(true);
        // Reset to zero because a killed tween may have left the buttons partly scaled; they then
        // pop in over 0.4 s after a 0.5 s wait.
        Buttons.transform.localScale = Vector3.zero;
        Buttons.transform.DOScale(1, .4f).SetEase(Ease.OutBack).SetDelay(.5f);
    }

    public void HideButtonsAnim()
    {
        Buttons.transform.DOKill();
        Buttons.transform.DOScale(0, .3f).SetEase(Ease.InCubic).OnComplete(() => Buttons.SetActive(false));
    }
}
