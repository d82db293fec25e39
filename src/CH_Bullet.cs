using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Crystal_Hunters
{
    class CH_Bullet : CH_Object
    {
        private Actor myParent;
        private Direction myDirection;

        public CH_Bullet(AnimSet animations, Vector2 position, int width, int height, string name, Color color, Actor parent, Direction dir)
            : base(animations, position, width, height, name, color)
        {
            type = CH_Type.Bullet;
            this.myParent = parent;
            this.myDirection = dir;

            switch (dir)
            {
                case Direction.Up:
                    this.Velocity.Y = -1;
                    break;

                case Direction.Down:
                    this.Velocity.Y = 1;
                    break;

                case Direction.Left:
                    this.Velocity.X = -1;
                    break;

                case Direction.Right:
                    this.Velocity.X = 1;
                    break;

            }
            LayerDepth = 0.5f;
            Speed = 10.0f;

            LockOnCenterNode();
        }

        public override void Update(GameTime gametime)
        {
           
            // Updates our position.
            Position += Velocity * (Speed * GameManager.TimeModifier);
               
            // Sets the collision rectangle that we use to process collisions.
            this.CollisionRect = new Rectangle((int)Position.X, (int)Position.Y, width, height);
            // This is going to check OUR box against all the other boxes that are enabled in the game.
            GameManager.ObjectManager.CheckCollision(this);

            //collide with any intersecting tiles
            if(this.CheckTileCollision())
            {
                this.Kill();
                CrystalShatter.CreateEffect(null, CenterPoint);
            }            

            // Resets our box based on the new position we've just processed.
            this.CollisionRect = new Rectangle((int)Position.X, (int)Position.Y, width, height);

            this.ConstrainToMap();
        }

        public override void Draw(SpriteBatch SB, float alpha)
        {
            // nothing special happens here - just call the base class's version of this method.
            base.Draw(SB, alpha);
        }

        // Determines if an actor is collidable or not.  
        // In this case, our bullet can collide with everything but the player.
        public override bool IsCollidable(Actor toCheck)
        {
            if (toCheck.type == CH_Type.Player)
                return false;
            return true;
        }

        // This section determines what happens when our box interacts with another box.
        public override bool CollisionReaction(Actor collidingActor)
        {
            bool overridden = false;
            if (collidingActor == myParent)
            {
                return overridden;
            }
            if (collidingActor.type == CH_Type.LockedDoor)
            {
                CH_LockedDoor temp = (CH_LockedDoor)collidingActor;
                if (temp.IsEnabled())
                {
                    overridden = true;
                }
            }
            if (collidingActor != myParent
                && collidingActor.type != CH_Type.PressureSwitch
                && collidingActor.type != CH_Type.OneHitSwitch
                && collidingActor.type != CH_Type.ShortWall
                && collidingActor.type != CH_Type.LevelEnd
                && collidingActor.type != CH_Type.SavePanel && collidingActor.bIsCollidable && !overridden)
            {
                Kill();
                CrystalShatter.CreateEffect(null, this.CenterPoint);
                overridden = true;
                bIsActive = false;
            }
            else if (collidingActor == this)
            {
                return base.CollisionReaction(collidingActor);
            }
            return overridden;
        }

        public override void Kill()
        {
            base.Kill();
        }

    }
}
