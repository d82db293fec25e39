/*
 * Bursts dust from the edges of a door tile and flashes a few spinning sparks at its centre. Fifty
 * dust parts and five type-1 spark parts share one ResetPart. Sparks respawn at the centre and
 * grow; dust respawns on one tile edge, moves outward and slows. The Side field rotates through
 * the four edges on each dust reset. Age grows in Update, and once it passes Dur any part due for
 * reset is switched off. With the default Dur of 0, that happens as soon as time has advanced,
 * unless a caller raises the public Dur.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    public class DoorOpenEffect : EffectBase
    {
        private static int name_count = 0;
        /// <summary>
        /// Names wrap after 4, giving only five distinct names, DoorOpenEffect_0 to
        /// DoorOpenEffect_4.
        /// </summary>
        private static int max_name_count = 4;
        public float Age;
        public float Dur;
        //side of door: 0=TOP 1=RIGHT 2=BOTTOM 3=LEFT
        public int Side;
        public static DoorOpenEffect CreateEffect(string _name, Vector2 tileCenterPos)
        {
            if (_name == null)
            {
                _name = "DoorOpenEffect_" + name_count.ToString();
                name_count++;
                if (name_count > max_name_count)
                {
                    name_count = 0;
                }
            }
            DoorOpenEffect myEff = new DoorOpenEffect(_name, tileCenterPos);
            EffectsManager.AddEffect(myEff);
            return myEff;
        }
        public DoorOpenEffect(string _name, Vector2 tileCenterPos)
            : base(_name)
        {
            Pos = tileCenterPos;
            Dur = 0.0f;
            Age = 0.0f;
            Side = 0;
            int numPart = 50;
            for (int i = 0; i < numPart; i++)
            {
                EffectPartBase sprPart = new EffectPartBase(this);
                sprPart.Texture = Game1.sprDustBright;
                sprPart.Origin = new Vector2(8.0f, 8.0f);
                // Dust fades in quickly, to 0.8 alpha by 5% of its life, then fades to 0 by the
                // end.
                sprPart.ColorArray.AddColor(0.0f, 1.0f, 1.0f, 1.0f, 0.0f);
                sprPart.ColorArray.AddColor(0.05f, 1.0f, 1.0f, 1.0f, 0.8f);
                sprPart.ColorArray.AddColor(0.5f, 1.0f, 1.0f, 1.0f, 0.3f);
                sprPart.ColorArray.AddColor(1.0f, 1.0f, 1.0f, 1.0f, 0.0f);
                m_Parts.Add(sprPart);
            }
            int numStarPart = 5;
            numPart += numStarPart;
            for (int i = 0; i < numStarPart; i++)
            {
                // The second constructor argument tags these parts as type 1, which ResetPart
                // checks to tell sparks from dust.
                EffectPartBase sprPart = new EffectPartBase(this, 1);
                sprPart.Texture = Game1.sprSpark;
                sprPart.Origin = new Vector2(16.0f, 16.0f);
                sprPart.ColorArray.AddColor(0.0f, 1.0f, 1.0f, 1.0f, 1.0f);
                sprPart.ColorArray.AddColor(0.7f, 1.0f, 1.0f, 1.0f, 0.5f);
                sprPart.ColorArray.AddColor(1.0f, 1.0f, 1.0f, 1.0f, 0.0f);
                m_Parts.Add(sprPart);
            }
        }
        public override void ResetPart(EffectPart part)
        {
            EffectPartBase myPart = part as EffectPartBase;
            if (myPart == null) { return; }
            if (!myPart.Active) { return; }
            if (Age > Dur)
            {
                myPart.Active = false;
                return;
            }
            // Sparks stay put at the tile centre, grow at 100–200 per unit of dimension velocity,
            // and spin slowly either way.
            if (myPart.Type == 1)
            {
                myPart.Age = 0.0f;
                myPart.AgeMax = 0.4f;
                myPart.Pos = Pos;
                myPart.Vel = myPart.Acc = new Vector2(0.0f, 0.0f);
                myPart.Dim = new Vector2(16.0f, 16.0f);
                myPart.DimVel.X = myPart.DimVel.Y = Utility.RandFloat(100.0f, 200.0f);
                myPart.Rot = 0.0f;
                myPart.RotVel = Utility.RandFloat(-1.0f, 1.0f);
                return;
            }
            myPart.Age = 0.0f;
            myPart.AgeMax = Utility.RandFloat(1.0f, 3.0f);
            float randOffsetX = Utility.RandFloat(-5.0f, 5.0f);
            float randOffsetY = Utility.RandFloat(-5.0f, 5.0f);
            // Side 1 or 3 pins X to the right or left edge (+16 / -16); otherwise X is random
            // across the tile. For example, Side 0 gives Y = -16 with a random X. The ±5 jitter
            // then keeps each coordinate off zero on the pinned axis.
            myPart.Pos.X = (Side == 1 ? 16.0f : (Side == 3 ? -16.0f : Utility.RandFloat(-16.0f, 16.0f))) + randOffsetX;
            myPart.Pos.Y = (Side == 0 ? -16.0f : (Side == 2 ? 16.0f : Utility.RandFloat(-16.0f, 16.0f))) + randOffsetY;
            // Successive dust resets cycle top, right, bottom, left, spreading the burst evenly
            // around the door.
            Side++;
            if (Side >= 4)
            {
                Side = 0;
            }
            // The velocity is taken from the local offset before Pos is added, so it points
            // outward from the tile centre. Because one coordinate is at least 11 from zero,
            // Normalize never sees a zero vector.
            myPart.Vel = myPart.Pos;
            myPart.Vel.Normalize();
            myPart.Vel *= 30.0f;
            // Acceleration opposes the velocity at 0.8 times its size, so the dust decelerates
            // after its outward burst.
            myPart.Acc = myPart.Vel * (-0.8f);
            myPart.Pos += Pos;
            myPart.Dim = new Vector2(10.0f, 10.0f);
            float dimVel = Utility.RandFloat(5.0f, 50.0f);
            myPart.DimVel = new Vector2(dimVel, dimVel);
            myPart.DimMax = new Vector2(32.0f, 32.0f);
            myPart.Rot = Utility.RandFloat(0.0f, MathHelper.TwoPi);
            myPart.RotVel = Utility.RandFloat(MathHelper.PiOver4, 3.0f * MathHelper.PiOver4);
        }
        public override void Update(float dt)
        {
            Age += dt;
            base.Update(dt);
        }
    }
}
