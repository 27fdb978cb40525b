/*
 * Draws a textured sky sphere that follows the player. Load reads the name and two texture names
 * from the loader's XML node, then loads both textures and the sphere model. It points every mesh
 * part at the shared effect and places the sphere over the middle of the map. Each Update spins
 * the sphere slightly, recentres it on the stored player position and resets its scale. Draw then
 * builds the world matrix from scale, rotation and position.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BravoRa.Engine;
using BravoRa.Engine.Globals;
using BravoRa.Engine.Init;
using BravoRa.Engine.UserInterface;
using BravoRa.Engine.ObjectLib;
using BravoRa.Engine.Utilities;
using BravoRa.Engine.GameObjects;
using BravoRa.Stream;
using static BravoRa.Stream.Enums_Stream;
using BravoRa.Stream.ShaderParameters;
using static BravoRa.Engine.Globals.Enums_Engine;

namespace BravoRa.Game.GameObjects
{
    public class SkySphere : GameObject
    {
        #region class variables
        string skyTexture, skyTextureBump;
        float rotationScale = 10f;
        float[] materialDiffuse = new float[] { 0.7f, 0.7f, 0.7f, 1.0f };
        float[] materialSpecular = new float[] { 0.0f, 0.0f, 0.0f, 1.0f };
        #endregion

        #region SkySphere
        public SkySphere(Load gameObjectLoader)
            : base(gameObjectLoader)
        {
            mass.gameObjectPointer = this;
            //SkySphere Render As Model
            mass.objectType = ObjectType.SkySphere;
            draw = new Draw(DrawMethod.Mesh, "BasicLightingShaderMain");
        }
        #endregion

        #region Load
        public override bool Load(ObjectLibrary objectLibrary)
        {
            //SkySphere Name

            name = load.node.Attributes["name"].Value;

            // A missing texture or bumpTexture attribute makes the attribute indexer return null,
            // so reading .Value throws; the catch turns that into a false return.
            try
            {
                skyTexture = load.node.Attributes["texture"].Value;
                skyTextureBump = load.node.Attributes["bumpTexture"].Value;
            }

            catch
            {
                Debug.WriteLine("Error reading sky texture filename");
                return false;
            }


            //Light Adjustment
            draw.textureList.Clear();
            // Order matters here: the sky texture becomes index 0 and the bump texture index 1.
            // The list is cleared first so that reloading does not append more.
            draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>(skyTexture));
            draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>(skyTextureBump));
            draw.model = Statics_Engine.SystemSettings.content.Load<Model>("Content/_models/skySphere");

            // Every part of every mesh is given DrawFX.effect, so the sphere renders through that
            // shared effect.
            foreach (ModelMesh mesh in draw.model.Meshes)
                for (int i = 0; i < mesh.MeshParts.Count; i++)
                    mesh.MeshParts[i].Effect = DrawFX.effect;

            //Move Sky Sphere To Middle Of World
            mass.SetPosition(new Vector3(Statics_Engine.TerrainSettings.collisionMapSize / 2, 500, Statics_Engine.TerrainSettings.collisionMapSize / 2),
                new Vector3(Statics_Engine.TerrainSettings.collisionMapSize / 2, 500, Statics_Engine.TerrainSettings.collisionMapSize / 2 + 1));

            // This scale and the load-time position last only until the first Update, which
            // recentres on the player and sets a scale of 2000.
            mass.scale = new Vector3(1200);

            return true;
        }
        #endregion

        #region Interface
        public override void Update(ref ObjectLibrary objectLibrary)
        {
            #region Position
            //Set Scale And Rotation
            mass.Rotate(0, 0.01f);

            // The look target is one unit forward of the player, which gives SetPosition a
            // direction; the player's stored position stays at the sphere's centre.
            mass.SetPosition(Statics_Engine.PlayerSettings.playerPosition, Statics_Engine.PlayerSettings.playerPosition + Vector3.Forward);

            mass.scale = new Vector3(2000);
            #endregion
        }

        /// <summary>
        /// No initialTransform is applied; the matrix order is scale, then rotation, then
        /// translation.
        /// </summary>
        public override Draw Draw()
        {
            //Draw Sky Sphere
            draw.matrix = Matrix.CreateScale(mass.scale) * Matrix.CreateFromQuaternion(mass.currentRotation) * Matrix.CreateTranslation(mass.currentPosition);

            return draw;
        }
        #endregion
    }
}
