// The skins (faces, projectiles): the list from the game's server, kept in Config.SkinsFile, plus a free default per category.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Game;

/// <summary>
/// Holds two lists: skins from the server or from Config.SkinsFile, and DefaultSkins from the
/// scene. Every lookup searches both.
/// </summary>
public class SkinManager : MonoBehaviour
{
    public static SkinManager instance;

    // One free skin per category with its art (price 0, no videos, an id the server doesn't use)
    public List<Skin> DefaultSkins = new List<Skin>();

    /// <summary>
    /// Empty until LoadSkins fills it from the file or the server.
    /// </summary>
    private List<Skin> skins = new List<Skin>();

    public enum SkinPrices
    {
        PRICE_REAL,
        PRICE_FAKE,
        PRICE_VIDEO,
        PRICE_CHALLENGE
    }

    [Serializable]
    public class Skin
    {
        public int id;
        public string category;
        public string file;
        public SkinPrices PriceType;
        public float Price;
        public int VideosLeft;
        public Sprite SkinPreview;
    }

    [Serializable]
    private class SkinContainer
    {
        public List<Skin> data;
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    /// <summary>
    /// Reads the saved list first, so an offline start still knows the skins. After a failed
    /// request that list stays. After a successful one the server's list replaces it, is saved, and
    /// then each image is fetched one after another.
    /// </summary>
    public IEnumerator LoadSkins()
    {
        if (File.Exists(Config.SkinsFile))
            skins = JsonUtility.FromJson<SkinContainer>(File.ReadAllText(Config.SkinsFile)).data;

        UnityWebRequest www = UnityWebRequest.Post(Game.Network.BuildUrl(Config.SkinEP), Game.Network.CreateFormData());
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            // VideosLeft is carried over by id. If the saved skin 7 has 2 videos left and the
            // server says 5, the kept value is 2.
            List<Skin> received = JsonUtility.FromJson<SkinContainer>(www.downloadHandler.text).data;
            foreach (Skin skin in received)
            {
                Skin kept = skins.Find(s => s.id == skin.id);
                if (kept != null)
                    skin.VideosLeft = kept.VideosLeft;
            }
            skins = received;
            SerializeSkins();

            foreach (Skin skin in skins)
            {
                WWW image = new WWW(Config.BundleURL + skin.file);
                yield return image;
                // A failed download leaves that skin's SkinPreview null, so GetSelectedSkin falls
                // back to the default for its category.
                if (String.IsNullOrEmpty(image.error))
                {
                    Texture2D texture = image.texture;
                    skin.SkinPreview = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
                image.Dispose();
            }
        }
        // Disposed on both the error and the success path.
        www.Dispose();
    }

    public void SerializeSkins()
    {
        File.WriteAllText(Config.SkinsFile, JsonUtility.ToJson(new SkinContainer { data = skins }));
    }

    IEnumerable<Skin> AllSkins()
    {
        // Defaults come first, so FirstOrDefault by id finds a default before any server skin with
        // the same id.
        return DefaultSkins.Concat(skins);
    }

    public bool SkinsAvailable()
    {
        // Counts only server skins; the defaults never make this true.
        return skins.Count > 0;
    }

    public bool HasCategory(string category)
    {
        return AllSkins().Any(s => s.category == category);
    }

    public List<Skin> GetSkinList(string category, SkinPrices priceType)
    {
        return AllSkins().Where(s => s.category == category && s.PriceType == priceType).ToList();
    }

    public Skin FindSkinById(int id)
    {
        return AllSkins().FirstOrDefault(s => s.id == id);
    }

    public bool IsSkinOwned(int id)
    {
        Skin skin = FindSkinById(id);
        // Owned if it is free with no videos left, or listed in OwnedSkins. The leading comma
        // makes each id match whole: stored 17,3, reads ,17,3, and contains ,3, but not ,7,.
        return skin.Price == 0 && skin.VideosLeft == 0 || ("," + SPlayerPrefs.GetString(Config.OwnedSkins, "")).Contains("," + id + ",");
    }

    public void SetSkinOwned(int id)
    {
        // Appends the id and a comma to the stored list.
        SPlayerPrefs.SetString(Config.OwnedSkins, SPlayerPrefs.GetString(Config.OwnedSkins, "") + id + ",");
    }

    // The default while the chosen skin is gone or has no image (offline since launch)
    public int GetSelectedSkin(string category)
    {
        // With nothing saved, int.MinValue matches no skin, so the category's default is returned.
        Skin skin = FindSkinById(SPlayerPrefs.GetInt(Config.SelectedSkin + category, int.MinValue));
        if (skin == null || skin.SkinPreview == null)
            skin = DefaultSkins.Find(s => s.category == category);
        return skin.id;
    }

    // Unsaved selections are only SkinMenu marking the skin that is selected already
    public void SetSelectedSkin(string category, int id, bool save)
    {
        if (save)
            SPlayerPrefs.SetInt(Config.SelectedSkin + category, id);
    }

    public Sprite GetSelectedSkinImage(string category)
    {
        return FindSkinById(GetSelectedSkin(category)).SkinPreview;
    }
}
