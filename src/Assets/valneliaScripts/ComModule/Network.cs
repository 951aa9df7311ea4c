/*
 * Static helpers that build the API request URL and the multipart form bodies sent with requests.
 * Every form carries the game name from Config and the device's unique identifier. The variants
 * add a state value under the apprequest prefix, or an ad id or a skin id under the appaction
 * prefix. A list of IMultipartFormSection is the form type that UnityWebRequest.Post accepts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Game
{
    /// <summary>
    /// Network class that contains standard api method for forming requests
    /// </summary>
    public class Network
    {
        /// <summary>
        /// Builds URL based on API domain, endpoint and game code
        /// </summary>
        /// <param name="ep">Endpoint name</param>
        /// <returns>Complete URL to API</returns>
        public static string BuildUrl(string ep)
        {
            // Example: with ep "score" the result is ApiURL followed by ?r=score&code= and the API
            // code; ep is appended exactly as passed.
            return Config.ApiURL + "?r=" + ep + "&code=" + Config.ApiCode;
        }

        /// <summary>
        /// Each call returns a new list, so callers may add sections without affecting other
        /// requests.
        /// </summary>
        public static List<IMultipartFormSection> CreateFormData()
        { 
            return new List<IMultipartFormSection>() {
            new MultipartFormDataSection("apprequest[name]", Config.Name),
            new MultipartFormDataSection("apprequest[profile_id]", SystemInfo.deviceUniqueIdentifier)
            };
        }

        /// <summary>
        /// Same as the plain form, with state added as its decimal string.
        /// </summary>
        public static List<IMultipartFormSection> CreateFormData(int state)
        {
            return new List<IMultipartFormSection>() {
            new MultipartFormDataSection("apprequest[name]", Config.Name),
            new MultipartFormDataSection("apprequest[state]", state.ToString()),
            new MultipartFormDataSection("apprequest[profile_id]", SystemInfo.deviceUniqueIdentifier)
            };
        }

        /// <summary>
        /// Uses the appaction prefix rather than apprequest, with the ad id sent as text.
        /// </summary>
        public static List<IMultipartFormSection> CreateFormAdTrack(int ad_id)
        {
            return new List<IMultipartFormSection>() {
            new MultipartFormDataSection("appaction[name]", Config.Name),
            new MultipartFormDataSection("appaction[ad_id]", ad_id.ToString()),
            new MultipartFormDataSection("appaction[profile_id]", SystemInfo.deviceUniqueIdentifier)
            };
        }

        /// <summary>
        /// Same layout as the ad form, but sends a skin id instead of an ad id.
        /// </summary>
        public static List<IMultipartFormSection> CreateFormPurchaseTrack(int skin_id)
        {
            return new List<IMultipartFormSection>() {
            new MultipartFormDataSection("appaction[name]", Config.Name),
            new MultipartFormDataSection("appaction[skin_id]", skin_id.ToString()),
            new MultipartFormDataSection("appaction[profile_id]", SystemInfo.deviceUniqueIdentifier)
            };
        }
    }
}
