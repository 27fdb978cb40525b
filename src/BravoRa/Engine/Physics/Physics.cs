using Microsoft.Xna.Framework;
using BravoRa.Engine.Globals;
using BravoRa.Engine.GameObjects;

namespace BravoRa.Engine.Physics
{
    /// <summary>
    /// The mass of a game object: where it is and faces, and the forces that move it.
    /// </summary>
    public class Physics
    {
        public Vector3 currentPosition;
        public Vector3 totalForce;
        public Vector3 velocity;
        /// <summary>The facing direction, level with the ground.</summary>
        public Vector3 normalVector = Vector3.Forward;
        public Vector3 scale = Vector3.One;
        public Quaternion currentRotation = Quaternion.Identity;
        public float mass = 1;
        public float COR = 1;
        public float energy;
        public float dynamicFrictionCoefficient;
        public bool isMoving;
        public float objectHeight;
        public Enums_Engine.ObjectType objectType;
        public Enums_Engine.MovementType movementType;
        public BoundingVolume boundingVolume;
        public GameObject gameObjectPointer;

        /// <summary>
        /// Places the mass at position, facing lookAt; the rotation it was turned by stays.
        /// </summary>
        public void SetPosition(Vector3 position, Vector3 lookAt)
        {
            currentPosition = position;
            Vector3 facing = new Vector3(lookAt.X - position.X, 0, lookAt.Z - position.Z);
            if (facing != Vector3.Zero)
                normalVector = Vector3.Normalize(facing);
        }

        /// <summary>
        /// Moves forward along the facing and sideways to its right.
        /// </summary>
        public void MoveObject(float forward, float sideways)
        {
            currentPosition += normalVector * forward + Vector3.Cross(normalVector, Vector3.Up) * sideways;
        }

        public void AddForce(Vector3 force)
        {
            totalForce += force;
        }

        /// <summary>
        /// Adds a friction force of coefficient times normalForce against the sliding direction.
        /// </summary>
        public void AddFriction(float coefficient, float normalForce, Vector3 tangentialForce)
        {
            if (tangentialForce != Vector3.Zero)
                AddForce(-Vector3.Normalize(tangentialForce) * coefficient * normalForce);
        }

        /// <summary>
        /// Integrates the force into the velocity and the velocity into the position over dt,
        /// then clears the force.
        /// </summary>
        public void Update()
        {
            velocity += totalForce / mass * Statics_Engine.SystemSettings.dt;
            currentPosition += velocity * Statics_Engine.SystemSettings.dt;
            totalForce = Vector3.Zero;
        }

        /// <summary>
        /// A positive yaw turns clockwise seen from above: facing -Z, it turns toward +X.
        /// </summary>
        public void Rotate(float pitch, float yaw)
        {
            Quaternion turn = Quaternion.CreateFromAxisAngle(Vector3.Up, -yaw);
            normalVector = Vector3.Transform(normalVector, turn);
            currentRotation = Quaternion.Concatenate(Quaternion.CreateFromAxisAngle(Vector3.Right, pitch), Quaternion.Concatenate(currentRotation, turn));
        }
    }
}
