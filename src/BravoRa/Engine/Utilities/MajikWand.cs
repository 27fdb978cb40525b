/*
 * Raises circular patches of a terrain's height grid from a level's mod nodes, and keeps each
 * patch's running total so the raises can be lowered later. ApplyTerrainMods must run first,
 * because it sets the shared terrain and mod list that ReverseTerrainMod and Raise both use.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.Globals;

namespace BravoRa.Engine.Utilities
{
    /// <summary>
    /// Raises the terrain where the level's &lt;mod&gt;s say, and lowers those raises again.
    /// </summary>
    public static class MajikWand
    {
        private class TerrainMod
        {
            public int x, z, radius;
            public float raised;
        }

        private static List<TerrainMod> terrainMods = new List<TerrainMod>();
        private static Terrain terrain;

        public static void ApplyTerrainMods(Terrain modTerrain, XmlNode terrainNode)
        {
            terrain = modTerrain;
            // Replaces the earlier mods, but cells they already raised stay raised.
            terrainMods.Clear();
            float scale = Statics_Engine.TerrainSettings.terrainScaleFactor;
            foreach (XmlNode node in terrainNode.SelectNodes("mod"))
            {
                // World units become cells by dividing by the scale and truncating. With scale 4,
                // x=1000 gives cell 250 and radius 40 gives 10; height is not scaled.
                TerrainMod mod = new TerrainMod
                {
                    x = (int)(float.Parse(node.Attributes["x"].Value) / scale),
                    z = (int)(float.Parse(node.Attributes["z"].Value) / scale),
                    radius = (int)(float.Parse(node.Attributes["radius"].Value) / scale)
                };
                terrainMods.Add(mod);
                // A missing or unparsable attribute throws here, and the mods before it stay
                // applied.
                Raise(mod, float.Parse(node.Attributes["height"].Value));
            }
        }

        /// <summary>
        /// Lowers each raise by height, but not below where the terrain was before it.
        /// </summary>
        public static void ReverseTerrainMod(float height)
        {
            // Because each lowering is capped at what is left, a mod raised 6 and reversed with 5
            // twice goes down by 5 and then by 1.
            foreach (TerrainMod mod in terrainMods)
                Raise(mod, -Math.Min(height, mod.raised));
        }

        private static void Raise(TerrainMod mod, float height)
        {
            // Both axes are clamped to the first dimension, so the grid is taken as square.
            int cells = terrain.heights.GetLength(0);
            for (int x = Math.Max(0, mod.x - mod.radius); x <= Math.Min(cells - 1, mod.x + mod.radius); x++)
                for (int z = Math.Max(0, mod.z - mod.radius); z <= Math.Min(cells - 1, mod.z + mod.radius); z++)
                    if ((x - mod.x) * (x - mod.x) + (z - mod.z) * (z - mod.z) <= mod.radius * mod.radius)
                        terrain.heights[x, z] += height;
            mod.raised += height;
        }
    }
}
