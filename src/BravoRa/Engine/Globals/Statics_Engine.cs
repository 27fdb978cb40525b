/*
 * Global settings read and written across the engine. These include the frame state, the content
 * manager and dt, the terrain grid scale, player values, gravity and constants for the water and
 * wind particle types. Every field is static, so values stay set for the whole run unless code
 * assigns them again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace BravoRa.Engine.Globals
{
    /// <summary>
    /// Settings shared by the engine and the game objects.
    /// </summary>
    public static class Statics_Engine
    {
        /// <summary>
        /// The level loaded at start: Content/_levels/level{levelIndex}.xml.
        /// </summary>
        public static int levelIndex = 0;

        public static class SystemSettings
        {
            /// <summary>
            /// Update acts on this value: Stage runs the level, GameNext loads the next one, and
            /// Exit stops the Stage processing.
            /// </summary>
            public static Enums_Engine.EngineState gameState = Enums_Engine.EngineState.Stage;
            /// <summary>
            /// Assigned in Initialize; GameObject.LoadModel loads through it.
            /// </summary>
            public static ContentManager content;
            public static GameTime elementalGameTime = new GameTime();
            /// <summary>
            /// Used only until the first Stage update replaces it with the real frame length.
            /// </summary>
            public static float dt = 1f / 60f;
        }

        public static class AISettings
        {
            public const int AI_MAX_HEALTH = 100;
        }

        public static class TerrainSettings
        {
            /// <summary>
            /// World units per height-map cell, set by the Terrain constructor. With a scale of 2,
            /// world X 10 is cell 5.
            /// </summary>
            public static float terrainScaleFactor = 1;
            /// <summary>
            /// Set from the terrain's size attribute; the grid has size/scale + 1 cells per side.
            /// </summary>
            public static int collisionMapSize = 0;
        }

        public static class PlayerSettings
        {
            public static int coinsCollected = 0;
            public static Vector3 lastSpawnPoint = Vector3.Zero;
            /// <summary>
            /// Written by FollowHuman from the first human each frame.
            /// </summary>
            public static Vector3 playerPosition = Vector3.Zero;
            /// <summary>
            /// Set this to have the engine empty every HUD text on the next Stage update.
            /// </summary>
            public static bool doResetText = false;
        }

        public static class GameSettings
        {
            /// <summary>
            /// Gravity points down the Y axis.
            /// </summary>
            public static Vector3 accelDueToGravity = new Vector3(0, -9.81f, 0);
            public static int currentChallengeNumber = 1;
            public static bool isProblemFinished = false;
        }

        public static class ParticleSettings
        {
            public static class Water
            {
                public const float WATER_MASS = 1f;
                public const float WATER_COLD_COR = 0.3f;
                public const float WATER_COLD_FRICTION = 0.5f;
            }

            public static class Wind
            {
                public const float WIND_COLD_COR = 0.6f;
                public const float WIND_HOT_COR = 0.9f;
                public const float WIND_COLD_FRICTION = 0.3f;
                public const float WIND_HOT_FRICTION = 0.1f;
            }
        }
    }
}
