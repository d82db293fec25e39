/*
 * Builds a one-shot lightning effect between two points. It makes a jagged chain of core segments,
 * three drifting branch copies and three sparks per segment, and a full-screen flash part typed
 * 9991, then registers the effect with EffectsManager. Once dying is set, ResetPart retires each
 * part instead of restarting it and counts down numActiveParticles. Update requests deletion when
 * that count reaches zero. Draw swaps the caller's SpriteBatch into additive blending for the
 * effect and then reopens it with alpha blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    public class LightningBeam : EffectBase
    {
        // purpose of this class is to make a stylized beam of lightning between two points
        private Vector2 StartPos;
        private Vector2 EndPos;
        private float age;
        private bool dying;
        /// <summary>
        /// Starts as the total part count; ResetPart lowers it by one for each part retired while
        /// dying.
        /// </summary>
        private int numActiveParticles;
        /// <summary>
        /// A null name gets an automatic name; the counter wraps after 10, so names run _0 to _10
        /// and then repeat. For example, count 10 gives _10, the count becomes 11 and is reset to
        /// 0.
        /// </summary>
        public static LightningBeam CreateEffect(string _name, Vector2 start, Vector2 end)
        {

            if (_name == null)
            {
                _name = "LightningBeam_" + LightningBeam.name_count.ToString();
                LightningBeam.name_count++;
                if (LightningBeam.name_count > LightningBeam.max_name_count)
                    LightningBeam.name_count = 0;
            }
            LightningBeam lb = new LightningBeam(_name, start, end);
            EffectsManager.AddEffect(lb);

            return lb;
        }
        public LightningBeam(string _name, Vector2 start, Vector2 end) : base(_name) 
        {
            StartPos = start; 
            EndPos = end;

            age = 0.0f;
            dying = false;

            Vector2 delta = EndPos - StartPos;
            float distance = delta.Length();
            delta.Normalize();

            float chunkLength = 32;
            // Points are spaced about 32 px apart, plus both endpoints. For a distance of 100: 3 +
            // 2 = 5 points, spaced 100 / 4 = 25 px apart.
            int numChunks = (int)(distance / chunkLength) + 2;

            float deltaChunk = distance / (numChunks - 1);
            float varianceLimit = 20;

            // core white line particles
            for (int i = 0; i < numChunks; i++)
            {
                EffectPartBase newp = new EffectPartBase(this, 0);
                newp.Texture = Game1.sprLightningBeam;
                newp.Origin = new Vector2(0, 4);
                newp.ColorArray.AddColor(0, 1, 1, 1, 1);
                newp.ColorArray.AddColor(.1f, 1, 1, 1, 0);
                newp.ColorArray.AddColor(.2f, 1, 1, 1, 1);
                newp.ColorArray.AddColor(.4f, 1, 1, 1, .2f);
                newp.ColorArray.AddColor(.5f, 1, 1, 1, .8f);
                newp.ColorArray.AddColor(.8f, 1, 1, 1, .1f);
                newp.ColorArray.AddColor(1, 1, 1, 1, 0);

                // moving it along
                float dist = deltaChunk * i;
                Vector2 pos = StartPos + delta * dist;
                newp.Pos = pos;
                // The two endpoints stay exact; interior points are jittered up to 20 px on each
                // axis.
                if (i > 0 && i < numChunks-1)
                {
                    Vector2 variance = new Vector2(Utility.RandFloat(-varianceLimit, varianceLimit), Utility.RandFloat(-varianceLimit, varianceLimit));
                    newp.Pos += variance;
                }

                m_Parts.Add(newp);
            }
            // Turns each point into a segment reaching the next point: width is the gap, height is
            // 8, and origin (0,4) centres the 8 px height on the point.
            for (int i = 1; i < m_Parts.Count; i++)
            {
                EffectPartBase newp = (EffectPartBase)m_Parts[i - 1];
                EffectPartBase currp = (EffectPartBase)m_Parts[i];
                Vector2 d = currp.Pos - newp.Pos;
                float l = d.Length();
                d.Normalize();
                float cos_theta = Vector2.Dot(d, Vector2.UnitX);
                float sin_theta = Vector2.Dot(d, Vector2.UnitY);
                // Asin gives -π/2..π/2. A negative x component mirrors it to π - angle, so
                // direction (-1,0) gives π rather than 0.
                float rot_theta = (float)Math.Asin(sin_theta); // the angle between our spot and x axis
                // the above always returns an angle between -90 and 90
                // we need to determine if this is in the upper quadrant or not,
                // and adjust by flipping.
                if (cos_theta < 0) // the x component is negative, therefore we are in the upper quadrant
                    rot_theta = (float)Math.PI - rot_theta;
                newp.Rot = rot_theta;

                newp.Dim.X = l;
                newp.Dim.Y = 8;
            }
            // remove the last member that attempted to form a ray across the entire dist.
            m_Parts.RemoveAt(m_Parts.Count - 1);

            // Count fixed before copying, so the branch and spark loops copy only core segments,
            // never their own additions.
            int allPartsCount = m_Parts.Count;

            // the rays of lightning that branch out. Implemented as thinner and longer lightning particles
            int numBranchesPerParticle = 3;
            for (int j = 0; j < numBranchesPerParticle; j++)
            {
                for (int i = 0; i < allPartsCount; i++)
                {
                    EffectPartBase tocopy = (EffectPartBase)m_Parts[i];
                    EffectPartBase newp = new EffectPartBase(this, 0);
                    newp.Texture = tocopy.Texture;
                    newp.Origin = tocopy.Origin;
                    newp.ColorArray = tocopy.ColorArray;
                    newp.Pos.X = tocopy.Pos.X;
                    newp.Pos.Y = tocopy.Pos.Y;
                    // Rand.Next excludes its upper bound, so thickness is 8 to 11 and acceleration
                    // -10 to 9.
                    newp.Dim.Y = Utility.Rand.Next(8, 12);
                    newp.Dim.X = tocopy.Dim.X;
                    newp.DimVel.Y = Utility.RandFloat(-2, 6);
                    newp.Rot = tocopy.Rot;
                    newp.RotVel = Utility.RandFloat(-.2f, .2f);
                    newp.Acc.X = Utility.Rand.Next(-10, 10);
                    newp.Acc.Y = Utility.Rand.Next(-10, 10);
                    m_Parts.Add(newp);
                }
            }
            // the little spark sphere things that orbit the core lightning particles
            int numSparksPerParticle = 3;
            for (int i = 0; i < allPartsCount; i++)
            {
                EffectPartBase tocopy = (EffectPartBase)m_Parts[i];
                for (int j = 0; j < numSparksPerParticle; j++)
                {
                    EffectPartBase newp = new EffectPartBase(this, 0);
                    newp.Texture = Game1.sprElectricSpark;
                    newp.Origin = new Vector2(16, 16);
                    newp.ColorArray = tocopy.ColorArray;
                    // Sparks start within -3..2 px of the segment start, centred by origin
                    // (16,16).
                    newp.Pos.X = tocopy.Pos.X + Utility.Rand.Next(-3, 3);
                    newp.Pos.Y = tocopy.Pos.Y + Utility.Rand.Next(-3, 3);
                    newp.Dim.X = newp.Dim.Y = Utility.Rand.Next(8, 12);
                    newp.DimVel.X = newp.DimVel.Y = Utility.RandFloat(2, 6);
                    newp.RotVel = Utility.RandFloat(.1f, 1);
                    newp.Acc.X = Utility.Rand.Next(-5, 5);
                    newp.Acc.Y = Utility.Rand.Next(-5, 3);
                    m_Parts.Add(newp);
                }
            }
            // simulating nonopaque bg
            EffectPartBase teal_bg = new EffectPartBase(this, 9991);
            teal_bg.Texture = Game1.sprSinglePixel;
            teal_bg.Origin = new Vector2(0, 0);
            teal_bg.ColorArray.AddColor(0, 1, 1, 1, 0.4f);
            teal_bg.ColorArray.AddColor(.1f, 1, 1, 1, .6f);
            teal_bg.ColorArray.AddColor(1 , 0, 1, 1, 0);
            teal_bg.Pos = Vector2.Zero;
            teal_bg.Dim = new Vector2(Game1.ScreenRect.Width, Game1.ScreenRect.Height);
            m_Parts.Add(teal_bg);

            numActiveParticles = m_Parts.Count;
        }
        public override void ResetPart(EffectPart part) 
        {
            EffectPartBase epb = part as EffectPartBase;
            if (epb == null) return;
            // Inactive parts are skipped, so each part lowers numActiveParticles only once.
            if (!epb.Active) return;

            if (dying)
            {
                epb.Active = false;
                numActiveParticles--;
                return;
            }

            float maxage = 1.0f;
            epb.Age = 0;
            if (epb.Type == 9991)
            {
                epb.AgeMax = 1f;
                return;
            }
            // Other parts get a random lifetime of 0.5 to 1.5 times maxage.
            epb.AgeMax = Utility.RandFloat(maxage * 0.5f, maxage * 1.5f);
        }

        public override void Update(float dt) 
        {
            base.Update(dt);
            age += dt;
            // age starts at 0, so after adding dt this holds on the first call. dying is therefore
            // set on the first Update, and every later reset retires the part.
            if (age >= dt)
            {
                age = dt;
                dying = true;
            }
            if (numActiveParticles <= 0)
                m_RequestDelete = true;
        }

        public override void Draw(SpriteBatch sb) 
        {
            // Requires the caller's batch to be open. Afterwards it is reopened with only
            // FrontToBack and AlphaBlend, not the caller's other Begin settings.
            sb.End();
            sb.Begin(SpriteSortMode.FrontToBack, BlendState.Additive, SamplerState.AnisotropicClamp, DepthStencilState.None, RasterizerState.CullNone);
            base.Draw(sb);
            sb.End();
            sb.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
        }

        /// <summary>
        /// Counter for automatic names, shared by all beams.
        /// </summary>
        private static int name_count = 0;
        private static int max_name_count = 10;
    }
}
