// A stand-in for TextMesh Pro: a UI label that holds its text.
using UnityEngine;

namespace TMPro;

public class TextMeshProUGUI : Component
{
    public string text = "";
}
