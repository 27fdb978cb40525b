using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BravoRa.Engine.ObjectLib
{
    /// <summary>
    /// A textured quad at a point in the world, drawn facing the camera.
    /// </summary>
    public class Billboard
    {
        public Vector3 Position;
        public Vector3 Normal;
        public float Width, Height;
        public Texture2D Texture;

        public Billboard(Texture2D texture)
        {
            Texture = texture;
        }

        public void Load(Vector3 position, Vector3 normal, float width, float height, Texture2D texture)
        {
            Position = position;
            Normal = normal;
            Width = width;
            Height = height;
            Texture = texture;
        }
    }

    /// <summary>
    /// The billboards the objects hand to one frame.
    /// </summary>
    public class BillboardList : List<Billboard>
    {
    }
}
