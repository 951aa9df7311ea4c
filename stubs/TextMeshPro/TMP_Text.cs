// Stand-in for TextMeshPro's text component (TMPro.TMP_Text): its text, and its colour from Graphic.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        /// <summary>
        /// A plain field here, whereas TextMeshPro's text is a property.
        /// </summary>
        public string text = "";

        public void SetText(string value)
        {
            text = value;
        }
    }
}
