// Stand-in for the engine's 3D sound device (BravoRa.Engine.Audio), which is not part of this
// project: playing a cue writes the cue and its distance from the listener to standard output.
using System;
using Microsoft.Xna.Framework;

namespace BravoRa.Engine.Audio
{
    public class Cue3D
    {
        public string name;

        public Cue3D(string name)
        {
            this.name = name;
        }
    }

    public static class Audio
    {
        public static void Play3D_LoopTrack(Cue3D cue, Vector3 emitter, Vector3 listener)
        {
            Console.WriteLine("[Audio] " + cue.name + " at distance " + Vector3.Distance(emitter, listener));
        }
    }
}
