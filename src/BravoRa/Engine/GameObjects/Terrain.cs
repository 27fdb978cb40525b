using System;
using System.Xml;
using BravoRa.Engine.Globals;

namespace BravoRa.Engine.GameObjects
{
    /// <summary>
    /// The ground of a level: a square map of heights, one cell every terrainScaleFactor units.
    /// </summary>
    public class Terrain : GameObject
    {
        public float[,] heights;
        public float propSurfaceTension;
        public float particleSurfaceTension;

        public Terrain(XmlNode terrainNode)
            : base()
        {
            Statics_Engine.TerrainSettings.terrainScaleFactor = float.Parse(terrainNode.Attributes["scale"].Value);
            Statics_Engine.TerrainSettings.collisionMapSize = int.Parse(terrainNode.Attributes["size"].Value);
            propSurfaceTension = float.Parse(terrainNode.Attributes["propSurfaceTension"].Value);
            particleSurfaceTension = float.Parse(terrainNode.Attributes["particleSurfaceTension"].Value);

            int cells = (int)(Statics_Engine.TerrainSettings.collisionMapSize / Statics_Engine.TerrainSettings.terrainScaleFactor) + 1;
            float height = float.Parse(terrainNode.Attributes["height"].Value);
            heights = new float[cells, cells];
            for (int x = 0; x < cells; x++)
                for (int z = 0; z < cells; z++)
                    heights[x, z] = height;
        }

        /// <summary>
        /// The height at (x, z) in map cells, between the four cells around it; past the edge,
        /// the edge's height.
        /// </summary>
        public float GetTerrainHeight(float x, float z)
        {
            int last = heights.GetLength(0) - 1;
            x = MathF.Max(0, MathF.Min(last, x));
            z = MathF.Max(0, MathF.Min(last, z));
            int x0 = Math.Min((int)x, last - 1), z0 = Math.Min((int)z, last - 1);
            float fx = x - x0, fz = z - z0;
            return (heights[x0, z0] * (1 - fx) + heights[x0 + 1, z0] * fx) * (1 - fz)
                + (heights[x0, z0 + 1] * (1 - fx) + heights[x0 + 1, z0 + 1] * fx) * fz;
        }
    }
}
