using Microsoft.Xna.Framework.Input;
using BravoRa.Engine.ObjectLib;

namespace BravoRa.Engine.Controllers
{
    public static class Controller
    {
        /// <summary>
        /// Stops the vibration of each human's game pad.
        /// </summary>
        public static void StopRumble(ObjectLibrary objectLibrary)
        {
            for (int i = 0; i < objectLibrary.humans.Count; i++)
                GamePad.SetVibration(i, 0, 0);
        }
    }
}
