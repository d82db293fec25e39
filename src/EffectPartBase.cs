namespace Crystal_Hunters
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// A base class for EffectParts.
    /// 
    /// An effect is made up of a set of EffectParts.
    /// 
    /// These EffectParts are recycled once they "die", at which point
    /// their parent's ResetPart member is called.
    /// </summary>

    public class EffectPartBase : EffectPart
    {
        protected Effect m_Parent;
        public virtual Effect Parent
        {
            get { return m_Parent; }
        }

        // texture for this part
        public Texture2D Texture;

        // Origin within the texture.
        // Default is the texture's top-left corner.
        public Vector2 Origin;

        // Position for this part.
        public Vector2 Pos;

        // If the part needs to move around, this
        // is the velocity.
        public Vector2 Vel;

        // For virtual acceleration eye candy.
        public Vector2 Acc;

        // depth for this part, used when drawing.
        public float Depth;

        // dimensions for this part.
        public Vector2 Dim;

        // dimension velocity.
        // to make the part grow or shrink over its lifetime.
        public Vector2 DimVel;

        // dimension acceleration.
        public Vector2 DimAcc;

        // dimension max.
        public Vector2 DimMax;

        // dimension min.
        public Vector2 DimMin;

        // rotation.
        // in radians.
        public float Rot;

        // rotation velocity.
        // for spinning eye candy.
        public float RotVel;

        // ColorArray determines how this part changes
        // its color over time.
        public EffectColorArray ColorArray;

        // unless you need it, don't touch CurColor.
        // it gets automatically updated in Update.
        public EffectColor CurColor;

        // age is amount of time this part has lived.
        public float Age;

        // the max age is the length of time this part
        // should live. when a part reaches AgeMax, its
        // parent's ResetPart is called to "reset" it.
        public float AgeMax;

        // active determines whether the part is active or not.
        // the part will not move or update if it's not active.
        // this can be used temporarily to stop moving a
        // specific effectpart, or permanently if you want
        // to delete the effectpart.
        public bool Active;

        // visible determines whether the part is drawn or not.
        // you will still be able to move and update the effectpart
        // as long as it's active.
        public bool Visible;

        // type is a user-defined int to describe the type of part this is.
        // you can use the type to determine how part should act in its
        // part's reset function.
        public int Type;

        // reset count just counts how many times this part has been reset
        public int ResetCount;


        // default constructor
        public EffectPartBase(Effect parent)
        {
            Construct(parent, 0);
        }

        // construct with type
        public EffectPartBase(Effect parent, int type)
        {
            Construct(parent, type);
        }

        /// <summary>
        /// Defaults are set first so the parent's ResetPart can override them. The reset runs
        /// before the part is added to the parent's list, so any parent fields it reads must
        /// already be set. Pos and Acc keep their zero defaults unless the reset sets them.
        /// </summary>
        private void Construct(Effect parent, int type)
        {
            ColorArray = new EffectColorArray();

            m_Parent = parent;

            Texture = Game1.sprSinglePixel;

            Origin = new Vector2(0, 0);

            Active = true;
            Visible = true;

            Vel = new Vector2(0, 0);
            Dim = new Vector2(10, 10);
            DimVel = new Vector2(0, 0);
            DimAcc = new Vector2(0, 0);
            DimMax = new Vector2(1000, 1000); // large default
            DimMin = new Vector2(-1, -1);

            Age = 0;
            AgeMax = 1f;

            Depth = 1;

            Type = type;

            // reset resetcount
            ResetCount = 0;
            
            // "reset" the part before anything happens
            Parent.ResetPart(this);
            // ResetCount is 1 once construction finishes.
            ResetCount++;
        }

        public virtual void Update(float dt)
        {
            Age += dt;

            // reset
            if ( Age >= AgeMax )
            {
                // ResetPart must bring Age back below AgeMax, or it is called again every update.
                // Inactive parts still age, so past AgeMax they trigger ResetPart on each update.
                // The effects shown return at once for inactive parts.
                Parent.ResetPart(this);
                ResetCount++;
            }

            if (!Active)
                return;

            // move
            Vel += Acc * dt;
            // Velocity is updated before position, so acceleration takes effect on the same frame.
            Pos += Vel * dt;

            DimVel += DimAcc * dt;
            Dim += DimVel * dt;

            // constrain
            if (Dim.X > DimMax.X) Dim.X = DimMax.X;
            if (Dim.Y > DimMax.Y) Dim.Y = DimMax.Y;
            if (Dim.X < DimMin.X) Dim.X = DimMin.X;
            if (Dim.Y < DimMin.Y) Dim.Y = DimMin.Y;

            // rotate
            Rot += RotVel * dt;

            // get color via the color array
            CurColor = ColorArray.GetColor(Age / AgeMax);
        }

        public virtual void Draw(SpriteBatch sb)
        {

            //
            // draw
            //
            if (!Active)
                return;

            if (Texture == null)
                return;

            // don't draw this EffectPart if it
            // isn't set to be visible.
            if (!Visible)
                return;

            Vector2 ImgScale = new Vector2(0,0);
            Vector2 drawPos = new Vector2(0,0);

            // The scale turns the texture into Dim units. A 16-pixel texture with Dim 32 draws at
            // scale 2.
            ImgScale.X = Dim.X / Texture.Width;
            ImgScale.Y = Dim.Y / Texture.Height;

            drawPos.X = Pos.X;
            // The same 8-unit downward offset is applied by CrystalPickupEffect.Draw to its
            // crystal icon.
            drawPos.Y = Pos.Y + 8;

            // Depth is passed as SpriteBatch's layerDepth so that
            // parts are drawn in an explicit order.
            sb.Draw(
                Texture,
                drawPos,
                null,
                CurColor.ToXnaColor(),
                Rot,
                Origin,
                ImgScale,
                SpriteEffects.None,
                Depth);
        }
    }
}
