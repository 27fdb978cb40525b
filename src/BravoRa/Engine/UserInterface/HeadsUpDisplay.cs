/*
 * Reads the level's <hud> node into named text and image entries. A null node leaves both lists
 * empty. Each entry needs a name attribute, a text's text attribute is optional and defaults to
 * empty, and the engine clears the texts when asked.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace BravoRa.Engine.UserInterface
{
    /// <summary>
    /// The texts and images of the level's &lt;hud&gt;, found by name.
    /// </summary>
    public class HeadsUpDisplay
    {
        public List<TextDisplay> textDisplays = new List<TextDisplay>();
        public List<ImageDisplay> imageDisplays = new List<ImageDisplay>();

        public HeadsUpDisplay(XmlNode hudNode)
        {
            if (hudNode == null)
                return;
            foreach (XmlNode text in hudNode.SelectNodes("text"))
                textDisplays.Add(new TextDisplay { name = text.Attributes["name"].Value, text = text.Attributes["text"]?.Value ?? "" });
            foreach (XmlNode image in hudNode.SelectNodes("image"))
                imageDisplays.Add(new ImageDisplay { name = image.Attributes["name"].Value });
        }
    }

    public class TextDisplay
    {
        public string name;
        public string text;
    }

    public class ImageDisplay
    {
        public string name;
        /// <summary>
        /// Created for each image but not started here.
        /// </summary>
        public Stopwatch stopWatch = new Stopwatch();
    }
}
