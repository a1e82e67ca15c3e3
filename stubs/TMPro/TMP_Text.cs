// Stand-in for TextMesh Pro (TMPro): text components that keep their text and colour, an input
// field that keeps its text and calls its listeners, and link hit-testing that lays the text out
// as one row of fixed-width characters starting at the left edge of the text's rect.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>Keeps its text and reports changes as the UI input field does.</summary>
    public class TMP_InputField : InputField { }

    public static class TMP_TextUtilities
    {
        /// <summary>Stand-in layout: the width in pixels of every visible character.</summary>
        public const float CharacterWidth = 10f;

        private static readonly Regex Tag = new Regex("<(/?)([a-zA-Z]+)[^>]*>");

        /// <summary>
        /// The index of the &lt;link&gt; under the position, or -1: the visible characters (tags take no
        /// room) sit in one row from the left edge of the text's rect (position.x + rect.x),
        /// CharacterWidth pixels each; y is not checked.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            float left = text.transform.position.x + text.rectTransform.rect.x;
            int column = (int) System.Math.Floor((position.x - left) / CharacterWidth);
            int visible = 0, last = 0, linkIndex = -1, linkStart = -1;
            foreach (Match m in Tag.Matches(text.text ?? ""))
            {
                visible += m.Index - last;
                last = m.Index + m.Length;
                if (!m.Groups[2].Value.Equals("link", System.StringComparison.OrdinalIgnoreCase)) continue;
                if (m.Groups[1].Value != "/")
                {
                    linkIndex++;
                    linkStart = visible;
                }
                else if (linkStart >= 0 && column >= linkStart && column < visible) return linkIndex;
                else linkStart = -1;
            }
            return -1;
        }
    }
}
