using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BravoRa.Engine;
using BravoRa.Engine.Globals;
using BravoRa.Engine.Init;
using BravoRa.Engine.Physics;
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.UserInterface;
using BravoRa.Engine.ObjectLib;
using BravoRa.Engine.Utilities;
using static BravoRa.Engine.Globals.Enums_Engine;
using BravoRa.Stream;
using static BravoRa.Stream.Enums_Stream;
using BravoRa.Stream.ShaderParameters;
using BravoRa.Stream.Render;
using BravoRa.Stream.ModelRenderers.GpuRenderers;

namespace BravoRa.Game.GameObjects
{
    //class that inherits from GameObject
    public class GpuObject : GameObject, IGpuObject
    {
        //GpuObject constructor
        public GpuObject(Load gameObjectLoader)
            : base(gameObjectLoader)
        {
            //sets the object type to the GPObject set
            mass.objectType = ObjectType.GpuObject;

            //sets up the new drawing method
            draw = new Draw(DrawMethod.Mesh, "BasicLightingShaderMain");
        }

        /// <summary>
        /// Load method takes in object Library and loads the GPObject, if this fails it stops otherwise it continues
        /// </summary>
        /// <param name="objectLibrary">library passed by reference</param>
        /// <returns>true on successful load</returns>
        public override bool Load(ObjectLibrary objectLibrary)
        {
            // GpuObject adds nothing after the base load. A false result from the base stops the
            // load.
            if (!base.Load(objectLibrary)) return false;

            //returns true on successful load 
            return true;
        }

        //if we do update objects logic we pass in the objectlibrary by reference
        public override void Update(ref ObjectLibrary objectLibrary)
        {
            //call the base update passing in the object library by reference
            base.Update(ref objectLibrary);
        }
        //Implement the clend of Gpu render and normal model by overiding the this method and changing the values trasmitted to the ModelViewer class
        public override Draw Draw()
        {
           
            //Overide here
            DrawFX.shininess.SetValue(7000f);
            // XNA applies these left to right, so scaling and rotation happen about the model
            // origin before translation. Reordering them would move the object.
            draw.matrix = draw.initialTransform * Matrix.CreateScale(mass.scale) * Matrix.CreateFromQuaternion(mass.currentRotation) * Matrix.CreateTranslation(mass.currentPosition);
            return draw;
        }
    }
}
