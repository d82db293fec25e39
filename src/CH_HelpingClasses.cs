/*
 * OrbitGraphic moves a small sprite around an actor on an ellipse, swapping its depth each half
 * turn so it passes in front of and behind the actor; its owner calls Update and then Draw each
 * frame. ObjectSaveState only holds three flags.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Crystal_Hunters
{
    class OrbitGraphic
    {
        private Actor target;
        public Texture2D Texture;
        private Vector2 position;
        private float layerDepth;
        public float angle;
        public float speed;

        public OrbitGraphic(Actor baseTarget, float depth)
        {
            target = baseTarget;
            position = baseTarget.CenterPoint;
            layerDepth = depth;
            // Random whole-degree start angle from 0 to 359. This overload leaves Texture unset
            // until the caller assigns it.
            angle = GameManager.rand.Next(360);
            speed = 1.0f;
        }

        public OrbitGraphic(Actor baseTarget, float depth, Texture2D texture)
        {
            target = baseTarget;
            position = baseTarget.CenterPoint;
            layerDepth = depth;
            angle = GameManager.rand.Next(360);
            speed = 1.0f;

            Texture = texture;
        }

        public OrbitGraphic(Actor baseTarget, float depth, Texture2D texture, float ang)
        {
            target = baseTarget;
            position = baseTarget.CenterPoint;
            layerDepth = depth;
            angle = ang;
            speed = 1.0f;

            Texture = texture;
        }

        public void Update(GameTime gametime)
        {
            // Advances 200 degrees per second times speed. Past 360 the angle resets to 0,
            // dropping the excess.
            angle = angle + (float)(gametime.ElapsedGameTime.TotalSeconds * 200.0f * speed);

            if (angle > 360.0f)
            {
                angle = 0.0f;
            }
            // Traces an ellipse 14 wide and 8 tall around the target centre shifted by (-4,-2);
            // angle 180 gives (cx-4, cy-10).
            position.X = target.CenterPoint.X - 4 + (float)Math.Sin(MathHelper.ToRadians(angle)) * 14.0f;
            position.Y = target.CenterPoint.Y - 2 + (float)Math.Cos(MathHelper.ToRadians(angle)) * 8.0f;

            // From 90 to 270 degrees cos is not positive, which is the top half of the ellipse,
            // and depth goes 0.1 below the target's; otherwise it goes 0.1 above.
            if (angle >= 90.0f && angle <= 270.0f)
            {
                layerDepth = target.LayerDepth - 0.1f;
            }
            else
            {
                layerDepth = target.LayerDepth + 0.1f;
            }

            // Keeps depth positive for targets whose depth is near 0.
            if (layerDepth < 0)
                layerDepth = 0.0001f;
        }

        public void Draw(SpriteBatch SB)
        {
            Rectangle r;
            // Drawn at 10x10 pixels, 8 pixels lower than the computed position.
            r = new Rectangle((int)position.X, (int)position.Y + 8, 10, 10);
            SB.Draw(Texture, r, null, Color.White, 0.0f, Vector2.Zero, SpriteEffects.None, layerDepth);
        }
    }
        

    class ObjectSaveState
    {
        public bool s_bEnabled;
        public bool s_bBaseVisible;
        public bool s_bAwake;

        public ObjectSaveState(bool bEnabled, bool bBaseVisible, bool bAwake)
        {
            s_bEnabled = bEnabled;
            s_bBaseVisible = bBaseVisible;
            s_bAwake = bAwake;
        }
    }
}
