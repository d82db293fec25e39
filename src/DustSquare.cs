/*
 * A dust effect of 50 sprite parts scattered around the four edges of a square centred on a
 * position. CreateEffect builds one and registers it with EffectsManager, which replaces any
 * effect with the same name. Each part's constructor and each part's expiry call ResetPart.
 * ResetPart places the part on the next edge in turn with random motion, growth and spin, until
 * the effect's Age passes Dur. After that, parts switch off as they expire.
 */
namespace Crystal_Hunters
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Just an example derived effect called DustSquare
    /// </summary>
    public class DustSquare : EffectBase
    {
        public float Age;
        public float Dur; // duration

        public static DustSquare CreateEffect(string _name, Vector2 tileCenterPos, float duration)
        {
            DustSquare newEffect = new DustSquare(_name, tileCenterPos, duration);
            EffectsManager.AddEffect(newEffect);
            return newEffect;
        }

        /// <summary>
        /// Construct with name, position, and duration.
        /// </summary>
        /// <param name="_name"></param>
        /// <param name="tileCenterPos"></param>
        /// <param name="duration"></param>
        public DustSquare(string _name, Vector2 tileCenterPos, float duration)
            : base(_name)
        {
            // Pos, Dur, Age and Side are set before any parts are created, because each
            // EffectPartBase constructor immediately calls ResetPart on this effect.
            Pos = tileCenterPos;
            Dur = duration;

            Age = 0;

            Side = 0;

            // create parts
            int count = 50;

            for (int i = 0; i < count; i++)
            {
                EffectPartBase newPart = new EffectPartBase(this);

                // wait to add parts until after their constructor is called.
                newPart.Texture = Game1.sprDust;

                newPart.Origin = new Vector2(8, 8);

                // initialize the colors that we want to fade
                newPart.ColorArray.AddColor(0, 1, 1, 1, 1);
                newPart.ColorArray.AddColor(1, 1, 1, 1, 0);

                // add
                m_Parts.Add(newPart);
            }
        }

        public int Side;

        public override void ResetPart(EffectPart part)
        {
            EffectPartBase castpart = part as EffectPartBase;

            if (castpart == null)
                return;

            if (!castpart.Active)
                return;

            // Once the effect has lived past Dur, a part is switched off instead of respawned.
            // Inactive parts return early above, so they stay off.
            if (Age > Dur)
            {
                castpart.Active = false;
                return;
            }

            castpart.Age = 0;
            castpart.AgeMax = Utility.RandFloat(1.0f, 3.0f);

            float randX = Utility.RandFloat(-5.0f, 5.0f);
            float randY = Utility.RandFloat(-5.0f, 5.0f);

            // Sides 0 and 2 fix Y 16 above or below Pos, and sides 1 and 3 fix X 16 right or left.
            // The free axis is random within 16, plus up to 5 of jitter on both axes. For example,
            // Pos (100, 100), Side 1 and randX 2 give X 118.
            castpart.Pos.X = Pos.X +
                ((Side == 1) ? 16 : (Side == 3) ? -16 : Utility.RandFloat(-16, 16)) + randX;
            castpart.Pos.Y = Pos.Y +
                ((Side == 0) ? -16 : (Side == 2) ? 16 : Utility.RandFloat(-16, 16)) + randY;
                
            // Side cycles through 0 to 3, so consecutive resets spread the parts over all four
            // edges.
            Side++;
            if (Side >= 4)
                Side = 0;

            castpart.Vel.X = Utility.RandFloat(-1, 20);
            castpart.Vel.Y = Utility.RandFloat(-5, -1);

            // Size starts at zero and grows by 10 to 32 units per second until DimMax caps it at
            // 32.
            castpart.Dim = new Vector2(0, 0);
            float growth = Utility.RandFloat(10, 32);
            castpart.DimVel = new Vector2(growth, growth);
            castpart.DimMax = new Vector2(32, 32);

            castpart.Rot = Utility.RandFloat(0.0f, MathHelper.TwoPi);
            castpart.RotVel = Utility.RandFloat(
                -0.3f * 3.141593f,
                0.3f * 3.141593f);
        }

        public override void Update(float dt)
        {
            // Age counts the effect's whole lifetime in the same seconds the parts use, which is
            // what ResetPart compares against Dur.
            Age += dt;

            base.Update(dt);
        }


    }
}
