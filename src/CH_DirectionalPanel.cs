/*
 * A one-way panel. The constructor turns the direction number into a facing, a matching animation
 * and a test coordinate on one edge of the panel. IsCollidable compares each actor's center and
 * velocity against that coordinate, so the panel blocks from one side only. CollisionReaction just
 * reports that same test.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    class CH_DirectionalPanel : CH_Object
    {
        Direction facingDir;
        /// <summary>
        /// The edge that IsCollidable tests against: the left or top edge for Left and Up, and
        /// position plus size (the right or bottom edge) for Right and Down.
        /// </summary>
        int testCoord;

        public CH_DirectionalPanel(AnimSet animations, Vector2 position, int width, int height, string name, Color color,
                                    int direction) :
            base(animations, position, width, height, name, color)
        {
            type = CH_Type.DirectionalPanel;
            LayerDepthPriority = 0f;

            // A value matching no case leaves facingDir and testCoord at their defaults and sets
            // no animation.
            switch (direction)
            {
                case (int)Direction.Left:
                    facingDir = Direction.Left;
                    testCoord = (int)position.X;
                    myAnimations.SetAnimation("Left");
                    break;
                case (int)Direction.Right:
                    facingDir = Direction.Right;
                    testCoord = (int)position.X + width;
                    myAnimations.SetAnimation("Right");
                    break;
                case (int)Direction.Up:
                    facingDir = Direction.Up;
                    testCoord = (int)position.Y;
                    myAnimations.SetAnimation("Up");
                    break;
                case (int)Direction.Down:
                    facingDir = Direction.Down;
                    testCoord = (int)position.Y + height;
                    myAnimations.SetAnimation("Down");
                    break;
            }

            LayerDepth = .01f;
            bIsSeeThrough = true;
            bUpdate = false;
        }

        public override bool CollisionReaction(Actor collidingActor)
        {
            bool collide = false;

            if (IsCollidable(collidingActor))
            {
                collide = true;
            }

            return collide;
        }

        public override bool IsCollidable(Actor toCheck)
        {
            bool bIsCollidable = false;

            // Blocks only actors whose center lies strictly past testCoord on the facing side and
            // whose velocity on that axis is zero or points back toward the panel. For example, a
            // Right panel at X 100 with width 32 has testCoord 132, so a center at 140 moving with
            // Velocity.X -1 is blocked, while a center at 132 or 120 is not.
            switch (facingDir)
            {
                case Direction.Left:
                    if (toCheck.CenterPoint.X < testCoord && toCheck.Velocity.X >= 0)
                    {
                        bIsCollidable = true;
                    }
                    break;
                case Direction.Right:
                    if (toCheck.CenterPoint.X > testCoord && toCheck.Velocity.X <= 0)
                    {
                        bIsCollidable = true;
                    }
                    break;
                case Direction.Up:
                    if (toCheck.CenterPoint.Y < testCoord && toCheck.Velocity.Y >= 0)
                    {
                        bIsCollidable = true;
                    }
                    break;
                case Direction.Down:
                    if (toCheck.CenterPoint.Y > testCoord && toCheck.Velocity.Y <= 0)
                    {
                        bIsCollidable = true;
                    }
                    break;
            }
            return bIsCollidable;
        }

        /// <summary>
        /// Replaces the .01 depth assigned in the constructor with a smaller value whenever it is
        /// called.
        /// </summary>
        public override void GetLayerDepth()
        {
            LayerDepth = .0001f;
        }

    }
}
