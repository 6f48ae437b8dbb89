/*
 * Asset type, created from the "Readme" create menu, that holds an icon, a title and text
 * sections.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Readme")]
public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    [System.Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }
}
