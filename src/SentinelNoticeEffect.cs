/*
 * Plays the warning sparks around a sentinel that has half-spotted the player. Ten type-0 sparks
 * are restarted at each reset while IsNeeded is true, and five type-1 disks burst once. Clearing
 * IsNeeded makes ResetPart switch off each active part at its next reset, and Update requests
 * deletion once the active count reaches zero. Drawing uses additive blending.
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
    public class SentinelNoticeEffect : EffectBase
    {
        /// <summary>
        /// The owner sets this to false to let the effect wind down rather than vanish at once.
        /// </summary>
        public bool IsNeeded;
        private int numActiveParticles;

        static int name_count = 0;
        /// <summary>
        /// Generated names run from _0 to _10 before wrapping.
        /// </summary>
        static int max_name_count = 10;

        public static SentinelNoticeEffect CreateEffect(string _name, Vector2 tileCenterPos)
        {
            if (_name == null)
            {
                _name = "SentinelNoticeEffect_" + name_count.ToString();
                name_count++;
                if (name_count > max_name_count)
                {
                    name_count = 0;
                }
            }

            SentinelNoticeEffect ef = new SentinelNoticeEffect(_name, tileCenterPos);
            EffectsManager.AddEffect(ef);
            return ef;
        }

        public SentinelNoticeEffect(string _name, Vector2 tileCenterPos)
            : base(_name)
        {
            this.IsNeeded = true;
            this.Pos = tileCenterPos;

            int min_spark = 10;
            for (int i = 0; i < min_spark; ++i)
            {
                EffectPartBase p = new EffectPartBase(this, 0);
                p.Texture = Game1.sprElectricSpark;
                p.Origin = new Vector2(32 * 0.5f, 32 * 0.5f);
                p.ColorArray.AddColor(0.00f, 1, 1, 1, 0);
                p.ColorArray.AddColor(0.05f, 1, 1, 1, 0.8f);
                p.ColorArray.AddColor(0.50f, 1, 1, 1, 0.3f);
                p.ColorArray.AddColor(1.00f, 1, 1, 1, 0);
                m_Parts.Add(p);
            }

            int max_disks = 5;
            for (int i = 0; i < max_disks; ++i)
            {
                EffectPartBase p = new EffectPartBase(this, 1);
                p.Texture = Game1.sprElectricSpark;
                p.Origin = new Vector2(32 * 0.5f, 32 * 0.5f);
                p.ColorArray.AddColor(0.00f, 1, 1, 1, 0);
                p.ColorArray.AddColor(0.05f, 1, 1, 1, 1.0f);
                p.ColorArray.AddColor(0.50f, 1, 1, 1, 0.3f);
                p.ColorArray.AddColor(1.00f, 1, 1, 1, 0);
                m_Parts.Add(p);
            }

            // Holds 15, one count for each part that may later be switched off.
            this.numActiveParticles = m_Parts.Count;
        }

        public override void ResetPart(EffectPart part)
        {
            EffectPartBase p = part as EffectPartBase;
            if (p == null)
            {
                return;
            }

            // Parts already switched off return here, so the count drops at most once per part.
            if (!p.Active)
                return; 
            
            if(!IsNeeded)
            {   
                p.Active = false;
                numActiveParticles--;
                return; 
            }
            
            if (p.Type == 1)
            {
                // Disks play once: when ResetCount is above zero, the disk is switched off instead
                // of reused.
                if (p.ResetCount > 0)
                {
                    p.Active = false;
                    numActiveParticles--;
                    return;
                }

                p.Age = 0;
                p.AgeMax = Utility.RandFloat(0.8f, 1.2f);
                // Each disk starts within 10 pixels sideways of the sentinel centre and moves
                // toward negative Y at 5 to 50.
                p.Pos.X = Pos.X + Utility.RandFloat(-10, 10);
                p.Pos.Y = Pos.Y;
                p.Vel.X = Utility.RandFloat(-30, 30);
                p.Vel.Y = Utility.RandFloat(-50, -5);
                p.RotVel = Utility.RandFloat(-3.14f, 3.14f);
                p.Dim.X = p.Dim.Y = Utility.RandFloat(20, 40);
                // Growth slows at twice its rate: DimVel 80 gives DimAcc -160, and growth stops
                // after 0.5 dt units.
                p.DimVel.X = p.DimVel.Y = Utility.RandFloat(64, 100);
                p.DimAcc.X = p.DimAcc.Y = p.DimVel.X * -2.0f;
            }
            else
            {
                p.Age = 0;
                p.AgeMax = Utility.RandFloat(0.25f, 1.5f);
                p.Pos.X = Pos.X + Utility.RandFloat(-10, 10);
                p.Pos.Y = Pos.Y;
                p.Vel.X = Utility.RandFloat(-30, 30);
                p.Vel.Y = Utility.RandFloat(-30, 5);
                // Acceleration opposite to velocity slows each spark; its lifetime runs from 0.25
                // to 1.5.
                p.Acc = p.Vel * -1.0f;
                p.Dim = new Vector2(32, 32);
                p.RotVel = Utility.RandFloat(-5.0f, 5.0f);
            }

        }

        public override void Update(float dt)
        {
            base.Update(dt);

            // Deletion waits until the owner has released the effect and every part has been
            // switched off.
            if (!IsNeeded && numActiveParticles <= 0)
            {
                this.m_RequestDelete = true;
            }
        }

        public override void Draw(SpriteBatch sb)
        {
            // Switches the caller's batch to additive blending for the sparks and restores
            // FrontToBack AlphaBlend afterwards.
            sb.End();
            sb.Begin(SpriteSortMode.FrontToBack, BlendState.Additive, SamplerState.AnisotropicClamp, DepthStencilState.None, RasterizerState.CullNone);

            base.Draw(sb);

            sb.End();
            sb.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
        }
    }
}
