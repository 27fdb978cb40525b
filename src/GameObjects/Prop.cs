/*
 * Sets up a non-player prop with a restitution coefficient just under 1. After the base load it
 * swaps in a bounding sphere sized from its Y scale, turns off dynamic friction and marks the prop
 * as moving.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xclna.Xna.Animation;
using BravoRa.Engine;
using BravoRa.Engine.Globals;
using BravoRa.Engine.Init;
using BravoRa.Engine.Physics;
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.ObjectLib;
using BravoRa.Engine.Utilities;
using static BravoRa.Engine.Globals.Enums_Engine;

namespace BravoRa.Game.GameObjects
{
    public class Prop : GameObject, IProp
    {
        public Prop(Load gameObjectLoader)
            : base(gameObjectLoader)
        {
            mass.COR = 0.99999f;
            mass.objectType = ObjectType.nonPlayer;
        }

        public override bool Load(ObjectLibrary objectLibrary)
        {
            if (!base.Load(objectLibrary)) return false;

            // The sphere's centre is half the Y scale above the position and its radius is the
            // full Y scale; for example, scale.Y 10 at the origin gives centre (0,5,0) and radius
            // 10.
            mass.boundingVolume = new BoundingVolume(new BoundingSphere(mass.currentPosition + new Vector3(0, mass.scale.Y / 2, 0), mass.scale.Y));
            mass.dynamicFrictionCoefficient = 0;
            mass.isMoving = true;
            // Set again after the base load, so the type stays nonPlayer whatever base.Load does.
            mass.objectType = ObjectType.nonPlayer;
            mass.objectHeight = 5f;

            return true;
        }
    }
}
