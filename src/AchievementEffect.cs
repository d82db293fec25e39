/*
 * Builds an on-screen achievement banner from three effect parts: a frame, the given image and the
 * given text, each with its own fade keyframes. CreateEffect names the effect if needed and
 * registers it with EffectsManager. Update sets the dying flag once age reaches duration; after
 * that ResetPart switches each part off instead of restarting it and counts it down, and Update
 * requests deletion once the count reaches zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Crystal_Hunters
{
    public class AchievementEffect : EffectBase
    {
        private Texture2D m_image;
        private string m_text;
        private float duration;
        private float age;
        bool dying;
        /// <summary>
        /// Counter for generated names. It wraps to 0 only after passing 100, so names run from
        /// "_0" to "_100" and then repeat.
        /// </summary>
        public static int name_count = 0;
        public static int s_name_count = 0;

        /// <summary>
        /// Starts at 3 to match the three parts added in the constructor, and drops by one for each
        /// part switched off while dying.
        /// </summary>
        private int numActiveParticles;

        public static AchievementEffect CreateEffect(string name, Texture2D image, string text)
        {
            if (name == null)
            {
                name = "AchievementEffect_" + name_count.ToString();
                name_count++;
                if (name_count > 100)
                {
                    name_count = 0;
                }
            }

            AchievementEffect ef = new AchievementEffect(name, image, text);
            EffectsManager.AddEffect(ef);
            return ef;
        }

        public AchievementEffect(string name, Texture2D image, string text): base(name)
        {
            this.age = 0;
            // A duration of 0 means the first Update already finds age >= duration and sets dying,
            // so each part is switched off at its next reset rather than looping.
            this.duration = 0;
            this.dying = false;

            this.m_image = image;
            this.m_text = text;

            this.numActiveParticles = 3;

            EffectPartBase p = new EffectPartBase(this);
            p.Texture = Game1.sprAchievementFrame;
            p.Origin = new Vector2(0, 50);
            // Keys at 0, 0.2, 0.8 and 1 fade the frame in, hold it, then fade it out; the image
            // and text start their fade-in later, at 0.2 and 0.1.
            p.ColorArray.AddColor(0.00f, 1, 1, 1, 0);
            p.ColorArray.AddColor(0.20f, 1, 1, 1, 1);
            p.ColorArray.AddColor(0.80f, 1, 1, 1, 1);
            p.ColorArray.AddColor(1.00f, 1, 1, 1, 0);
            p.Depth = 0.999f;
            m_Parts.Add(p);

            p = new EffectPartBase(this, 1);
            p.Texture = image;
            p.Origin = new Vector2(0, 32);
            p.ColorArray.AddColor(0.20f, 1, 1, 1, 0);
            p.ColorArray.AddColor(0.30f, 1, 1, 1, 1);
            p.ColorArray.AddColor(0.80f, 1, 1, 1, 1);
            p.ColorArray.AddColor(1.00f, 1, 1, 1, 0);
            p.Depth = 0.9999f;
            m_Parts.Add(p);

            Vector2 size = Game1.fontAchievement.MeasureString(text);
            EffectColor c;
            c = new EffectColor();
            c.Set(156, 102, 194, 255);
            EffectPartText p2 = new EffectPartText(this, Game1.fontAchievement, text, 2);
            p2.Origin = new Vector2(size.X*0.5f, size.Y*0.5f);
            p2.ColorArray.AddColor(0.10f, c.r, c.g, c.b, 0);
            p2.ColorArray.AddColor(0.30f, c.r, c.g, c.b, 1);
            p2.ColorArray.AddColor(0.80f, c.r, c.g, c.b, 1);
            p2.ColorArray.AddColor(1.00f, c.r, c.g, c.b, 0);
            m_Parts.Add(p2);
        }
        
        public override void ResetPart(EffectPart part)
        {
            EffectPartBase p = part as EffectPartBase;
            if (p == null)
            {
                return;
            }

            if (!p.Active)
                return;

            // Once dying, a part that reaches reset is switched off and counted out instead of
            // restarted; parts already inactive return above and are never counted twice.
            if (this.dying)
            {
                p.Active = false;
                numActiveParticles--;
                return;
            }

            p.Vel = new Vector2(0,0);

            if (p.Type == 0)
            {
                // The frame's left edge sits at x 500, and with origin y 50 its 100-high span is
                // centred on y 550. Its height grows from 0 at 200 per dt unit and stops at 100
                // after 0.5.
                p.Pos = new Vector2(500, 550);
                p.Dim.X = 300;
                p.Dim.Y = 0;
                p.DimVel.Y = 200;
                p.DimMax.Y = 100;
            }
            else if (p.Type == 1)
            {
                p.Pos = new Vector2(530, 550);
                p.Dim.X = 64;
                p.Dim.Y = 64;
            }
            else if (p.Type == 2)
            {
                p.Pos = new Vector2(682, 550);
            }

            p.Age = 0;
            p.AgeMax = 5.0f;
        }
        
        public override void Update(float dt)
        {
            age += dt;
            // The first pass here only sets dying; deletion is requested on a later pass, once
            // every part has been switched off.
            if (age >= this.duration)
            {
                age = this.duration;
                
                if (!this.dying)
                {
                    dying = true;
                }
                else if (dying && numActiveParticles <= 0)
                {
                    this.m_RequestDelete = true;
                }  
            }

            base.Update(dt);
        }
    }
}
