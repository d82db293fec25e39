/*
 * Shows a dialogue box that grows into place at the bottom-left of the screen, then types two
 * lines of text into it over a set duration. Update first drives the frame part's position, size
 * and fade from that part's age. Once the age passes AgeMax, Update reveals the text parts and
 * advances one character count shared by both lines. Reuse swaps new lines into an open bubble,
 * ForceComplete jumps to the fully typed state, and IsComplete reports when typing has finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    public class WordBubble : EffectBase
    {
        string line1;
        string line2;

        bool bTextStarted;
        float duration;
        float age;
        bool complete;
        
        EffectPartBase framePart;
        Vector2 frameStartPos;
        Vector2 frameEndPos;
        Vector2 frameStartDim;
        Vector2 frameEndDim;
        EffectPartText line1Part;
        EffectPartText line2Part;

        /// <summary>
        /// Suffix counter for auto names; wraps after 100.
        /// </summary>
        public static int name_count = 0;
        public static int s_name_count = 0;

        public static WordBubble CreateEffect(string name, string l1, string l2, float dur)
        {
            if (name == null)
            {
                name = "WordBubble_" + name_count.ToString();
                name_count++;
                if (name_count > 100)
                    name_count = 0;
            }
            WordBubble o = new WordBubble(name, l1, l2, dur);
            EffectsManager.AddEffect(o);
            return o;
        }

        public WordBubble(string name, string l1, string l2, float dur)
            : base(name)
        {
            bTextStarted = false;
            age = 0;
            duration = dur;
            line1 = l1;
            line2 = l2;
            complete = false;

            framePart = new EffectPartBase(this);
            framePart.Texture = Game1.sprWordBubbleFrame;
            framePart.Origin = new Vector2(300, 75);
            // Alpha keys of 0 and 1 fade the frame in over its 0.5-second AgeMax.
            framePart.ColorArray.AddColor(0.0f, 1.0f, 1.0f, 1.0f, 0);
            framePart.ColorArray.AddColor(1.0f, 1.0f, 1.0f, 1.0f, 1);
            framePart.Depth = 0.6f;
            framePart.AgeMax = 0.5f;
            m_Parts.Add(framePart);
            float offset = 20;
            // With offset 20 and origin (300, 75), the frame slides from x 560 to 320 and from 50
            // to 95 pixels above the screen bottom, while growing from zero to 600 by 150.
            frameStartPos = new Vector2(offset + (framePart.Origin.X * 1.8f), Game1.ScreenRect.Height - offset - 30);
            frameEndPos = new Vector2(offset + (framePart.Origin.X), Game1.ScreenRect.Height - offset - (framePart.Origin.Y));
            frameStartDim = new Vector2(0, 0);

            frameEndDim = new Vector2(framePart.Origin.X * 2.0f, framePart.Origin.Y * 2.0f);

            line1Part = new EffectPartText(this, Game1.fontWordBubble, "", 1);
            line1Part.Pos = new Vector2(frameEndPos.X - framePart.Origin.X + 20.0f, frameEndPos.Y - framePart.Origin.Y + 20.0f);
            line1Part.ColorArray.AddColor(0.0f, 1.0f, 1.0f, 1.0f, 1);
            line1Part.Visible = false;
            line1Part.Depth = 0.7f;
            m_Parts.Add(line1Part);

            line2Part = new EffectPartText(this, Game1.fontWordBubble, "", 2);
            line2Part.Pos = new Vector2(frameEndPos.X - framePart.Origin.X + 20.0f, frameEndPos.Y - framePart.Origin.Y + 60.0f);
            line2Part.ColorArray.AddColor(0.0f, 1.0f, 1.0f, 1.0f, 1);
            line2Part.Visible = false;
            line2Part.Depth = 0.7f;
            m_Parts.Add(line2Part);            
        }

        public override void ResetPart(EffectPart part)
        {
            EffectPartBase p = part as EffectPartBase;
        }

        public override void Update(float dt)
        {
            // Once the frame is fully grown its age is pinned at AgeMax, which keeps ratioAge at 1
            // and the frame at its end position and size.
            if (framePart.Age > framePart.AgeMax)
            {
                framePart.Age = framePart.AgeMax;
                bTextStarted = true;
                line1Part.Visible = true;
                line2Part.Visible = true;
            }


            //Go through transitioning
            float ratioAge = (framePart.Age / framePart.AgeMax);
            Vector2 DeltaP = frameEndPos - frameStartPos;
            Vector2 DeltaD = frameEndDim - frameStartDim;
            framePart.Pos = frameStartPos + (DeltaP * ratioAge);
            framePart.Dim = frameStartDim + (DeltaD * ratioAge);

            if (bTextStarted)
            {
                age += dt;
                // Clamping age makes ratio exactly 1 at the end, so every character is shown and
                // complete is set.
                if (age > duration)
                {
                    age = duration;
                    complete = true;
                }

                //Time to transition
                float ratio = age / duration;

                //Compute lengths
                int line1Size = line1.Length;
                int line2Size = line2.Length;
                int totalSize = line1Size + line2Size;
                int count = (int)((totalSize) * ratio);

                //Compute substrings
                line1Part.Text = line1;
                int line1Count = count < line1Size ? count : line1Size;
                int line2Count = count > line1Size ? count - line1Size : 0;

                if (line1Count > line1Size)
                    line1Count = line1Size;

                if (line2Count > line2Size)
                    line2Count = line2Size;

                // Both lines must be non-null, since their lengths and substrings are taken every
                // frame.
                line1Part.Text = line1.Substring(0, line1Count);
                line2Part.Text = line2.Substring(0, line2Count);
            }

            base.Update(dt);
        }

        /// <summary>
        /// Restarts typing from zero with the new text; bTextStarted and the frame's pinned age are
        /// left as they are, so an open bubble stays open and types the new lines at once.
        /// </summary>
        public void Reuse(string l1, string l2, float dur)
        {
            //Reset everything and set reusable stuff
            //Assumes framePart has already gone through age, visibility was reset, and everything was set correctly
            line1 = l1;
            line2 = l2;
            age = 0;
            duration = dur;
            complete = false;
        }

        public bool IsComplete()
        {
            return complete;
        }

        public void ForceComplete()
        {
            // Pins the frame and text timers at their ends; the next Update shows both lines in
            // full.
            framePart.Age = framePart.AgeMax;
            bTextStarted = true;
            age = duration;
            complete = true;
        }

        public override void Draw(SpriteBatch sb)
        {
            base.Draw(sb);
            // Drawn at a fixed screen point with layer depth 0.71, just above the text parts' 0.7.
            sb.Draw(Game1.sprGramps, new Vector2(530, 350), null, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0.71f);
        }
    }
}
