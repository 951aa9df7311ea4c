// Pages through the children of Content, laid one screen width apart, and reports each page shown.
using System;
using UnityEngine;
using DG.Tweening;

public class ScrollSnapRect : MonoBehaviour
{
    public Transform Content;
    public Action<int> OnPageChanged;

    int page;

    public void UpdateChildren()
    {
        for (int i = 0; i < Content.childCount; i++)
            Content.GetChild(i).localPosition = new Vector3(i * Screen.width, 0, 0);
        ShowPage(0);
    }

    public void NextScreen()
    {
        if (page < Content.childCount - 1)
            ShowPage(page + 1);
    }

    public void PreviousScreen()
    {
        if (page > 0)
            ShowPage(page - 1);
    }

    void ShowPage(int p)
    {
        page = p;
        Content.DOLocalMoveX(-p * Screen.width, .3f).SetEase(Ease.OutCubic);
        OnPageChanged(p);
    }
}
