#region File Description

/// <summary>
/// This file contains everything you need to know about an actor's savestate
/// </summary>



#endregion

#region Using Statements


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

#endregion

namespace Crystal_Hunters
{
    /// <summary>
    /// Snapshot of an actor's movement, visibility and collision flags. Vector2 and Rectangle are
    /// value types, so the stored copies do not follow later changes to the actor.
    /// </summary>
    class BaseSaveState
    {
        public Vector2 s_Position;
        public Vector2 s_Velocity;
        public float s_Speed;

        public bool s_bIsActive;
        public bool s_bIsVisible;
        public bool s_bIsCollidable;
        public bool s_bIsSeeThrough;

        public Rectangle s_CollisionRect;


        /// <summary>
        /// load State constructor for Actors
        /// </summary>
        /// <param name="position"></param>
        /// <param name="velocity"></param>
        /// <param name="speed"></param>
        /// <param name="bIsActive"></param>
        /// <param name="bIsVisible"></param>
        /// <param name="bIsCollidable"></param>
        public BaseSaveState(Vector2 position, Vector2 velocity, float speed, bool bIsActive, bool bIsVisible, bool bIsCollidable, bool bIsSeeThrough, Rectangle collisionRect)
        {
            // Values are stored exactly as given with no checks, so a zero speed or an empty
            // rectangle is kept unchanged.
            s_Position = position;
            s_Velocity = velocity;
            s_Speed = speed;
            s_bIsActive = bIsActive;
            s_bIsVisible = bIsVisible;
            s_bIsCollidable = bIsCollidable;
            s_bIsSeeThrough = bIsSeeThrough;
            s_CollisionRect = collisionRect;
        }
    }
}
