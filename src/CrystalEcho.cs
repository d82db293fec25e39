using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    public class CrystalEcho : EffectBase
    {
        private float duration;

        private float age;
        private bool dying;
        private int numActiveParticles;
        private static int name_count;


        public static CrystalEcho CreateEffect (string name, Vector2 p)
        {
            if (name == null)
            {
                name = "EchoEffect_" + name_count.ToString();
                name_count++;
                if (name_count > 100)
                    name_count = 0;
            }
            
            CrystalEcho echo = new CrystalEcho(name, p);
            EffectsManager.AddEffect (echo);
            return echo;
        }        
    

        public CrystalEcho (string name, Vector2 p) :
            base (name) // call parent constructor
        {
            this.age = 0.0f;
            this.duration = 0.5f;
            this.dying = false;
            this.Pos = p;


            numActiveParticles = 20;
            // Initialize all our particles.
            for (int i=0; i < numActiveParticles; i++)
            {
                EffectPartBase part = new EffectPartBase (this);
                if (Utility.Rand.Next(2) > 0)
                { // 1 in 2 chance
                    part.Texture = Game1.sprWake;
                    part.Origin = new Vector2(32f, 32f);                                  
                }
                else
                { // 1 in 2 chance
                    part.Texture = Game1.sprSpark;
                    part.Origin = new Vector2(16f, 16f);   
                }

                // setup color values over time - start with a pale blue, end transparent.            
                EffectColor c = new EffectColor();
                c.Set(Utility.RandFloat(0.5f, 0.75f), Utility.RandFloat(0.75f, 0.8f), 1.0f, 1.0f);
                part.ColorArray.AddColor(0.0f, c); // opaque
                c.a = 0.0f;
                part.ColorArray.AddColor(1.0f, c); // transparent

                m_Parts.Add (part); // add this particle to the ones we're in charge of.
            }

        }

        public override void ResetPart(EffectPart part)
        {
            // The particle has been reset.  
            // This is our chance to do a little math and source a little randomness 
            // so our little particle knows HOW to move.

            EffectPartBase particle = part as EffectPartBase;

            if (particle == null)
            {
                return;
            }

            if (particle.Active == false)
            {
                return;
            }

            if (dying)
            {
                particle.Active = false;
                numActiveParticles--;
                return;
            }

            int change = -5 + Utility.Rand.Next(5 + 5 + 1);
            particle.Rot = Utility.RandFloat(0, MathHelper.TwoPi);
            particle.RotVel = MathHelper.Pi * Utility.RandFloat(-1.0f, 1.0f);
            particle.Pos = new Vector2 (this.Pos.X + change, this.Pos.Y + change);
            particle.Dim.X = particle.Dim.Y = 0.0f;
            particle.DimVel.X = particle.DimVel.Y = Utility.RandFloat (30, 80);

            particle.AgeMax = Utility.RandFloat(1.0f, 2.0f);
            particle.Age = 0.0f;
        }

        public override void Update (float dt)
        {
            this.age += dt;
            if (this.age >= this.duration)
            {
                this.age = this.duration; 
                this.dying = true;
                if (numActiveParticles <= 0)
                {
                    m_RequestDelete = true;
                }
            }

            // Update my particles.
            base.Update (dt);
        }

        public override void Draw (SpriteBatch sb)
        {
            // switch to additive rendering mode
            sb.End();
            sb.Begin(SpriteSortMode.FrontToBack, BlendState.Additive, SamplerState.AnisotropicClamp, DepthStencilState.None, RasterizerState.CullNone);

            // Draw my particles.
            base.Draw(sb); // all objects in the sb batch use the additive rendering mode.

            sb.End();

            // reset to normal alpha-blending mode
            sb.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
        }

    }
}
