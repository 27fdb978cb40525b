// Stand-in for the BravoRa.Stream renderer, the engine's shader pipeline, whose code is not part
// of this project. It clears the screen and draws each billboard's texture with a SpriteBatch at
// its projected place; models are not drawn, and there is no compiled shader (DrawFX.effect is null).
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BravoRa.Engine.ObjectLib;

namespace BravoRa.Stream
{
    public static class Enums_Stream
    {
        public enum DrawMethod { SinglePass, Mesh, SkinnedModel, BILLBOARD }
    }

    /// <summary>
    /// What one object draws: its model, textures and world matrix.
    /// </summary>
    public class Draw
    {
        public Enums_Stream.DrawMethod drawMethod;
        public string technique;
        public Matrix matrix = Matrix.Identity;
        public Matrix initialTransform = Matrix.Identity;
        public Model model;
        public List<Texture2D> textureList = new List<Texture2D>();
        public Xclna.Xna.Animation.ModelAnimator animator;

        public Draw(Enums_Stream.DrawMethod drawMethod, string technique)
        {
            this.drawMethod = drawMethod;
            this.technique = technique;
        }

        /// <summary>
        /// Models are not drawn by this stand-in.
        /// </summary>
        public void DoDraw()
        {
        }
    }

    public class Camera
    {
        public Vector3 cameraPosition = Vector3.Backward;
        public Vector3 upVec = Vector3.Up;
        public Vector3 lookAtPosition = Vector3.Zero;
    }

    public static class Statics_Stream
    {
        public static class RenderSettings
        {
            public static List<Camera> cameraList = new List<Camera>();
        }
    }
}

namespace BravoRa.Stream.ShaderParameters
{
    /// <summary>
    /// A shader parameter that keeps the value it is given.
    /// </summary>
    public class ShaderParameter
    {
        public object value;

        public void SetValue(object value)
        {
            this.value = value;
        }
    }

    public static class DrawFX
    {
        public static Effect effect = null;
        public static ShaderParameter shininess = new ShaderParameter();
        public static ShaderParameter blendTexturePosition1 = new ShaderParameter();
        public static ShaderParameter blendTexturePosition2 = new ShaderParameter();
        public static ShaderParameter materialDiffuse = new ShaderParameter();
    }
}

namespace BravoRa.Stream.ModelRenderers.GpuRenderers
{
    public interface IGpuObject
    {
    }
}

namespace BravoRa.Stream.Render
{
    public class Renderer
    {
        private GraphicsDevice graphicsDevice;
        private SpriteBatch spriteBatch;
        private bool spriteBatchBegun;

        public Renderer(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
            spriteBatch = new SpriteBatch(graphicsDevice);
        }

        /// <summary>
        /// Clears the screen and begins a sprite batch with each billboard in front of camera 0;
        /// DisableSpriteBatches ends it.
        /// </summary>
        public void Render(List<Draw> draws, BillboardList billboards)
        {
            graphicsDevice.Clear(Color.CornflowerBlue);
            foreach (Draw draw in draws)
                draw.DoDraw();

            Camera camera = Statics_Stream.RenderSettings.cameraList[0];
            Matrix view = Matrix.CreateLookAt(camera.cameraPosition, camera.lookAtPosition, camera.upVec);
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, graphicsDevice.Viewport.AspectRatio, 1, 100000);
            spriteBatch.Begin();
            spriteBatchBegun = true;
            foreach (Billboard billboard in billboards)
            {
                Vector3 place = graphicsDevice.Viewport.Project(billboard.Position, projection, view, Matrix.Identity);
                if (place.Z < 0 || place.Z > 1)
                    continue;
                spriteBatch.Draw(billboard.Texture, new Rectangle((int)(place.X - billboard.Width / 2), (int)(place.Y - billboard.Height / 2), (int)billboard.Width, (int)billboard.Height), Color.White);
            }
        }

        public void DisableSpriteBatches()
        {
            if (!spriteBatchBegun)
                return;
            spriteBatch.End();
            spriteBatchBegun = false;
        }
    }
}
