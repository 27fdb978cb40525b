/*
 * Runs the engine with the game's own user types and no visible mouse. Each update applies game
 * events only while the engine is in the Stage state, then checks for exit, then runs the engine
 * update. On exit, controller rumble is stopped before the engine's own exit handling.
 */
using Microsoft.Xna.Framework;
using BravoRa.Game.GameObjects;
using BravoRa.Engine;
using BravoRa.Engine.Globals;
using BravoRa.Engine.Controllers;

namespace BravoRa.Game
{
	public class BravoRaGame : BravoRaEngine
	{
		public BravoRaGame()
		{
		}

		protected override void Initialize()
		{
			// Initialize the XNA platform-specific kernel
			base.Initialize(new UserDefinedTypes());
			IsMouseVisible = false;
		}
		
		protected override void Update(GameTime gameTime)
		{
			// Apply all events to the game objects
			if (Statics_Engine.SystemSettings.gameState == Enums_Engine.EngineState.Stage)
				BravoRa.Engine.EventControl.GameEventHandler.UpdateEvents();

			// Check for exit
			CheckExit();

			// Update XNA kernel
			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);

			renderer.DisableSpriteBatches();
		}

		protected override void CheckExit()
		{
			if (Statics_Engine.SystemSettings.gameState == Enums_Engine.EngineState.Exit)
			{
				// Rumble is stopped only on the exit path, and before the base exit logic runs.
				Controller.StopRumble(objectLibrary);
				base.CheckExit();
			}
		}
	}
}
