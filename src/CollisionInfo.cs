#region File Description
//-----------------------------------------------------------------------------
// CollisionInfo.cs
//-----------------------------------------------------------------------------
#endregion
#region Using Statements


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace Crystal_Hunters
{
    /// <summary>
    /// Result of a collision test. It starts out as no collision, so a caller sets Collision and
    /// fills in CollidedWith or NodeCollided only when something is hit.
    /// </summary>
    class CollisionInfo
    {
        public bool Collision;
        /// <summary>
        /// Stays null unless a caller records a hit against an actor.
        /// </summary>
        public Actor CollidedWith;
        public Node NodeCollided;

        public CollisionInfo()
        {
            Collision = false;
            CollidedWith = null;
            NodeCollided = null;
        }
    }
}
