namespace Crystal_Hunters
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Text part of an effect, drawn at a fixed scale of 1, so its size comes only from the font.
    /// </summary>
    public class EffectPartText : EffectPartBase
    {

        public string Text;
        private SpriteFont Font;

        public EffectPartText(Effect parent, SpriteFont font, string text)
            : base(parent)
        {
            Font = font;
            Text = text;
        }

        public EffectPartText(Effect parent, SpriteFont font, string text, int type)
            : base(parent, type)
        {
            Font = font;
            Text = text;
        }

        public override void Draw(SpriteBatch sb)
        {
            // Active is checked before Visible; if either is false, nothing is drawn.
            if (!Active)
                return;

            // don't draw this EffectPart if it
            // isn't set to be visible.
            if (!Visible)
                return;

            // Depth is passed as SpriteBatch's layerDepth so that
            // parts are drawn in an explicit order.
            sb.DrawString(
                Font,
                Text,
                Pos,
                CurColor.ToXnaColor(),
                Rot,
                Origin,
                1f,
                SpriteEffects.None,
                Depth);


        }
    }
}
