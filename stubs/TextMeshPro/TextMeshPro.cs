// Stand-in for TextMesh Pro (TMPro): a text label that keeps its text, colours, font size and the
// number of characters it lets show.
using System;
using System.Globalization;
using UnityEngine;

namespace TMPro
{
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : MonoBehaviour
    {
        [SerializeField] string m_text = "";
        public Color color = Color.white;
        public Color32 faceColor = new Color32(255, 255, 255, 255);
        public float fontSize = 36;
        public int maxVisibleCharacters = 99999;

        public string text { get { return m_text; } set { m_text = value ?? ""; } }

        /// <summary>Fills {0}, {1} and {2} with the numbers, as TextMesh Pro does.</summary>
        public void SetText(string format, float arg0 = 0, float arg1 = 0, float arg2 = 0)
        {
            var args = new[] { arg0, arg1, arg2 };
            var s = format ?? "";
            for (int i = 0; i < 3; i++)
                s = s.Replace("{" + i + "}", args[i].ToString(CultureInfo.InvariantCulture));
            text = s;
        }

        /// <summary>The characters shown: rich-text tags left out, then cut at maxVisibleCharacters.</summary>
        public string VisibleText
        {
            get
            {
                var plain = System.Text.RegularExpressions.Regex.Replace(m_text, "<[^>]*>", "");
                return plain.Length > maxVisibleCharacters ? plain.Substring(0, Math.Max(0, maxVisibleCharacters)) : plain;
            }
        }

        public float Alpha { get { return Math.Min(color.a, ((Color)faceColor).a); } }
    }
}
