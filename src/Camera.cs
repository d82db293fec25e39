/*
 * Keeps static camera state. GetScreenPosition adds a fixed downward offset, 8 for vectors and 32
 * for rectangles, without reading Camera.Position. ConstrainCamera moves Position 5 units per call
 * along any axis where the player's screen position leaves MovePort, then clamps it so Position
 * plus or minus 400 horizontally and 300 vertically stays within GameManager.CameraBounds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    class Camera
    {
        public static Vector2 Position;
        public static Rectangle Viewport;
        public static Rectangle MovePort;

        //Static Functions
        //Convert WorldPosition into ScreenPosition
        public static Vector2 GetScreenPosition(Vector2 worldPosition)
        {
            // The parameter is a copy, so the caller's vector is not changed.
            worldPosition.Y += 8.0f;
            return worldPosition;
        }

        public static Rectangle GetScreenPosition(Rectangle worldPosition)
        {
            worldPosition.Y += 32;
            return worldPosition;
        }

        public static bool InViewPort(Rectangle worldPosition)
        {
            GetScreenPosition(worldPosition);
            return worldPosition.Intersects(Camera.Viewport);
        }

        //keeps the camera following the player inside the camera bounds
        public static void ConstrainCamera()
        {
            // A gap of 20 beyond MovePort closes over four calls if the player stays still.
            Vector2 screenPos = Camera.GetScreenPosition(GameManager.Player1.CenterPoint);
            if (screenPos.X > Camera.MovePort.Right)
            {
                Camera.Position.X += 5;
            }
            else if (screenPos.X < Camera.MovePort.Left)
            {
                Camera.Position.X -= 5;
            }
            if (screenPos.Y > Camera.MovePort.Bottom)
            {
                Camera.Position.Y += 5;
            }
            else if (screenPos.Y < Camera.MovePort.Top)
            {
                Camera.Position.Y -= 5;
            }

            // With CameraBounds.Right 1000, X 700 becomes 600; because of the else-if, bounds
            // narrower than 800 apply only the right clamp.
            if (Camera.Position.X + 400 > GameManager.CameraBounds.Right)
            {
                Camera.Position.X = GameManager.CameraBounds.Right - 400;
            }
            else if (Camera.Position.X - 400 < GameManager.CameraBounds.Left)
            {
                Camera.Position.X = GameManager.CameraBounds.Left + 400;
            }

            if (Camera.Position.Y + 300 > GameManager.CameraBounds.Bottom)
            {
                Camera.Position.Y = GameManager.CameraBounds.Bottom - 300;                
            }
            else if (Camera.Position.Y - 300 < GameManager.CameraBounds.Top)
            {
                Camera.Position.Y = GameManager.CameraBounds.Top + 300;
            }
        }


    }
}
