/*
 * Collects a title and an ordered list of paragraphs and sprites. GenericPopup.ShowPopup lays
 * these out in the same order they were added.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericPopupData
{
    public string Title;
    public List<object> Content;

    public GenericPopupData(string title)
    {
        Title = title;
        Content = new List<object>();
    }

    public void AddParagraph(string paragraphText)
    {
        Content.Add(paragraphText);
    }

    public void AddSprite(Sprite sprite)
    {
        Content.Add(sprite);
    }
}
