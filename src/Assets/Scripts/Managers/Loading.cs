// Loads what the game needs at start (the skins), then tells the game and raises LoadingComplete (ads, store).
using System;
using System.Collections;
using UnityEngine;

public class Loading : MonoBehaviour
{
    public static Loading instance;

    public Action LoadingComplete;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    IEnumerator Start()
    {
        // A frame first, so that every Start has subscribed.
        yield return null;
        yield return StartCoroutine(SkinManager.instance.LoadSkins());
        Gameplay.instance.onGameLoaded();
        if (LoadingComplete != null)
            LoadingComplete();
    }
}
