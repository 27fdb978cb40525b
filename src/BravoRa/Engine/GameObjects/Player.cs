/*
 * A character that the terrain carries directly. Instead of the base force split, its terrain
 * response moves Y by heightDifference, which places its base on the ground, and zeroes the
 * vertical velocity and force. The spawn point starts at the load position. SetSpawnPoint stores a
 * new one and moves the player there at once. It starts with isMoving set, so the engine
 * integrates it every frame.
 */
using Microsoft.Xna.Framework;
using BravoRa.Engine.Init;

namespace BravoRa.Engine.GameObjects
{
    /// <summary>
    /// A character that stands on the terrain, has health, and respawns at its spawn point.
    /// </summary>
    public class Player : GameObject
    {
        public int health = 100;
        public int manna = 100;
        /// <summary>
        /// Backing field of spawnPosition; SetSpawnPoint writes it and SpawnPlayer reads it.
        /// </summary>
        public Vector3 _spawnPosition;
        public Vector3 destination;
        public bool destinationReached;
        public bool terrainModEnabled;
        public bool fpvEnabled;

        public Vector3 spawnPosition
        {
            get { return _spawnPosition; }
        }

        public Player()
            : base()
        {
        }

        public Player(Load gameObjectLoader)
            : base(gameObjectLoader)
        {
            _spawnPosition = gameObjectLoader.startPosition;
            // Makes the engine call mass.Update for this player each frame.
            mass.isMoving = true;
        }

        public bool IsAlive()
        {
            return health > 0;
        }

        public void SpawnPlayer()
        {
            // Clearing the velocity and force stops momentum from carrying over from before the
            // respawn.
            mass.currentPosition = _spawnPosition;
            mass.velocity = Vector3.Zero;
            mass.totalForce = Vector3.Zero;
        }

        public void SetSpawnPoint(Vector3 spawnPoint)
        {
            _spawnPosition = spawnPoint;
            SpawnPlayer();
        }

        /// <summary>
        /// X is the yaw, Y the pitch.
        /// </summary>
        public void Rotate(Vector2 rotation)
        {
            // Physics.Rotate takes the pitch first, so the components are passed in swapped order.
            mass.Rotate(rotation.Y, rotation.X);
        }

        /// <summary>
        /// The engine calls this for every human on each F press; the base does nothing.
        /// </summary>
        public virtual void FPVToggle()
        {
        }

        public override void TerrainCollisionResponse(Terrain terrain)
        {
            GetObjectHeight(terrain);
            // A difference of 3 lifts the player by 3, and a negative one lowers it, so the base
            // always lands on the ground.
            mass.currentPosition.Y += heightDifference;
            mass.velocity.Y = 0;
            mass.totalForce.Y = 0;
        }
    }
}
