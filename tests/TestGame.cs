using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using BravoRa.Engine;
using BravoRa.Engine.EventControl;
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.Globals;
using BravoRa.Engine.ObjectLib;
using BravoRa.Game;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BravoRa.Tests
{
    /// <summary>
    /// The real game, started on a level file that a test writes.
    /// </summary>
    public class TestGame : BravoRaGame
    {
        public const string Hud = "<hud><text name=\"timerText\" text=\"12\"/><image name=\"success\"/></hud>";
        public const string Terrain = "<terrain size=\"2500\" scale=\"4\" height=\"0\" propSurfaceTension=\"50\" particleSurfaceTension=\"50\"/>";

        public Action loaded;

        public BillboardList Billboards { get { return billboards; } }

        /// <summary>
        /// An object element with placeholder art; extra holds its other attributes.
        /// </summary>
        public static string Object(string type, string name, float x, float z, string extra = "", float y = 0)
        {
            return $"<object type=\"{type}\" name=\"{name}\" x=\"{x}\" y=\"{y}\" z=\"{z}\" model=\"Content/_models/{name}\" texture=\"Content/_textures/{name}\" bumpTexture=\"Content/_textures/{name}Bump\" {extra}/>";
        }

        public static void WriteLevel(int index, string body)
        {
            if (!body.Contains("<terrain"))
                body = Terrain + body;
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Content", "_levels", "level" + index + ".xml"), "<level>" + body + "</level>");
        }

        /// <summary>
        /// Resets the shared settings, writes the level and runs its first frame.
        /// </summary>
        public static TestGame Start(string body, int levelIndex = 90, Action loaded = null)
        {
            WriteLevel(levelIndex, body);
            Statics_Engine.levelIndex = levelIndex;
            Statics_Engine.PlayerSettings.coinsCollected = 0;
            Statics_Engine.PlayerSettings.lastSpawnPoint = Microsoft.Xna.Framework.Vector3.Zero;
            Statics_Engine.GameSettings.currentChallengeNumber = 1;
            GameEventHandler.CurrentGameConditions.triggerCoins = 0;
            GameEventHandler.CurrentGameConditions.lastNodeVisited = 0;
            TestGame game = new TestGame { loaded = loaded };
            SetKey(Keys.Escape, false);
            SetKey(Keys.F, false);
            try
            {
                game.RunOneFrame();
            }
            catch
            {
                game.Dispose();
                throw;
            }
            return game;
        }

        public static T Find<T>(string name) where T : GameObject
        {
            return BravoRaEngine.objectLibrary.gameObjectList.OfType<T>().FirstOrDefault(o => o.name == name);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                RunOneFrame();
        }

        /// <summary>
        /// Holds a key down, or lets it go, as the window's keyboard would.
        /// </summary>
        public static void SetKey(Keys key, bool down)
        {
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            keys.Remove(key);
            if (down)
                keys.Add(key);
        }

        protected override void Initialize()
        {
            base.Initialize();
            loaded?.Invoke();
        }

        /// <summary>
        /// Whether the game has asked its window to close. Run() cannot be followed by another
        /// game in one process on Mesa, so tests run frames one at a time and read the request.
        /// </summary>
        public bool ExitRequested
        {
            get
            {
                object platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
                return (int)platform.GetType().GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(platform) > 0;
            }
        }
    }
}
