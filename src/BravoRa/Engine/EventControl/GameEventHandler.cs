/*
 * Holds the level's <event> nodes until their condition is met. LoadEvents replaces the pending
 * list with the new level's events. UpdateEvents compares each event's condition counter with its
 * value. A met event is removed, so it fires only once, and every Player whose name matches its
 * object attribute receives the x, y, z destination. Both the counters and the list are static, so
 * they are shared across the program.
 */
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;
using BravoRa.Engine.GameObjects;

namespace BravoRa.Engine.EventControl
{
    /// <summary>
    /// The level's events: each sends a named player to a destination once its condition reaches
    /// the event's value.
    /// </summary>
    public static class GameEventHandler
    {
        /// <summary>
        /// Counters that UpdateEvents compares against; LoadEvents does not reset them.
        /// </summary>
        public static class CurrentGameConditions
        {
            public static int lastNodeVisited = 0;
            public static int triggerCoins = 0;
        }

        /// <summary>
        /// Pending events; fired ones are removed, and LoadEvents clears the rest.
        /// </summary>
        private static List<XmlNode> events = new List<XmlNode>();

        public static void LoadEvents(XmlNode level)
        {
            events.Clear();
            foreach (XmlNode gameEvent in level.SelectNodes("event"))
                events.Add(gameEvent);
        }

        /// <summary>
        /// Fires each event whose condition has reached its value, once.
        /// </summary>
        public static void UpdateEvents()
        {
            // Iterates over a copy because firing an event removes it from the list.
            foreach (XmlNode gameEvent in events.ToArray())
            {
                // "triggerCoins" selects the coin counter; any other condition value falls back to
                // lastNodeVisited.
                int condition = gameEvent.Attributes["condition"].Value == "triggerCoins" ? CurrentGameConditions.triggerCoins : CurrentGameConditions.lastNodeVisited;
                // Fires at or above the value: a value of 3 fires once the counter reaches 3.
                if (condition < int.Parse(gameEvent.Attributes["value"].Value))
                    continue;
                // Removed before it is applied, so it cannot fire again.
                events.Remove(gameEvent);
                foreach (GameObject gameObject in BravoRaEngine.objectLibrary.gameObjectList)
                {
                    // Every Player with that name is sent, not only the first.
                    if (gameObject is Player player && player.name == gameEvent.Attributes["object"].Value)
                    {
                        player.destination = new Vector3(float.Parse(gameEvent.Attributes["x"].Value), float.Parse(gameEvent.Attributes["y"].Value), float.Parse(gameEvent.Attributes["z"].Value));
                        player.destinationReached = false;
                    }
                }
            }
        }
    }
}
