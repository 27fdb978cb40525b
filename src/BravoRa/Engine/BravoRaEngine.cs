/*
 * Runs the game: it loads a level file by index, builds that level's objects, and advances the
 * simulation each frame. Initialize(UserDefinedTypes) sets up content, the renderer and a single
 * camera, then loads the first level and throws when that file is missing. Update acts on the
 * shared game state. In Stage it reads the keyboard, moves and collides every object, points
 * camera 0 at the first human and clears the HUD texts on request. GameNext loads the next index,
 * and the state becomes Exit when there is no such file. Draw asks every object for its draw data
 * and billboards and passes them to the renderer. The objects, HUD and settings live in static
 * fields, which GameEventHandler and the game objects read directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using BravoRa.Engine.EventControl;
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.Globals;
using BravoRa.Engine.Init;
using BravoRa.Engine.ObjectLib;
using BravoRa.Engine.UserInterface;
using BravoRa.Engine.Utilities;
using BravoRa.Game;
using BravoRa.Stream;
using BravoRa.Stream.Render;
using BravoRa.Stubs;

namespace BravoRa.Engine
{
    /// <summary>
    /// Loads a level file, runs its objects' physics and collisions each frame, and hands what
    /// they draw to the renderer.
    /// </summary>
    public class BravoRaEngine : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Camera offsets in world units: the third-person camera sits CAMERA_DISTANCE behind the
        /// facing and CAMERA_HEIGHT up, and the first-person eye is EYE_HEIGHT above the position.
        /// </summary>
        const float CAMERA_DISTANCE = 200;
        const float CAMERA_HEIGHT = 100;
        const float EYE_HEIGHT = 20;

        /// <summary>
        /// Static so other classes, such as GameEventHandler, reach the level's objects through
        /// BravoRaEngine.objectLibrary; LoadLevel replaces it with a fresh library for each level.
        /// </summary>
        public static ObjectLibrary objectLibrary = new ObjectLibrary();
        public static HeadsUpDisplay HUD;

        private GraphicsDeviceManager graphics;
        protected Renderer renderer;
        protected BillboardList billboards = new BillboardList();
        private UserDefinedTypes userDefinedTypes;
        /// <summary>
        /// The previous frame's keyboard, so that F toggles once per press instead of once per
        /// frame while held.
        /// </summary>
        private KeyboardState previousKeyboard;
        /// <summary>
        /// Starts at the log's count at construction, so Update echoes only the lines added after
        /// that.
        /// </summary>
        private int logLinesWritten = Utilities.Logging.Logging.G2LLogList.Count;

        public BravoRaEngine()
        {
            graphics = new GraphicsDeviceManager(this);
        }

        protected void Initialize(UserDefinedTypes userDefinedTypes)
        {
            this.userDefinedTypes = userDefinedTypes;
            // Must be set before LoadLevel, because GameObject.LoadModel loads models and textures
            // through this content manager.
            Statics_Engine.SystemSettings.content = new PlaceholderContentManager(Services, GraphicsDevice);
            renderer = new Renderer(GraphicsDevice);
            // FollowHuman writes to cameraList[0], so the list is rebuilt with exactly one camera.
            Statics_Stream.RenderSettings.cameraList.Clear();
            Statics_Stream.RenderSettings.cameraList.Add(new Camera());
            // The first level is required; a missing file stops start-up instead of entering Stage
            // with no objects.
            if (!LoadLevel(Statics_Engine.levelIndex))
                throw new FileNotFoundException("No level file", LevelPath(Statics_Engine.levelIndex));
            Statics_Engine.SystemSettings.gameState = Enums_Engine.EngineState.Stage;
            base.Initialize();
        }

        private static string LevelPath(int index)
        {
            // For example, index 2 gives <base directory>/Content/_levels/level2.xml.
            return Path.Combine(AppContext.BaseDirectory, "Content", "_levels", "level" + index + ".xml");
        }

        /// <summary>
        /// Builds the level's terrain, HUD, events and objects; false when there is no such file.
        /// </summary>
        private bool LoadLevel(int index)
        {
            if (!File.Exists(LevelPath(index)))
                return false;
            XmlDocument document = new XmlDocument();
            document.Load(LevelPath(index));
            XmlNode level = document.DocumentElement;

            // A new library per level, so no object from the previous level stays in the lists.
            objectLibrary = new ObjectLibrary();
            XmlNode terrainNode = level.SelectSingleNode("terrain");
            objectLibrary.terrain = new Terrain(terrainNode);
            MajikWand.ApplyTerrainMods(objectLibrary.terrain, terrainNode);
            HUD = new HeadsUpDisplay(level.SelectSingleNode("hud"));
            GameEventHandler.LoadEvents(level);

            // Each <object> needs type, name and x, y, z attributes. "AI" is built here and every
            // other type by userDefinedTypes. A null result, or a Load that returns false, drops
            // the object without an error.
            foreach (XmlNode node in level.SelectNodes("object"))
            {
                Load load = new Load(node);
                string type = node.Attributes["type"].Value;
                GameObject gameObject = type == "AI" ? new AI(load) : userDefinedTypes.CreateObject(type, load);
                if (gameObject == null || !gameObject.Load(objectLibrary))
                    continue;
                objectLibrary.gameObjectList.Add(gameObject);
                // Humans are cast to Player, so an IHuman object that is not a Player would throw
                // here.
                if (gameObject is IHuman)
                    objectLibrary.humans.Add((Player)gameObject);
            }
            // AIs spawn only after all objects are in the list, so each one sees the complete
            // library.
            foreach (AI ai in objectLibrary.gameObjectList.OfType<AI>())
                ai.SpawnPlayer(objectLibrary);
            return true;
        }

        protected virtual void CheckExit()
        {
            if (Statics_Engine.SystemSettings.gameState == Enums_Engine.EngineState.Exit)
                Exit();
        }

        protected override void Update(GameTime gameTime)
        {
            // GameNext moves to the next level. If its file is missing the state becomes Exit, and
            // the Stage branch no longer runs.
            if (Statics_Engine.SystemSettings.gameState == Enums_Engine.EngineState.GameNext)
            {
                Statics_Engine.levelIndex++;
                Statics_Engine.SystemSettings.gameState = LoadLevel(Statics_Engine.levelIndex) ? Enums_Engine.EngineState.Stage : Enums_Engine.EngineState.Exit;
            }
            else if (Statics_Engine.SystemSettings.gameState == Enums_Engine.EngineState.Stage)
            {
                // dt is this frame's length in seconds; at 60 frames per second it is about
                // 0.0167. Physics.Update, the terrain response and Collide all scale by it.
                Statics_Engine.SystemSettings.elementalGameTime = gameTime;
                Statics_Engine.SystemSettings.dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

                KeyboardState keyboard = Keyboard.GetState();
                if (keyboard.IsKeyDown(Keys.Escape))
                    Statics_Engine.SystemSettings.gameState = Enums_Engine.EngineState.Exit;
                // The toggle fires only on the frame F goes down, and it toggles every human.
                if (keyboard.IsKeyDown(Keys.F) && previousKeyboard.IsKeyUp(Keys.F))
                    foreach (Player human in objectLibrary.humans)
                        human.FPVToggle();
                previousKeyboard = keyboard;

                // Objects move first, so the camera follows their positions from this frame.
                UpdateObjects();
                FollowHuman();

                // Each HUD text is emptied once, and then the flag is cleared so the texts can be
                // written again.
                if (Statics_Engine.PlayerSettings.doResetText)
                {
                    foreach (TextDisplay textDisplay in HUD.textDisplays)
                        textDisplay.text = "";
                    Statics_Engine.PlayerSettings.doResetText = false;
                }
            }

            // Prints any log lines added since the last frame, in every state.
            while (logLinesWritten < Utilities.Logging.Logging.G2LLogList.Count)
                Console.WriteLine(Utilities.Logging.Logging.G2LLogList[logLinesWritten++]);

            base.Update(gameTime);
        }

        /// <summary>
        /// Moves every object, settles it on the terrain, then lets each touching pair answer
        /// the other. The lists are copied because objects leave the level as they answer.
        /// </summary>
        private void UpdateObjects()
        {
            // A snapshot, because object responses may remove objects from the live list while the
            // loops run.
            List<GameObject> gameObjects = objectLibrary.gameObjectList.ToList();
            foreach (GameObject gameObject in gameObjects)
                gameObject.Update(ref objectLibrary);
            // The terrain response runs only after every object has updated, so each one is
            // settled from its newest position.
            foreach (GameObject gameObject in gameObjects)
                gameObject.TerrainCollisionResponse(objectLibrary.terrain);

            // Each unordered pair is tested once; with 3 objects the pairs are (0,1), (0,2) and
            // (1,2).
            for (int i = 0; i < gameObjects.Count; i++)
            {
                for (int j = i + 1; j < gameObjects.Count; j++)
                {
                    GameObject first = gameObjects[i], second = gameObjects[j];
                    // The Contains checks skip any object that an earlier pair removed this frame.
                    if (!objectLibrary.gameObjectList.Contains(first) || !objectLibrary.gameObjectList.Contains(second)
                        || !first.mass.boundingVolume.Intersects(second.mass.boundingVolume))
                        continue;
                    // Both directions run, so each object answers the force the other one applies.
                    Collide(first, second);
                    Collide(second, first);
                }
            }

            // Only moving objects integrate, and they do so after the collisions, so forces added
            // during the responses take effect this frame.
            foreach (GameObject gameObject in objectLibrary.gameObjectList.ToList())
                if (gameObject.mass.isMoving)
                    gameObject.mass.Update();
        }

        private void Collide(GameObject gameObject, GameObject other)
        {
            // The other object's mass times the relative velocity, over dt. For example, other
            // mass 2, other velocity (3,0,0), this velocity (1,0,0) and dt 0.5 give 2*(2,0,0)/0.5
            // = (8,0,0).
            Vector3 force = other.mass.mass * (other.mass.velocity - gameObject.mass.velocity) / Statics_Engine.SystemSettings.dt;
            if (gameObject.ObjectCollisionResponse(other, force, objectLibrary))
                objectLibrary.gameObjectList.Remove(gameObject);

            // A player loses 1 health for each frame it overlaps a HealthLoss object, and it
            // removes any collectable it touches.
            if (gameObject is Player player)
            {
                if (other.collisionWithPlayerResponse == Enums_Engine.CollisionResponses.HealthLoss)
                    player.health--;
                if (other.isCollectable)
                    objectLibrary.gameObjectList.Remove(other);
            }
        }

        /// <summary>
        /// Camera 0 looks from the first human's eye, or from behind it.
        /// </summary>
        private void FollowHuman()
        {
            // With no humans the camera stays where it was.
            if (objectLibrary.humans.Count == 0)
                return;
            Player human = objectLibrary.humans[0];
            Vector3 position = human.mass.currentPosition;
            // Only the first human drives the camera and the shared player position.
            Statics_Engine.PlayerSettings.playerPosition = position;

            Camera camera = Statics_Stream.RenderSettings.cameraList[0];
            if (human.fpvEnabled)
            {
                camera.cameraPosition = position + Vector3.Up * EYE_HEIGHT;
                camera.lookAtPosition = camera.cameraPosition + human.mass.normalVector;
            }
            else
            {
                // Behind and above the facing. At the origin facing (0,0,-1), the camera sits at
                // (0,100,200) and looks at the origin.
                camera.cameraPosition = position - human.mass.normalVector * CAMERA_DISTANCE + Vector3.Up * CAMERA_HEIGHT;
                camera.lookAtPosition = position;
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            // The draw list and the billboards are rebuilt each frame from the current objects.
            List<Draw> draws = new List<Draw>();
            billboards.Clear();
            foreach (GameObject gameObject in objectLibrary.gameObjectList)
            {
                draws.Add(gameObject.Draw());
                gameObject.Draw_Billboards(objectLibrary, billboards);
            }
            renderer.Render(draws, billboards);
            base.Draw(gameTime);
        }
    }
}
