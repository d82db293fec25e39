/*
 * Plays a short additive burst of randomly tinted blue particles at a point, registered with
 * EffectsManager through CreateEffect. Each part fades from its colour to transparent and is
 * reinitialised by ResetPart with jitter and growth that depend on its type. After duration the
 * effect is marked dying. From then on, resets retire parts and count them down, and deletion is
 * requested once that count reaches zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    public class LaserSwitchOnEffect : EffectBase
    {
        float duration;
        float age;
        bool dying;
        int numActiveParticles;

        static int name_count = 0;


        public static LaserSwitchOnEffect CreateEffect(string name, Vector2 p)
        {
            if (name == null)
            {
                // Auto names cycle through suffixes 0 to 100 before repeating.
                name = "LaserSwitchOnEffect_" + name_count.ToString();
                name_count++;
                if (name_count > 100)
                    name_count = 0;
            }
            LaserSwitchOnEffect o = new LaserSwitchOnEffect(name, p);
            EffectsManager.AddEffect(o);
            return o;
        }

        public EffectColor RandBlue()
        {
            EffectColor c = new EffectColor();
            // Low red with high green and blue gives a cyan-blue tint; RandFloat draws each
            // channel in steps of 0.001 of its range.
            c.Set(Utility.RandFloat(0.1f, 0.3f), Utility.RandFloat(0.8f, 1.0f), Utility.RandFloat(0.9f, 1.0f), 1.0f);
            return c;
        }

        public LaserSwitchOnEffect(string name, Vector2 p)
            : base(name)
        {
            age = 0;
            duration = 0.5f;
            dying = false;

            Pos = p;

            int numLightningParts = 0;
            int numSparkParts = 2;
            int numWakeParts = 5;

            // Seven parts with these counts; ResetPart decrements this as parts retire, and Update
            // deletes the effect only when it reaches zero.
            numActiveParticles = numLightningParts + numSparkParts + numWakeParts;

            for (int i = 0; i < numLightningParts; i++)
            {
                // The second constructor argument is the part type that ResetPart branches on;
                // with numLightningParts at 0 this loop does not run.
                EffectPartBase p1 = new EffectPartBase(this, 0);
                p1.Texture = Game1.sprEnergyBolt;
                p1.Origin = new Vector2(8.0f, 8.0f);
                EffectColor c = RandBlue();
                p1.ColorArray.AddColor(0, c);
                // The same colour is keyed opaque at 0 and transparent at 1, so the part fades out
                // over its life.
                c.a = 0.0f;
                p1.ColorArray.AddColor(1, c);
                m_Parts.Add(p1);
            }

            for (int i = 0; i < numSparkParts; i++)
            {
                EffectPartBase p2 = new EffectPartBase(this, 1);
                p2.Texture = Game1.sprSpark;
                p2.Origin = new Vector2(16.0f, 16.0f);
                EffectColor c = RandBlue();
                p2.ColorArray.AddColor(0, c);
                c.a = 0.0f;
                p2.ColorArray.AddColor(1, c);
                m_Parts.Add(p2);
            }

            for (int i = 0; i < numWakeParts; i++)
            {
                EffectPartBase p3 = new EffectPartBase(this, 2);
                p3.Texture = Game1.sprWake;
                p3.Origin = new Vector2(32.0f, 32.0f);
                EffectColor c = RandBlue();
                p3.ColorArray.AddColor(0, c);
                c.a = 0.0f;
                p3.ColorArray.AddColor(1, c);
                m_Parts.Add(p3);
            }
        }

        public override void ResetPart(EffectPart part)
        {
            EffectPartBase p = part as EffectPartBase;
            if (p == null)
                return;

            if (!p.Active)
                return;

            // After duration, a reset retires the part instead of respawning it.
            if (dying)
            {
                p.Active = false;
                numActiveParticles--;
                return;
            }

            p.Age = 0;
            p.AgeMax = 2.0f;

            p.Acc = p.Vel = Vector2.Zero;
            p.Rot = Utility.RandFloat(0.0f, MathHelper.TwoPi);
            p.RotVel = Utility.RandFloat(-9.14f, 9.14f);

            if (p.Type == 0)
            {
                // Next's upper bound is exclusive, so this jitters by -2 to 2 pixels.
                p.Pos.X = Pos.X + Utility.Rand.Next(-2, 3);
                p.Pos.Y = Pos.Y + Utility.Rand.Next(-2, 3);

                p.Dim.X = 2.0f;
                p.Dim.Y = 2.0f;

                p.DimVel.X = Utility.RandFloat(32f, 128f);
                p.DimVel.Y = 10f;

                // Deceleration at half the growth speed, e.g. 64 gives -32, so at a constant rate
                // widening stops after 2 seconds, the part's AgeMax.
                p.DimAcc.X = p.DimVel.X * -0.5f;
                p.DimAcc.Y = -5.0f;

                p.DimMax.Y = 20.0f;
            }
            else if (p.Type == 1)
            {
                p.Pos.X = Pos.X + Utility.Rand.Next(-5, 6);
                p.Pos.Y = Pos.Y + Utility.Rand.Next(-5, 6);

                p.Dim.X = 10.0f;
                p.Dim.Y = 10.0f;

                p.DimVel.X = p.DimVel.Y = Utility.RandFloat(25f, 75f);

                // Deceleration equal to the speed stops growth after one second; type 2 below uses
                // three times the speed, which stops it after about a third of a second.
                p.DimAcc.X = p.DimAcc.Y = (p.DimVel.X * -1);
            }
            else if (p.Type == 2)
            {
                p.Pos.X = Pos.X + Utility.Rand.Next(-6, 7);
                p.Pos.Y = Pos.Y + Utility.Rand.Next(-6, 7);

                p.Dim.X = 10.0f;
                p.Dim.Y = 10.0f;

                p.DimVel.X = p.DimVel.Y = Utility.RandFloat(300f, 500f);

                p.DimAcc.X = p.DimAcc.Y = (p.DimVel.X * -3f);
            }
        }

        public override void Update(float dt)
        {
            age += dt;

            if (age >= duration)
            {
                // Clamped at duration; dying stays set, and the effect lingers until every part
                // has been retired.
                age = duration;
                dying = true;

                if (numActiveParticles <= 0) 
                    m_RequestDelete = true;
            }

            base.Update(dt);
        }

        public override void Draw(SpriteBatch sb)
        {
            // Ends the caller's batch and reopens it with additive blending so overlapping
            // particles brighten, then restarts it in FrontToBack alpha-blend mode; a batch must
            // already be begun on entry, and the caller carries on with these settings rather than
            // its own.
            sb.End();
            sb.Begin(SpriteSortMode.FrontToBack, BlendState.Additive, SamplerState.AnisotropicClamp, DepthStencilState.None, RasterizerState.CullNone);
                base.Draw(sb);
            sb.End();
            sb.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
        }
    }
}
