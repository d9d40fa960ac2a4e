// Stand-in for the Typogenic text renderer (TypogenicText2D, TypogenicTextHolder2D, TypogenicText.Effects): keeps the text it is given and draws nothing.
using UnityEngine;

public class TypogenicText2D : MonoBehaviour
{
    public string Text = "";
    /// <summary>The laid-out size; nothing is laid out here, so it stays what it was set to.</summary>
    public float Width, Height;
}

/// <summary>Holds a TypogenicText2D (the inspector field, else the first one on or below its object).</summary>
public class TypogenicTextHolder2D : MonoBehaviour
{
    public TypogenicText2D text;

    void Awake()
    {
        if (text == null) text = GetComponentInChildren<TypogenicText2D>(true);
    }

    public void SetText(string value)
    {
        text.Text = value;
    }

    public void SetTextActive(bool active)
    {
        text.enabled = active;
    }
}

namespace TypogenicText.Effects
{
    // The game imports this namespace but uses none of its effects; a namespace needs a type to reach the game's assembly.
    internal static class Namespace { }
}
