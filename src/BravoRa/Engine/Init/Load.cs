using System.Xml;
using Microsoft.Xna.Framework;

namespace BravoRa.Engine.Init
{
    /// <summary>
    /// One object of a level file: its XML node and its start position (x, y, z).
    /// </summary>
    public class Load
    {
        public XmlNode node;
        public Vector3 startPosition;

        public Load(XmlNode node)
        {
            this.node = node;
            startPosition = new Vector3(float.Parse(node.Attributes["x"].Value), float.Parse(node.Attributes["y"].Value), float.Parse(node.Attributes["z"].Value));
        }
    }
}
