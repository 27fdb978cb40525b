using Microsoft.Xna.Framework;

namespace BravoRa.Engine.Physics
{
    /// <summary>
    /// A sphere or an axis-aligned box around an object, for collisions.
    /// </summary>
    public class BoundingVolume
    {
        public BoundingSphere? sphere;
        public BoundingBox? box;

        public BoundingVolume(BoundingSphere sphere)
        {
            this.sphere = sphere;
        }

        public BoundingVolume(BoundingBox box)
        {
            this.box = box;
        }

        public float radius
        {
            get { return sphere.Value.Radius; }
            set { sphere = new BoundingSphere(sphere.Value.Center, value); }
        }

        public void UpdateSphere(Vector3 centre)
        {
            sphere = new BoundingSphere(centre, radius);
        }

        /// <summary>
        /// The box stays axis-aligned: size is given along the world axes, and the rotation is
        /// the model's.
        /// </summary>
        public void UpdateBox(Vector3 centre, Quaternion rotation, Vector3 size)
        {
            box = new BoundingBox(centre - size / 2, centre + size / 2);
        }

        public bool Intersects(BoundingVolume other)
        {
            if (sphere.HasValue)
                return other.sphere.HasValue ? sphere.Value.Intersects(other.sphere.Value) : sphere.Value.Intersects(other.box.Value);
            return other.sphere.HasValue ? box.Value.Intersects(other.sphere.Value) : box.Value.Intersects(other.box.Value);
        }
    }
}
