/*
 * Builds a paged skin picker for one category and runs its selection and unlock actions.
 * ShowSkinCategory rebuilds the pages, with one run of pages per price type that has skins. The
 * pages and pageTypes lists stay index-aligned, so a scroller page index gives the title's price
 * type. Selecting a skin either shows the unlock panel for its price type or saves it as the
 * chosen skin. The purchase methods spend currency or count reward videos, then reselect the skin
 * to refresh the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class SkinMenu : MonoBehaviour {

	public static SkinMenu instance;

	public RectTransform Container;

	public GameObject PagePrefab;
	public GameObject ButtonPrefab;
	public GameObject BulletPrefab;

	public GameObject PaginationContainer;

	public ScrollSnapRect scroller;

	public TMP_Text PageTitle;
	public Image SkinImage;
	
	public Button BuySkinButton;
	public TMP_Text buySkinButtonText;

	public TMP_Text VideoButton;

	public Button Button50Currency;
	public Button ButtonWatchVideo;

	public List<GameObject> InfoPanels = new List<GameObject>();

	private List<GameObject> pages;
	private List<SkinManager.SkinPrices> pageTypes;

	private List<SkinButton> buttons;

	private SkinManager.Skin selectedSkin;
	private SkinButton selectedButton;
	private string selectedCategory;

	private const int ButtonsPerPage = 12;

	/// <summary>
	/// Only the first instance survives; a duplicate destroys just this component and returns
	/// before subscribing to any event.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
			instance = this;
		else
		{
			Destroy(this);
			return;
		}

		buttons = new List<SkinButton>();
		pages = new List<GameObject>();
		pageTypes = new List<SkinManager.SkinPrices>();

		scroller.OnPageChanged += OnPageChanged;

		// A private material copy lets the _GrayscaleAmount changes below affect only this image,
		// not the shared asset.
		Material newSkinMat = Instantiate(SkinImage.material);
		SkinImage.material = newSkinMat;

		NetworkManager.ConnectivityChanged += ConnectivityChanged;
	}

	private void OnDestroy()
	{
		// Unsubscribes from the static action so later connectivity polls do not reach a destroyed
		// menu.
		NetworkManager.ConnectivityChanged -= ConnectivityChanged;
	}

	private void ConnectivityChanged(bool hasInternet)
	{
		Button50Currency.interactable = hasInternet;
		ButtonWatchVideo.interactable = hasInternet;
	}

	public void ShowSkinCategory(string category)
	{
		selectedCategory = category;

		// The three lists are reset together because AddButton and OnPageChanged rely on pages and
		// pageTypes staying in step.
		buttons.Clear();
		pages.Clear();
		pageTypes.Clear();
		foreach (Transform t in transform)
			Destroy(t.gameObject);
		foreach (Transform t in PaginationContainer.transform)
			Destroy(t.gameObject);

		// An unknown category leaves the menu empty after the clearing above.
		if (!SkinManager.instance.HasCategory(category))
			return;

		// Price types are visited in enum value order, so each type's pages are contiguous and
		// follow that order.
		foreach (SkinManager.SkinPrices cat in System.Enum.GetValues(typeof(SkinManager.SkinPrices)))
		{
			List<SkinManager.Skin> skins = SkinManager.instance.GetSkinList(category, cat);

			if (skins.Count > 0)
			{
				CreatePage(cat);
				foreach (SkinManager.Skin skin in skins)
				{
					SkinButton b = AddButton(skin.id, skin.SkinPreview);
					b.SetImageUnlocked(SkinManager.instance.IsSkinOwned(skin.id));
					// The stored selection is highlighted and shown with noSave true, so opening
					// the menu neither resaves it nor reapplies it in gameplay.
					if (SkinManager.instance.GetSelectedSkin(category) == skin.id)
					{
						b.SetSelected(true);
						SelectSkin(skin, true);
					}
					else
						b.SetSelected(false);
				}
			}
		}

		StartCoroutine(UpdateChildrenNextFrame());
	}

	IEnumerator UpdateChildrenNextFrame()
	{
		// Unity's Destroy is deferred, so this delay lets the old pages disappear before the
		// scroller recounts its children.
		yield return new WaitForSeconds(0.1f);
		scroller.UpdateChildren();
	}

	SkinButton AddButton(int id, Sprite image)
	{
		GameObject button = Instantiate(ButtonPrefab, transform);
		SkinButton sb = button.GetComponent<SkinButton>();
		buttons.Add(sb);
		sb.Setup(id, image, true, this);

		// A page must already exist here. With 13 skins of one price type, the 13th finds 12
		// buttons on the last page and gets a new page of the same type.
		if (pages[pages.Count - 1].transform.childCount == ButtonsPerPage)
		{
			CreatePage(pageTypes[pageTypes.Count - 1]);
		}
		button.transform.SetParent(pages[pages.Count - 1].transform);

		return sb;
	}

	void CreatePage(SkinManager.SkinPrices priceType)
	{
		GameObject page = Instantiate(PagePrefab, transform);
		page.GetComponent<AutoGrid>().Container = Container;
		pages.Add(page);
		pageTypes.Add(priceType);
		// Adds one bullet per page, keeping the pagination count equal to the page count.
		GameObject.Instantiate(BulletPrefab, PaginationContainer.transform);
	}

	public void OnPageChanged(int page)
	{
		// The page's price type, taken as an integer, indexes screenTitles.
		PageTitle.SetText(Game.Config.screenTitles[(int)pageTypes[page]]);
	}

	void DeselectAll()
	{
		foreach(SkinButton button in buttons)
		{
			button.SetSelected(false);
		}
	}

	void SelectSkin(SkinManager.Skin skin, bool noSave = false)
	{
		bool skinOwned = SkinManager.instance.IsSkinOwned(skin.id);

		selectedSkin = skin;

		foreach (GameObject panel in InfoPanels)
		{
			panel.SetActive(false);
		}

		if (!skinOwned)
		{
			// InfoPanels 0 to 3 must be ordered as real-money, currency, video and challenge.
			switch (selectedSkin.PriceType)
			{
				case SkinManager.SkinPrices.PRICE_REAL:
					// Show button for buying bundle
					InfoPanels[0].SetActive(true);
					break;

				case SkinManager.SkinPrices.PRICE_FAKE:
					// Show button for buying with currency
					InfoPanels[1].SetActive(true);
					if (GameController.instance.Currency >= selectedSkin.Price)
					{
						BuySkinButton.interactable = true;
					}
					else
					{
						BuySkinButton.interactable = false;
					}
					buySkinButtonText.SetText(((int)skin.Price).ToString());
					break;

				case SkinManager.SkinPrices.PRICE_VIDEO:
					// Show button for buying with x videos
					InfoPanels[2].SetActive(true);
					// When no videos are left, the label keeps whatever text it had before.
					if (selectedSkin.VideosLeft > 0)
					{
						VideoButton.SetText(selectedSkin.VideosLeft.ToString() + " VIDEOS LEFT");
					}
					break;

				case SkinManager.SkinPrices.PRICE_CHALLENGE:
					// Show button for achieving challenge
					InfoPanels[3].SetActive(true);
					break;

				default:
					break;
			}
		}
		else
		{
			// Only owned skins become the category's selection; noSave suppresses both the save
			// and the gameplay update.
			SkinManager.instance.SetSelectedSkin(selectedCategory, skin.id, !noSave);

			if (!noSave)
			{
				// Apply skin in gameplay
				Gameplay.instance.SkinUpdated();
			}
		}

		SkinImage.sprite = selectedSkin.SkinPreview;
		// Locked skins are drawn fully grey (1) and owned ones in full colour (0).
		if (skinOwned)
			SkinImage.materialForRendering.SetFloat("_GrayscaleAmount", 0.0f);
		else
			SkinImage.materialForRendering.SetFloat("_GrayscaleAmount", 1.0f);
	}

	public void ButtonClick(int id, SkinButton clicked)
	{
		// First up, find skin id
		SkinManager.Skin skin = SkinManager.instance.FindSkinById(id);
		selectedButton = clicked;
		SelectSkin(skin);
		// Resetting the scale and killing the running tween stops rapid clicks from stacking
		// punches into a permanent size change.
		SkinImage.transform.localScale = new Vector3(1, 1, 1);
		SkinImage.transform.DOKill();
		SkinImage.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.6f, 5, 1.0f);
		Sounds.instance.Click();

		// Deselect all
		DeselectAll();
		// Select button
		clicked.SetSelected(true);
	}

	public void BuyWithCurrency()
	{
		// The balance is checked again because it may have changed since the panel enabled the
		// button.
		if (GameController.instance.Currency >= (int)selectedSkin.Price)
		{
			GameController.instance.Currency -= (int)selectedSkin.Price;
			SkinManager.instance.SetSkinOwned(selectedSkin.id);
			// Reselecting the skin, now owned, saves it as the selection and redraws it in colour;
			// selectedButton is the last clicked button.
			SelectSkin(selectedSkin);
			selectedButton.SetImageUnlocked(true);
			Sounds.instance.Unlock();
		}
	}

	public void RewardCurrency()
	{
		AdManager.instance.ShowRewardBasedVideo(delegate { }, delegate (bool success)
		{
			if (success)
			{
				GameController.instance.AddCurrency(Game.Config.CurrencyAdReward);
				// Reselecting refreshes whether the buy button is interactable for the new
				// balance.
				SelectSkin(selectedSkin);
			}
		});
	}

	public void BuyWithVideo()
	{
		AdManager.instance.ShowRewardBasedVideo(delegate { }, delegate (bool success)
		{
			if (success)
			{
				// Each completed video is saved at once. For example, VideosLeft going from 1 to 0
				// unlocks the skin; any other count only refreshes the label through the
				// SelectSkin call below.
				selectedSkin.VideosLeft--;
				SkinManager.instance.SerializeSkins();
				if (selectedSkin.VideosLeft == 0)
				{
					SkinManager.instance.SetSkinOwned(selectedSkin.id);
					SelectSkin(selectedSkin);
					selectedButton.SetImageUnlocked(true);
					Sounds.instance.Unlock();
				}
				SelectSkin(selectedSkin);
			}
		});
	}
}
