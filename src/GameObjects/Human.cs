/*
 * Sets up the player character on top of Player. Load looks up several HUD text and image displays
 * by name and stores their positions in the HUD lists. It then starts two stopwatches and only
 * after that runs the base load. The map and stack settings are public fields with matching
 * properties. The IHuman spawn call is passed straight to the inherited SetSpawnPoint.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xclna.Xna.Animation;
using BravoRa.Engine;
using BravoRa.Engine.Globals;
using BravoRa.Engine.Init;
using BravoRa.Engine.Physics;
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.ObjectLib;
using BravoRa.Engine.Utilities;
using BravoRa.Stream.ShaderParameters;
using static BravoRa.Engine.Globals.Enums_Engine;
using BravoRa.Stream;
using static BravoRa.Stream.Enums_Stream;
using System.Diagnostics;

namespace BravoRa.Game.GameObjects
{
    public class Human : Player, IHuman
    {
        #region class variables
        /// <summary>
        /// Started in Load, before the base load runs.
        /// </summary>
        private Stopwatch logPositionTimer = new Stopwatch();

        /// <summary>
        /// Copies the shared coin count once, when the object is built; as int is a value type,
        /// later changes to the setting do not reach this field.
        /// </summary>
        private int coins = Statics_Engine.PlayerSettings.coinsCollected;

        private int displayLimit=1000;//acts as the maximum amount of coins to be displayed, to prevent Billboardlist overload
       
        private const double MAGIC_HEALTH_NUMBER = 1.475;

        /// <summary>
        /// Positions in the HUD display lists, filled by name in Load. If a name is not found, its
        /// index stays 0 and so points at the first display.
        /// </summary>
        private int timerIndex;
        private int positionIndex;
        public int expIndex;
        private int successIndex;
        private int thoughtIndex;
        private int boopIndex;
        private int realmapIndex;
        private int posiX, posiY;
        private int newXpos, newYpos;
        
        public int _mapIndex;

        public Texture2D _MapStart;

        public Vector2 _MAP_IMAGE_LOCATION = new Vector2(0, 0);
        /// <summary>
        /// Defaults of 212 and 10 apply until a caller changes them; the stack offsets below have
        /// the same defaults.
        /// </summary>
        public int MapXOffset = 212;
        public int MapYOffset = 10;

        /// <summary>
        /// mapIndex, MapStart and MAP_IMAGE_LOCATION only pass through to the public underscore
        /// fields, so setting either form changes the same value.
        /// </summary>
        public int mapIndex
        {
            set { _mapIndex = value; }
            get { return _mapIndex; }
        }
        public Texture2D MapStart
        {
            set { _MapStart = value; }
            get { return _MapStart; }
        }
        public Vector2 MAP_IMAGE_LOCATION
        {
            set { _MAP_IMAGE_LOCATION = value; }
            get { return _MAP_IMAGE_LOCATION; }
        }

        public int _stackIndex;

        public Texture2D _StackStart;

        public Vector2 _STACK_IMAGE_LOCATION = new Vector2(0, 0);
        public int StackXOffset = 212;
        public int StackYOffset = 10;

        /// <summary>
        /// Same pass-through pattern as the map properties, over the stack fields.
        /// </summary>
        public int stackIndex
        {
            set { _stackIndex = value; }
            get { return _stackIndex; }
        }
        public Texture2D StackStart
        {
            set { _StackStart = value; }
            get { return _StackStart; }
        }
        public Vector2 STACK_IMAGE_LOCATION
        {
            set { _STACK_IMAGE_LOCATION = value; }
            get { return _STACK_IMAGE_LOCATION; }
        }
        #endregion 

        #region Human() Methods Responsible For Storing And Displaying Characters Use Of Items
        public Human()
            : base()
        { }

        public Human(Load gameObjectLoader)
            : base(gameObjectLoader)
        {
            mass.gameObjectPointer = this;
        }
        #endregion
        #region Load()
        /// <summary>
        /// Each list is scanned in full and a later match overwrites an earlier one, so with
        /// duplicate names the last index wins.
        /// </summary>
        public override bool Load(ObjectLibrary objectLibrary)
        {
            //Find The Indicies For Each HUD Object Defined In The Object XML File
            for (int i = 0; i < BravoRaEngine.HUD.textDisplays.Count; i++)
            {
                if (BravoRaEngine.HUD.textDisplays[i].name == "timerText")
                    timerIndex = i;
                if (BravoRaEngine.HUD.textDisplays[i].name == "positionText")
                    positionIndex = i;
                if (BravoRaEngine.HUD.textDisplays[i].name == "expPointsNum")
                    expIndex = i;
            }
            //Do The Same
            for (int i = 0; i < BravoRaEngine.HUD.imageDisplays.Count; i++)
            {
                if (BravoRaEngine.HUD.imageDisplays[i].name == "ThoughtE")
                    thoughtIndex = i;
                if (BravoRaEngine.HUD.imageDisplays[i].name == "success")
                    successIndex = i;
                if (BravoRaEngine.HUD.imageDisplays[i].name == "boop")
                    boopIndex = i;
                if (BravoRaEngine.HUD.imageDisplays[i].name == "REALmap")
                    realmapIndex = i;
            }

            //Start Timers
            BravoRaEngine.HUD.imageDisplays[successIndex].stopWatch.Start();//Timer For Collision Feedback
            // Both timers are started before the base load, so they keep running even when
            // base.Load fails and false is returned.
            logPositionTimer.Start();
            if (!base.Load(objectLibrary))
                return false;
            return true;
        }
        #endregion

        #region Debug
        /// <summary>
        /// Each call flips first-person view, so two calls restore the previous setting.
        /// </summary>
        public override void FPVToggle()
        {
            fpvEnabled = !fpvEnabled;
        }
        #endregion

        #region Interface
        /// <summary>
        /// Explicit IHuman implementation, reachable only through the interface, forwarding to the
        /// inherited SetSpawnPoint.
        /// </summary>
        void IHuman.SetSpawnPoint(Vector3 spawnPoint)
        {
            SetSpawnPoint(spawnPoint);
        }
        #endregion
    }
}
