// "+amount" donuts popping up and flying to the donut count, then hidden.
using UnityEngine;
using TMPro;
using DG.Tweening;

public class CurrencyEffect : MonoBehaviour
{
    public TMP_Text Text;
    public Transform Target;

    private Vector3 startPosition;
    private Color color;
    /// <summary>
    /// The running animation, kept so that a new StartEffect can stop it.
    /// </summary>
    private Sequence sequence;

    void Awake()
    {
        // Read once here because every run ends at Target, half size and transparent; each new run
        // resets to these values.
        startPosition = transform.position;
        color = Text.color;
    }

    public void StartEffect(System.Action onComplete, int amount)
    {
        // Killing a run that is still flying drops it, so its onComplete never fires and only the
        // newest caller is told.
        if (sequence != null)
            sequence.Kill();
        Text.SetText("+" + amount);
        Text.color = color;
        transform.position = startPosition;
        transform.localScale = Vector3.zero;

        sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
        sequence.AppendInterval(0.3f);
        // Timeline: pop in over 0–0.3 s, hold until 0.6 s, then fly, shrink and fade together
        // until 1.2 s.
        sequence.Append(transform.DOMoveX(Target.position.x, 0.6f).SetEase(Ease.InCubic));
        sequence.Join(transform.DOMoveY(Target.position.y, 0.6f).SetEase(Ease.InCubic));
        sequence.Join(transform.DOScale(0.5f, 0.6f));
        sequence.Join(Text.DOColor(new Color(color.r, color.g, color.b, 0f), 0.6f).SetEase(Ease.InCubic));
        sequence.AppendCallback(() =>
        {
            // The effect only hides itself; the caller must activate the object before starting it
            // again.
            gameObject.SetActive(false);
            onComplete();
        });
    }
}
