namespace BravoRa.Engine.Globals
{
    /// <summary>
    /// The engine's enumerations, each nested so callers write Enums_Engine.ObjectType.Coins.
    /// </summary>
    public static class Enums_Engine
    {
        public enum EngineState { Stage, GameNext, Exit }

        public enum ObjectType { nonPlayer, AI, Coins, GpuObject, Particle, Pathfinding, STATIC, TriggerPlane, SkySphere }

        public enum MovementType { AutoRotation }

        public enum TurnDirection { Off }

        public enum ParticleType { }

        public enum CollisionResponses { None, HealthLoss }
    }
}
