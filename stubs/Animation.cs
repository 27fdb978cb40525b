// Stand-in for the Xclna.Xna.Animation library, which no package registry serves. A model's
// clips are those its Tag holds (a placeholder model has none); a controller loops its clip's time.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xclna.Xna.Animation
{
    public class AnimationClip
    {
        public TimeSpan Duration;
    }

    public class ModelAnimator
    {
        private Model model;
        private Matrix[] boneTransforms;

        public Dictionary<string, AnimationClip> Animations;

        public ModelAnimator(Model model)
        {
            this.model = model;
            boneTransforms = new Matrix[model.Bones.Count];
            Animations = model.Tag as Dictionary<string, AnimationClip> ?? new Dictionary<string, AnimationClip>();
        }

        public void Update()
        {
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);
        }
    }

    public class AnimationController
    {
        private AnimationClip clip;
        private TimeSpan elapsedTime;

        public AnimationController(AnimationClip clip)
        {
            this.clip = clip;
        }

        public void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;
            if (clip.Duration > TimeSpan.Zero)
                elapsedTime = TimeSpan.FromTicks(elapsedTime.Ticks % clip.Duration.Ticks);
        }
    }
}
