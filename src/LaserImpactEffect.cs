/*
 * Produces a short burst of 20 orange spark particles at a point, drawn with additive blending.
 * CreateEffect names the effect and registers it. ResetPart gives each spark a random position,
 * velocity, size and lifetime around Pos.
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
    public class LaserImpactEffect : EffectBase
    {
        /// <summary>
        /// Generated names run from _0 to _100 before wrapping.
        /// </summary>
        static int name_count = 0;

        public static LaserImpactEffect CreateEffect(string name, Vector2 p)
        {
            if (name == null)
            {
                name = "LaserImpactEffect_" + name_count.ToString();
                name_count++;
                if (name_count > 100) 
                {
                    name_count = 0;
                }                
            }

            LaserImpactEffect ef = new LaserImpactEffect(name, p);
            EffectsManager.AddEffect(ef);
            return ef;
        }

        public LaserImpactEffect(string name, Vector2 p)
            : base(name)
        {
            Pos = p;
            int max = 20;
            for (int i = 0; i < max; ++i)
            {
                EffectPartBase b = new EffectPartBase(this);
                b.Texture = Game1.sprLightSpark;
                b.Origin = new Vector2(32 * 0.5f, 32 * 0.5f);

                EffectColor c;
                c = new EffectColor();
                // Random red from 0.8 to 1 and green from 0.2 to 0.5, with blue at 0.2. Alpha keys
                // go from 0, to 0.9 at 0.1, then back to 0 at the end.
                c.Set(Utility.RandFloat(0.8f, 1.0f), Utility.RandFloat(0.2f, 0.5f), 0.2f, 0.0f);
                b.ColorArray.AddColor(0.0f, c);
                c.a = 0.9f;
                b.ColorArray.AddColor(0.1f, c);
                c.a = 0.0f;
                b.ColorArray.AddColor(1.0f, c);

                m_Parts.Add(b);
            }
        }
        
        public override void ResetPart(EffectPart part)
        {
            EffectPartBase p = part as EffectPartBase;
            if (p == null)
            {
                return;
            }


            // Each spark starts within 5 pixels of the impact point on each axis.
            Vector2 posOffset = new Vector2(Utility.RandFloat(-5, 5), Utility.RandFloat(-5, 5));
            p.Pos = Pos + posOffset;
            
            // Velocity X runs from -50 to 50 and Y from -50 to 5. The -200 Y acceleration pulls
            // toward negative Y, and the X acceleration opposes the X velocity so sideways drift
            // slows.
            p.Vel = new Vector2(Utility.RandFloat(-1, 1), Utility.RandFloat (-1, 0.1f));
            p.Vel = p.Vel * 50.0f;
            p.Acc.Y = -200;
            p.Acc.X = p.Vel.X * -1;

            // Size starts at 30 and shrinks by 20 per dt unit, with a minimum width of 10.
            p.Dim.X = p.Dim.Y = 30;
            p.DimVel.X = p.DimVel.Y = -20;
            p.DimMin.X = p.DimMin.X = 10;

            p.AgeMax = Utility.RandFloat(0.2f, 0.5f);
            p.Age = 0;

            // Spins one full turn per dt unit.
            p.RotVel = 2.0f * (float)Math.PI;

            p.Depth = 0.9f;
        }
        
        public override void Update(float dt)
        {
            base.Update(dt);
        }
        
        public override void Draw(SpriteBatch sb)
        {
            // Switches the caller's batch to additive blending for the sparks, then restores
            // FrontToBack AlphaBlend.
            sb.End();
            sb.Begin(SpriteSortMode.FrontToBack, BlendState.Additive, SamplerState.AnisotropicClamp, DepthStencilState.None, RasterizerState.CullNone);

            base.Draw(sb);

            sb.End();
            sb.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
        }
    }
}
