/*
 * Builds a one-shot dust burst of 50 puffs and 5 sparks around a tile center, with the puffs
 * spread from the side chosen by an index 0 to 3. CreateEffect names the effect, constructs it and
 * registers it with EffectsManager, and the constructor fills the part pool. ResetPart gives each
 * active part its start values until the effect's Age passes Dur. Update advances Age, the clock
 * that decides when parts retire.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    /// <summary>
    /// Dust and spark effect played when a blocker dashes.
    /// </summary>
    public class BlockerDashEffect : EffectBase
    {
        /// <summary>
        /// Rolling counter for generated names: it hands out suffixes 0 through 4, and after "_4"
        /// it reaches 5, exceeds max_name_count and wraps to 0.
        /// </summary>
        private static int name_count = 0;
        private static int max_name_count = 4;
        public float Age, Dur;
        public int Side;

        /// <summary>
        /// A null name is replaced by a generated one, and the new effect is added to
        /// EffectsManager before it is returned, so callers need not register it.
        /// </summary>
        public static BlockerDashEffect CreateEffect(string _name, Vector2 tileCenterPos, int theSide)
        {
            if (_name == null)
            {
                _name = "BlockerDashEffect_" + name_count.ToString();
                name_count++;
                if (name_count > max_name_count)
                {
                    name_count = 0;
                }
            }
            BlockerDashEffect newB = new BlockerDashEffect(_name, tileCenterPos, theSide);
            EffectsManager.AddEffect(newB);
            return (newB);
        }

        public BlockerDashEffect(string _name, Vector2 tileCenterPos, int theSide)
            : base(_name)
        {
            //Set up default values
            this.Pos = tileCenterPos;
            // With Dur at 0, once Age is above zero ResetPart deactivates each part instead of
            // respawning it.
            this.Dur = 0.0f;
            this.Age = 0.0f;
            this.Side = theSide;


            //Populate part pool.
            int totalParts = 50;

            //Pop up dissapear puffs
            for (int i = 0; i < totalParts; ++i)
            {
                EffectPartBase part = new EffectPartBase(this, 0);

                part.Texture = Game1.sprDustBright;
                part.Origin = new Vector2(8.0f, 8.0f);

                // Four keys per puff: the first value steps 0, 0.05, 0.5, 1 while the last goes 0,
                // 0.8, 0.3, 0.
                part.ColorArray.AddColor(0.0f, 1.0f, 1.0f, 1.0f, 0.0f);
                part.ColorArray.AddColor(0.05f, 1.0f, 1.0f, 1.0f, 0.8f);
                part.ColorArray.AddColor(0.5f, 1.0f, 1.0f, 1.0f, 0.3f);
                part.ColorArray.AddColor(1.0f, 1.0f, 1.0f, 1.0f, 0.0f);

                this.m_Parts.Add(part);
            }

            //Add in some sparks
            int numSparks = 5;
            totalParts += numSparks;
            for (int i = 0; i < numSparks; ++i)
            {
                // Type 1 is the value ResetPart's spark branch tests for, while the dust puffs
                // above use 0.
                EffectPartBase part = new EffectPartBase(this, 1);

                part.Texture = Game1.sprSpark;
                part.Origin = new Vector2(16.0f, 16.0f);

                part.ColorArray.AddColor(0.0f, 1.0f, 1.0f, 1.0f, 1.0f);
                part.ColorArray.AddColor(0.7f, 1.0f, 1.0f, 1.0f, 0.5f);
                part.ColorArray.AddColor(1.0f, 1.0f, 1.0f, 1.0f, 0.0f);

                this.m_Parts.Add(part);
            }
        }

        public override void ResetPart(EffectPart part)
        {
            EffectPartBase bPart = part as EffectPartBase;
            if (bPart != null)
            {
                if (bPart.Active == false)
                {
                    return;
                }

                if (Age > Dur)
                {
                    bPart.Active = false;
                }
                else
                {
                    //reset per particle attributes
                    if (bPart.Type == 1) //Spark
                    {
                        bPart.Age = 0.0f;
                        bPart.AgeMax = 0.4f;
                        bPart.Pos = Pos;

                        // Sparks stay at the effect center with no motion, growing from 16 at a
                        // random 100 to 200 and spinning slowly, with an AgeMax of 0.4.
                        bPart.Vel = bPart.Acc = new Vector2(0.0f, 0.0f);
                        bPart.Dim = new Vector2(16.0f, 16.0f);
                        bPart.DimVel.X = bPart.DimVel.Y = Utility.RandFloat(100.0f, 200.0f);
                        bPart.Rot = 0.0f;
                        bPart.RotVel = Utility.RandFloat(-1.0f, 1.0f);
                    }
                    else
                    {
                        bPart.Age = 0.0f;
                        bPart.AgeMax = Utility.RandFloat(1.0f, 3.0f);
                        float jitterX = Utility.RandFloat(-5.0f, 5.0f);
                        float jitterY = Utility.RandFloat(-5.0f, 5.0f);
                        // Side picks an edge of a 32 px square around the center: 1 fixes X at +16
                        // and 3 at -16, 0 fixes Y at -16 and 2 at +16, and the other axis is
                        // random along that edge. For example, Side 1 gives an offset of (16 +
                        // jitter, -16..16 + jitter).
                        bPart.Pos.X = (Side == 1 ? 16.0f : Side == 3 ? -16.0f : Utility.RandFloat(-16.0f, 16.0f)) + jitterX;
                        bPart.Pos.Y = (Side == 0 ? -16.0f : Side == 2 ? 16.0f : Utility.RandFloat(-16.0f, 16.0f)) + jitterY;
                        // Velocity comes from the local offset before the center is added, so each
                        // puff moves straight out at 30, and Acc, a tenth of that pointing back,
                        // slows it.
                        bPart.Vel = bPart.Pos;
                        bPart.Vel.Normalize();
                        bPart.Vel *= 30.0f;
                        bPart.Acc = bPart.Vel * -0.1f;
                        bPart.Pos += this.Pos;

                        bPart.Dim = new Vector2(10, 10);
                        float randDimVel = Utility.RandFloat(5.0f, 50.0f);
                        bPart.DimVel = new Vector2(randDimVel, randDimVel);
                        bPart.DimMax = new Vector2(32, 32);
                        bPart.Rot = Utility.RandFloat(0, (float)Math.PI * 2.0f);
                        bPart.RotVel = Utility.RandFloat((float)Math.PI / 4.0f, (float)Math.PI * 3.0f / 4.0f);
                    }
                }
            }
        }

        public override void Update(float dt)
        {
            Age += dt;
            base.Update(dt);
        }
    }
}
