using System.Collections.Generic;

namespace BravoRa.Engine.Utilities.Logging
{
    /// <summary>
    /// Game messages; the engine writes each new line to standard output.
    /// </summary>
    public static class Logging
    {
        public static List<string> G2LLogList = new List<string>();
    }
}
