using System.Collections.Generic;
using BravoRa.Engine.GameObjects;

namespace BravoRa.Engine.ObjectLib
{
    /// <summary>
    /// Every object of the loaded level; humans holds the objects that are IHuman.
    /// </summary>
    public class ObjectLibrary
    {
        public List<GameObject> gameObjectList = new List<GameObject>();
        public List<Player> humans = new List<Player>();
        public Terrain terrain;
    }
}
