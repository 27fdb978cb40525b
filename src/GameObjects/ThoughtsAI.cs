/*
 * Drives an AI walker that starts near (1243,22,857) with auto rotation. Each frame it moves
 * toward an inherited destination until it is within 50 units. Update first resets a position of
 * exactly (0,22,0) back near the start and skips all work when the walker is dead. It then turns
 * terrain modification off before the base update. Draw_Billboards adds a 50 by 50 billboard at
 * the walker's position.
 */
using Microsoft.Xna.Framework;
using BravoRa.Engine;
using BravoRa.Engine.Globals;
using BravoRa.Engine.Init;
using BravoRa.Engine.ObjectLib;
using BravoRa.Engine.GameObjects;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using BravoRa.Engine.UserInterface;
using BravoRa.Engine.Utilities;
using BravoRa.Engine.Physics;
using BravoRa.Game.GameObjects;
using BravoRa.Stream;
using static BravoRa.Stream.Enums_Stream;
using static BravoRa.Engine.Globals.Enums_Engine;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework.Input;
using System.Linq.Expressions;


namespace BravoRa.Game.GameObjects
{
    public class ThoughtsAI : AI
    {
        //Destination
        public Vector3 whereAreYou = new Vector3();
        public ThoughtsAI(Load gameObjectLoader)
            : base(gameObjectLoader)
        {
            mass.movementType = MovementType.AutoRotation;
            mass.SetPosition(new Vector3(1243,22,857), Vector3.Zero);
        }

        public override void Update(ref ObjectLibrary objectLibrary)
        {
            //Position Set Quick Hack
            if (mass.currentPosition==new Vector3(0, 22, 0))
            {
                // Only an exact match with (0,22,0) triggers this; a position off by any amount is
                // left alone.
                mass.SetPosition(new Vector3(1253, 22, 857), Vector3.Zero);
            }
            //Dead?
            if (!IsAlive()) return;

            // A destination of Vector3.Zero means none is set. Once destinationReached is true,
            // the walker stops moving toward it until that flag is cleared.
            if (destination != Vector3.Zero && !destinationReached) 
            {
                // goToDestination turns and steps, then returns the offset still left. For
                // example, an offset of (30,0,40) has length 50, which is not below 50, so the
                // walker keeps going.
                if (goToDestination(destination).Length() < 50) //Updates Position And Checks If Close
                    destinationReached = true;
            }
            
            // Set on every frame the walker is alive, just before the base update runs.
            terrainModEnabled = false;
            base.Update(ref objectLibrary);
        }
        
        public override bool ObjectCollisionResponse(GameObject collidedObject, Vector3 resultantForce, ObjectLibrary objectLibrary)
        {
            return base.ObjectCollisionResponse(collidedObject, resultantForce, objectLibrary);
        }

        public override void Draw_Billboards(ObjectLibrary objectLibrary, BillboardList gameObjectBillboards)
        {
            base.Draw_Billboards(objectLibrary, gameObjectBillboards);

            Texture2D tex = Statics_Engine.SystemSettings.content.Load<Texture2D>("Content/_textures/bomb1");

            List<Billboard> billboards = new List<Billboard>();

            Billboard b1 = new Billboard(null);
            // The billboard sits at the walker. textureList must hold at least one texture.
            b1.Load(mass.currentPosition, Vector3.Zero, 50, 50, draw.textureList[0]);
            billboards.Add(b1);

            // Copies the local list into the shared billboard list; here that is a single
            // billboard.
            for (int i = 0; i < billboards.Count; i++)
            {
                gameObjectBillboards.Add(billboards[i]);
            }
        }

    }
}
