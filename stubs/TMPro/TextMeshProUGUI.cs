// Stands in for TextMeshPro's UI text: a text string on a graphic (nothing is drawn).
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string content = "";

        public virtual string text { get { return content; } set { content = value ?? ""; } }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
