// Stand-in for the game's art: the content pipeline that builds its .xnb files does not run here,
// and no art files are in the project. A real .xnb is loaded when one exists; otherwise a texture
// is a blank 1x1 white one and a model has one bone and no meshes.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BravoRa.Stubs
{
    public class PlaceholderContentManager : ContentManager
    {
        private GraphicsDevice graphicsDevice;
        private Texture2D blankTexture;
        private Model blankModel;

        public PlaceholderContentManager(IServiceProvider services, GraphicsDevice graphicsDevice)
            : base(services)
        {
            this.graphicsDevice = graphicsDevice;
        }

        public override T Load<T>(string assetName)
        {
            try
            {
                return base.Load<T>(assetName);
            }
            catch (ContentLoadException) when (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Model))
            {
                if (typeof(T) == typeof(Texture2D))
                {
                    if (blankTexture == null)
                    {
                        blankTexture = new Texture2D(graphicsDevice, 1, 1);
                        blankTexture.SetData(new[] { Color.White });
                    }
                    return (T)(object)blankTexture;
                }
                if (blankModel == null)
                {
                    ModelBone root = new ModelBone { Name = "root", Index = 0, Transform = Matrix.Identity };
                    blankModel = new Model(graphicsDevice, new List<ModelBone> { root }, new List<ModelMesh>());
                    blankModel.Root = root;
                }
                return (T)(object)blankModel;
            }
        }
    }
}
