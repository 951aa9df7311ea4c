/*
 * Fills the shop and settings screen with store prices and ownership state. Product panels stay
 * hidden behind no-network placeholders until the Purchaser reports it is initialized.
 * UpdateButtons then swaps them, disables options already owned and writes localized prices; it
 * reruns on each enable and each completed purchase. Buy methods first require a connection and
 * raise MenuController's processing overlay, which is hidden when prices refresh or the app
 * regains focus or resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using UnityEngine.Purchasing;
using System.Collections.Generic;

public class SettingsManager : MonoBehaviour
{
	public Button NoAds;
	public Button AdFreeCont;
	public Button NoAdsPlus;
	
	public TMP_Text NoAdsPrice;
	public TMP_Text AdFreeContPrice;
    public TMP_Text NoAdsPlusPrice;
    public List<TMP_Text> CurrencyPrice;
    public List<TMP_Text> CurrencyAmount;
	public GameObject RestorePurchases;

    public List<GameObject> productsPanels;
    public List<GameObject> noNetworkPanels;

	public GameObject SettingsFrame;
	public GameObject CurrencyFrame;
	public GameObject PurchasesFrame;

	/// <summary>
	/// Taken from this same object in Awake; ShowSettingsPanelMode resets it to the top.
	/// </summary>
	ScrollRect scrollRect;

	void Awake()
	{
		foreach (GameObject g in productsPanels)
			g.SetActive(false);
		foreach (GameObject g in noNetworkPanels)
			g.SetActive(true);
		scrollRect = GetComponent<ScrollRect>();
    }
    void Start()
	{
		// Each completed purchase refreshes ownership and prices.
		Purchaser.instance.PurchasePerformed += OnPurchase;
        RestorePurchases.SetActive(false);
    }

    void OnPurchase(string id)
    {
        UpdateButtons();
    }

    void OnEnable () 
	{
		UpdateButtons();
	}

	/// <summary>
	/// Returns early and keeps the no-network placeholders while Purchaser is absent or not
	/// initialized. NoAdsPlus is disabled if either no-ads or ad-free continues is already owned.
	/// Prices read "localizedPrice isoCurrencyCode", such as "0.99 USD"; CurrencyPrice and
	/// CurrencyAmount need at least three entries, for tiers 1 to 3.
	/// </summary>
	void UpdateButtons()
	{
		if (!Purchaser.instance)
			return;

        if (!Purchaser.instance.IsInitialized()) return;
        // Also hides the processing overlay, so a finished purchase clears it.
        DismissLoading();
		NoAds.interactable = true;
		AdFreeCont.interactable = true;
		NoAdsPlus.interactable = true;
        foreach (GameObject g in productsPanels)
            g.SetActive(true);
        foreach (GameObject g in noNetworkPanels)
            g.SetActive(false);

        if (AdManager.instance.AdsRemoved()) 
		{
			NoAds.interactable = false;
			NoAdsPlus.interactable = false;
		}
		if (AdManager.instance.AdFreeContinues()) 
		{
			AdFreeCont.interactable = false;
			NoAdsPlus.interactable = false;
        }

        ProductMetadata meta = Purchaser.instance.GetProductData(Purchaser.kProductNoAds).metadata;
		NoAdsPrice.SetText(meta.localizedPrice.ToString () + " " + meta.isoCurrencyCode);

		meta = Purchaser.instance.GetProductData(Purchaser.kProductAdFreeContinues).metadata;
		AdFreeContPrice.SetText(meta.localizedPrice.ToString () + " " + meta.isoCurrencyCode);

        meta = Purchaser.instance.GetProductData(Purchaser.kProductNoAdsPlus).metadata;
        NoAdsPlusPrice.SetText(meta.localizedPrice.ToString() + " " + meta.isoCurrencyCode);

        meta = Purchaser.instance.GetProductData(Purchaser.kProductCurrencyTier1).metadata;
        CurrencyPrice[0].SetText(meta.localizedPrice.ToString() + " " + meta.isoCurrencyCode);
        meta = Purchaser.instance.GetProductData(Purchaser.kProductCurrencyTier2).metadata;
        CurrencyPrice[1].SetText(meta.localizedPrice.ToString() + " " + meta.isoCurrencyCode);
        meta = Purchaser.instance.GetProductData(Purchaser.kProductCurrencyTier3).metadata;
        CurrencyPrice[2].SetText(meta.localizedPrice.ToString() + " " + meta.isoCurrencyCode);
        CurrencyAmount[0].SetText("+" + Game.Config.CurrencyTier1);
        CurrencyAmount[1].SetText("+" + Game.Config.CurrencyTier2);
        CurrencyAmount[2].SetText("+" + Game.Config.CurrencyTier3);
    }

	public void BuyNoAds()
	{
		if (ShowProcessing())
			Purchaser.instance.BuyNoAds();
    }

    public void BuyNoAdsPlus()
    {
        if (ShowProcessing())
            Purchaser.instance.BuyNoAdsPlus();
    }

    public void BuyAdFree()
	{
		if (ShowProcessing())
			Purchaser.instance.BuyFreeContinues();
    }

    public void BuyCurrency(int tier)
    {
        if (ShowProcessing())
            Purchaser.instance.BuyCurrency(tier);
    }

    /// <summary>
    /// Returns true and shows the processing overlay when NetworkManager reports a connection;
    /// otherwise shows a warning popup and returns false, so no purchase starts.
    /// </summary>
    bool ShowProcessing () 
	{
		if (NetworkManager.Connected) 
		{
			MenuController.instance.ShowProcessingScreen(true);
			return true;
		}
		MNPopup popup = new MNPopup("Warning!", "Please, check your internet connection.");
		popup.AddAction("OK", ()=> { });
		popup.AddDismissListener (()=> { });
		popup.Show();
		return false;
	}

	void DismissLoading()
	{
		MenuController.instance.ShowProcessingScreen(false);
	}

	/// <summary>
	/// Regaining focus, or resuming below, hides the processing overlay whether or not a purchase
	/// finished.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus) 
		{
			DismissLoading();
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus) 
		{
			DismissLoading();
		}
	}

	public void RestorePurchasesIOS()
	{
		Purchaser.instance.RestorePurchases();
	}

	/// <summary>
	/// true shows the settings and purchases frames, false only the currency frame; the restore
	/// button stays hidden in both modes, and the scroll view jumps to the top, where
	/// normalizedPosition (0,1) is the top-left.
	/// </summary>
	public void ShowSettingsPanelMode(bool show)
	{
		if (show) 
		{
			SettingsFrame.SetActive(true);
			CurrencyFrame.SetActive(false);
			RestorePurchases.SetActive(false);
			PurchasesFrame.SetActive(true);
		} 
		else 
		{
			SettingsFrame.SetActive(false);
			CurrencyFrame.SetActive(true);
			RestorePurchases.SetActive(false);
			PurchasesFrame.SetActive(false);
		}
		scrollRect.normalizedPosition = new Vector2(0,1);
	}
}
