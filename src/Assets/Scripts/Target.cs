// A target on a conveyor or the home screen: a friend's face (the selected skin), a bonus or a bomb;
// once hit it shows its splash mark.
using UnityEngine;
using DG.Tweening;

public class Target : MonoBehaviour
{
    public SpriteRenderer Face;
    public SpriteRenderer Splash;
    public Sprite BonusSprite, BombSprite;
    public Color[] SplashColors = new Color[3];

    private bool broken;

    // 1 a face, 2 a bonus, 3 a bomb
    public int TargetType { get; private set; } = 1;

    public Color SplashColor
    {
        get
        {
            // SplashColors needs at least three entries. Type 1 uses index 0, type 3 index 2.
            return SplashColors[TargetType - 1];
        }
    }

    public void UpdateSkin(int type)
    {
        // Any type other than 1 or 2 shows the bomb sprite.
        TargetType = type;
        if (type == 1)
            Face.sprite = SkinManager.instance.GetSelectedSkinImage(Game.Config.FacesCategory);
        else
            Face.sprite = type == 2 ? BonusSprite : BombSprite;
    }

    public bool IsBroken()
    {
        return broken;
    }

    public void SetBroken()
    {
        broken = true;
        Splash.color = SplashColor;
        Splash.gameObject.SetActive(true);
    }

    public void Break()
    {
        SetBroken();
        // SetBroken alone marks the target broken without the punch.
        transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.4f, 10, 1f);
    }
}
