using Microsoft.Xna.Framework;

namespace BravoRa.Engine.GameObjects
{
    /// <summary>
    /// A player that a person steers; the engine keeps these in ObjectLibrary.humans.
    /// </summary>
    public interface IHuman
    {
        void SetSpawnPoint(Vector3 spawnPoint);
    }

    public interface IProp
    {
    }
}
