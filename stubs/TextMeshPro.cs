// Stand-in for TextMeshPro here: a UI text that only holds its string (there is no renderer).
// Not TextMeshPro's code.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}
