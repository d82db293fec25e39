/*
 * Plays the crystal pickup as a flight from the pickup point A toward the destination C, bending
 * through a random control point B over half a second. Each frame, Update recomputes Pos from A,
 * B, C and the progress t through Utility.GetBezierPoint. Draw puts a HUD crystal icon at Pos and
 * 100 additive sparks that respawn around it. When the flight ends, the effect switches to dying
 * once: it calls GameManager.GetCrystal_Draw and spawns a CrystalEcho at the end point. It then
 * lets each spark retire as it comes up for reset, and requests deletion when the live count
 * reaches zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    public class CrystalPickupEffect : EffectBase
    {
        public static int s_name_count = 0;
        private Vector2 A;
        private Vector2 B;
        private Vector2 C;
        private float duration;
        private float age;
        public static int name_count = 0;
        private bool dying;
        /// <summary>
        /// Starts at the part count and is decremented only by ResetPart while dying. It is the
        /// only signal that all sparks have retired.
        /// </summary>
        private int numActiveParticles;
        public static CrystalPickupEffect CreateEffect(string name, Vector2 p, Vector2 dest)
        {
            if (name == null)
            {
                name = "PickupEffect_" + name_count.ToString();
                name_count++;
                if (name_count > 100)
                {
                    name_count = 0;
                }
            }
            CrystalPickupEffect myEff = new CrystalPickupEffect(name, p, dest);
            EffectsManager.AddEffect(myEff);
            return myEff;
        }
        public CrystalPickupEffect(string name, Vector2 p, Vector2 dest)
            : base(name)
        {
            this.age = 0.0f;
            this.duration = 0.5f;
            this.dying = false;
            A = p;
            // The control point is offset by Utility.RandFloat(-200, 200) on each axis from (400,
            // 300), so each pickup flies along a different curve.
            B = new Vector2(400.0f + Utility.RandFloat(-200.0f, 200.0f), 300.0f + Utility.RandFloat(-200.0f, 200.0f));
            C = dest;
            Pos = A;
            numActiveParticles = 100;
            for (int i = 0; i < numActiveParticles; i++)
            {
                EffectPartBase sprPart = new EffectPartBase(this);
                // Spreads the starting ages so the sparks don't all reset in the same frame.
                sprPart.Age = Utility.RandFloat(0.0f, sprPart.AgeMax);
                sprPart.Texture = Game1.sprLightSpark;
                sprPart.Origin = new Vector2(16.0f, 16.0f);
                EffectColor col;
                col = new EffectColor();
                // Bluish-white sparks: opaque at the start of their life, alpha 0 at the end.
                col.Set(Utility.RandFloat(0.5f, 0.75f), Utility.RandFloat(0.75f, 0.8f), 1.0f, 1.0f);
                sprPart.ColorArray.AddColor(0.0f, col);
                col.a = 0.0f;
                sprPart.ColorArray.AddColor(1.0f, col);
                m_Parts.Add(sprPart);
            }
        }
        public override void ResetPart(EffectPart part)
        {
            EffectPartBase myPart = part as EffectPartBase;
            if (myPart == null) { return; }
            if (!myPart.Active) { return; }
            // Once dying, a spark is switched off instead of respawned. This is what drains
            // numActiveParticles toward the delete condition.
            if (dying)
            {
                myPart.Active = false;
                numActiveParticles--;
                return;
            }
            // Next(11) yields 0..10, so v is -5..5. The same v is used on both axes, so the jitter
            // lies along a diagonal.
            int v = -5 + Utility.Rand.Next(11);
            myPart.Rot = 0.0f;
            float myRot =  Utility.RandFloat(0.0f, MathHelper.TwoPi);
            float myX = (float)Math.Cos(myRot);
            float myY = (float)Math.Sin(myRot);
            myPart.Pos = Pos + new Vector2(v, v);
            float racc = Utility.RandFloat(20.0f, 50.0f);
            // Random direction at a speed of 20–50. For example, myRot = 0 gives a velocity of
            // (-racc, 0).
            myPart.Vel = new Vector2(-myX * racc, -myY * racc);
            myPart.Dim.X = myPart.Dim.Y = Utility.RandFloat(10.0f, 30.0f);
            myPart.AgeMax = Utility.RandFloat(1.0f, 2.0f);
            myPart.Age = 0.0f;
        }
        public override void Update(float dt)
        {
            age += dt;
            // Age is clamped at duration, so t never exceeds 1 and Pos stays at C afterwards.
            if (age >= duration)
            {
                age = duration;
                if (!dying)
                {
                    dying = true;
                    GameManager.GetCrystal_Draw();
                    CrystalEcho.CreateEffect(null, Pos);
                } 
                else if (dying && numActiveParticles <= 0) 
                {
                    m_RequestDelete = true;
                }
            }
            // For example, age 0.25 with a duration of 0.5 gives t = 0.5, halfway along the curve.
            float t = age / duration;
            Pos = Utility.GetBezierPoint(A, B, C, t);
            base.Update(dt);
        }
        public override void Draw(SpriteBatch sb)
        {
            // The icon is hidden once dying; only the remaining sparks keep drawing.
            if (!dying)
            {
                Vector2 tempDrawPos = new Vector2(0.0f, 0.0f);
                tempDrawPos.X = Pos.X;
                tempDrawPos.Y = Pos.Y + 8;
                sb.Draw(Game1.sprHUDCrystalFull, tempDrawPos, null, Color.White, 0.0f, new Vector2(8.0f, 10.0f), 1.0f, SpriteEffects.None, 1.0f);
            }
            // Assumes the caller's batch is already begun. The batch is switched to additive
            // blending for the sparks, then restored to AlphaBlend so later draws are unaffected.
            sb.End();
            sb.Begin(SpriteSortMode.BackToFront, BlendState.Additive, SamplerState.AnisotropicClamp, DepthStencilState.None, RasterizerState.CullNone);
            base.Draw(sb);
            sb.End();
            sb.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
        }
    }
}
