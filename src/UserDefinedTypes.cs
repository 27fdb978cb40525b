/*
 * Maps a level object's type string to a new instance of the matching game object class, passing
 * the loader on. An unknown type yields null.
 */
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.Init;
using BravoRa.Game.GameObjects;

namespace BravoRa.Game
{
    /// <summary>
    /// Builds this game's object for a level's type attribute; null for a type it does not know.
    /// </summary>
    public class UserDefinedTypes
    {
        /// <summary>
        /// Matching is exact and case-sensitive, and each call builds a new object.
        /// </summary>
        public GameObject CreateObject(string type, Load load)
        {
            switch (type)
            {
                case "Human": return new Human(load);
                case "ThoughtsAI": return new ThoughtsAI(load);
                case "Coins": return new Coins(load);
                case "Particle": return new Particle(load);
                case "WaterPlane": return new WaterPlane(load);
                case "Arrows": return new Arrows(load);
                case "TriggerPlane": return new TriggerPlane(load);
                case "SkySphere": return new SkySphere(load);
                case "GpuObject": return new GpuObject(load);
                case "Prop": return new Prop(load);
                // Returning null lets the loader skip the entry; the test level with type Dragon
                // expects it to be dropped.
                default: return null;
            }
        }
    }
}
