/*
 * Shows a defender appearing at a point as ten outline sprites. Each respawns slightly off the
 * centre and drifts back toward it while shrinking and fading in. Draw renders the parts
 * additively between End/Begin pairs and returns the batch to AlphaBlend. Update adds nothing to
 * the base class, so the effect's lifetime is whatever EffectBase gives it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    public class DefenderSpawnEffect : EffectBase
    {
        /// <summary>
        /// Wraps after 100, so names DefenderSpawnEffect_0 to DefenderSpawnEffect_100 are reused.
        /// </summary>
        private static int name_count = 0;
        public static DefenderSpawnEffect CreateEffect(string name, Vector2 p)
        {
            if (name == null)
            {
                name = "DefenderSpawnEffect_" + name_count.ToString();
                name_count++;
                if (name_count > 100)
                {
                    name_count = 0;
                }
            }
            DefenderSpawnEffect myEff = new DefenderSpawnEffect(name, p);
            EffectsManager.AddEffect(myEff);
            return myEff;
        }
        public DefenderSpawnEffect(string name, Vector2 p)
            : base(name)
        {
            Pos = p;
            int numPart = 10;
            for (int i = 0; i < numPart; i++)
            {
                EffectPartBase sprPart = new EffectPartBase(this);
                sprPart.Texture = Game1.sprDefenderOutline;
                sprPart.Origin = new Vector2(16.0f, 16.0f);
                EffectColor col;
                col = new EffectColor();
                // Alpha is 0 at the first color key and 1 at the last, so each outline fades in
                // over its life.
                col.Set(Utility.RandFloat(0.5f, 1.0f), Utility.RandFloat(0.75f, 0.8f), 0.0f, 0.0f);
                sprPart.ColorArray.AddColor(0.0f, col);
                col.a = 1.0f;
                sprPart.ColorArray.AddColor(1.0f, col);
                // Reads AgeMax before ResetPart has set it, so the spread uses the part's default
                // maximum.
                sprPart.Age = Utility.RandFloat(0.0f, sprPart.AgeMax);
                m_Parts.Add(sprPart);
            }
        }
        public override void ResetPart(EffectPart part)
        {
            EffectPartBase myPart = part as EffectPartBase;
            if (myPart == null) { return; }
            // Offset of up to 10 on each axis. Negating it for the velocity points each part back
            // toward Pos; for example, offset (6, -4) gives velocity (-6, 4).
            Vector2 offPos = new Vector2(Utility.RandFloat(-10.0f, 10.0f), Utility.RandFloat(-10.0f, 10.0f));
            myPart.Pos = Pos + offPos;
            myPart.Vel = offPos*-1.0f;
            // Starts at 40 and shrinks, held at the 32 floor, which matches the 16,16 origin of a
            // 32-pixel sprite.
            myPart.Dim.X = myPart.Dim.Y = 40.0f;
            myPart.DimVel.X = myPart.DimVel.Y = -10.0f;
            myPart.DimMin.X = myPart.DimMin.Y = 32.0f;
            myPart.AgeMax = 1.0f;
            myPart.Age = 0.0f;
        }
        public override void Update(float dt)
        {
            base.Update(dt);
        }
        public override void Draw(SpriteBatch sb)
        {
            sb.End();
            sb.Begin(SpriteSortMode.BackToFront, BlendState.Additive, SamplerState.AnisotropicClamp, DepthStencilState.None, RasterizerState.CullNone);
            base.Draw(sb);
            sb.End();
            sb.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
        }
    }
}
