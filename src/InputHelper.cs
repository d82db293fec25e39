/*
 * Keeps the current and previous snapshots of the keyboard and of four gamepads, and answers input
 * questions by comparing the two. UpdateStates must run once per frame before any query. It moves
 * each new snapshot into the old slot and then polls fresh ones. A "pressed" query is true only on
 * the frame a control goes from up to down, while a "held" query reads the new snapshot alone.
 * Gamepad queries read only the pad at mainPlayerIndex, which WasButtonPressed_INTRO can choose.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Crystal_Hunters
{
    static class InputHelper
    {
        /// <summary>
        /// Selects the pad that every single-pad query reads; it indexes NGS and OGS, so it must
        /// stay within 0 to 3.
        /// </summary>
        public static int mainPlayerIndex = 0;

        /// <summary>
        /// Sizes both gamepad arrays and bounds the polling loop, whose index is cast to
        /// PlayerIndex.
        /// </summary>
        private const int numberOfPlayers = 4;
        /// <summary>
        /// Keyboard snapshot from the previous UpdateStates call; NKS holds the one from the latest
        /// call.
        /// </summary>
        public static KeyboardState OKS;
        public static KeyboardState NKS;
        /// <summary>
        /// Previous and latest gamepad snapshots, indexed by player: element i belongs to
        /// PlayerIndex i.
        /// </summary>
        public static GamePadState[] OGS = new GamePadState[numberOfPlayers];
        public static GamePadState[] NGS = new GamePadState[numberOfPlayers];

        public static void UpdateStates()
        {
            for (int i = 0; i < numberOfPlayers; i++)
            {
                // The old snapshot must be copied before the new poll overwrites it; swapping
                // these two lines would make old equal new, and no press would ever be detected.
                OGS[i] = NGS[i];
                NGS[i] = GamePad.GetState((PlayerIndex)i);
            }
            OKS = NKS;
            NKS = Keyboard.GetState();
        }

        /// <summary>
        /// Scans all four pads for a fresh press, for use before a main pad is chosen. The loop
        /// does not stop at the first hit, so with Save set the last pad wins: if pads 0 and 2 both
        /// press A this frame, mainPlayerIndex becomes 2.
        /// </summary>
        public static bool WasButtonPressed_INTRO(Buttons button, bool Save)
        {
            bool pressed = false;
            for (int i = 0; i < numberOfPlayers; i++)
            {
                if (NGS[i].IsButtonDown(button) && OGS[i].IsButtonUp(button))
                {
                    pressed = true;
                    if (Save)
                    {
                        mainPlayerIndex = i;
                    }
                }
            }
            return pressed;
        }

        /// <summary>
        /// Edge test: a button held for many frames returns true only on the first frame after
        /// UpdateStates sees it go down.
        /// </summary>
        public static bool WasButtonPressed(Buttons button)
        {
            return (NGS[mainPlayerIndex].IsButtonDown(button)
                && OGS[mainPlayerIndex].IsButtonUp(button));
        }

        public static bool IsButtonHeld(Buttons button)
        {
            return (NGS[mainPlayerIndex].IsButtonDown(button));
        }

        public static bool WasKeyPressed(Keys key)
        {
            return NKS.IsKeyDown(key)
                && OKS.IsKeyUp(key);
        }

        public static bool IsKeyHeld(Keys key)
        {
            
            return NKS.IsKeyDown(key);
        }

        /// <summary>
        /// Unbuffered form: true on every frame the left stick is past the dead zone.
        /// </summary>
        public static bool IsDirectionPressed(Direction dir, float deadZone)
        {
            return IsDirectionPressed(dir, deadZone, false);
        }

        /// <summary>
        /// Reads only the left thumbstick. With buffered set, the old snapshot must still be inside
        /// the dead zone, so it fires once per push: with deadZone 0.5, Left.X going from -0.3 to
        /// -0.7 returns true, and the next frame at -0.7 returns false. A value exactly at the edge
        /// counts as not pushed, and positive Y is up.
        /// </summary>
        public static bool IsDirectionPressed(Direction dir, float deadZone, bool buffered)
        {
            bool pressed = false;
            switch (dir)
            {
                case Direction.Left:
                    if (NGS[mainPlayerIndex].ThumbSticks.Left.X < -deadZone)
                    {
                        if (!buffered || OGS[mainPlayerIndex].ThumbSticks.Left.X >= -deadZone)
                        {
                            pressed = true;
                        }
                    }
                    break;
                case Direction.Right:
                    if (NGS[mainPlayerIndex].ThumbSticks.Left.X > deadZone)
                    {
                        if (!buffered || OGS[mainPlayerIndex].ThumbSticks.Left.X <= deadZone)
                        {
                            pressed = true;
                        }
                    }
                    break;
                case Direction.Up:
                    if (NGS[mainPlayerIndex].ThumbSticks.Left.Y > deadZone)
                    {
                        if (!buffered || OGS[mainPlayerIndex].ThumbSticks.Left.Y <= deadZone)
                        {
                            pressed = true;
                        }
                    }
                    break;
                case Direction.Down:
                    if (NGS[mainPlayerIndex].ThumbSticks.Left.Y < -deadZone)
                    {
                        if (!buffered || OGS[mainPlayerIndex].ThumbSticks.Left.Y >= -deadZone)
                        {
                            pressed = true;
                        }
                    }
                    break;
            }
            return pressed;
        }

        /// <summary>
        /// Returns at most one character per frame. It takes the first freshly pressed key in the
        /// order a to z, then 1 to 9, then 0. Backspace gives '~', and no matching key gives a
        /// space.
        /// </summary>
        public static char GetCharacterPressed()
        {
            string pressed = " ";
            if(WasKeyPressed(Keys.A))
            {
                pressed = "a";
            }
            else if(WasKeyPressed(Keys.B))
            {
                pressed = "b";
            }
            else if(WasKeyPressed(Keys.C))
            {
                pressed = "c";
            }
            else if(WasKeyPressed(Keys.D))
            {
                pressed = "d";
            }
            else if(WasKeyPressed(Keys.E))
            {
                pressed = "e";
            }
            else if(WasKeyPressed(Keys.F))
            {
                pressed = "f";
            }
            else if(WasKeyPressed(Keys.G))
            {
                pressed = "g";
            }
            else if(WasKeyPressed(Keys.H))
            {
                pressed = "h";
            }
            else if(WasKeyPressed(Keys.I))
            {
                pressed = "i";
            }
            else if(WasKeyPressed(Keys.J))
            {
                pressed = "j";
            }
            else if(WasKeyPressed(Keys.K))
            {
                pressed = "k";
            }
            else if(WasKeyPressed(Keys.L))
            {
                pressed = "l";
            }
            else if(WasKeyPressed(Keys.M))
            {
                pressed = "m";
            }
            else if(WasKeyPressed(Keys.N))
            {
                pressed = "n";
            }
            else if(WasKeyPressed(Keys.O))
            {
                pressed = "o";
            }
            else if(WasKeyPressed(Keys.P))
            {
                pressed = "p";
            }
            else if(WasKeyPressed(Keys.Q))
            {
                pressed = "q";
            }
            else if(WasKeyPressed(Keys.R))
            {
                pressed = "r";
            }
            else if(WasKeyPressed(Keys.S))
            {
                pressed = "s";
            }
            else if(WasKeyPressed(Keys.T))
            {
                pressed = "t";
            }
            else if(WasKeyPressed(Keys.U))
            {
                pressed = "u";
            }
            else if(WasKeyPressed(Keys.V))
            {
                pressed = "v";
            }
            else if(WasKeyPressed(Keys.W))
            {
                pressed = "w";
            }
            else if(WasKeyPressed(Keys.X))
            {
                pressed = "x";
            }
            else if(WasKeyPressed(Keys.Y))
            {
                pressed = "y";
            }
            else if(WasKeyPressed(Keys.Z))
            {
                pressed = "z";
            }
            else if(WasKeyPressed(Keys.D1))
            {
                pressed = "1";
            }
            else if(WasKeyPressed(Keys.D2))
            {
                pressed = "2";
            }
            else if(WasKeyPressed(Keys.D3))
            {
                pressed = "3";
            }
            else if(WasKeyPressed(Keys.D4))
            {
                pressed = "4";
            }
            else if(WasKeyPressed(Keys.D5))
            {
                pressed = "5";
            }
            else if(WasKeyPressed(Keys.D6))
            {
                pressed = "6";
            }
            else if(WasKeyPressed(Keys.D7))
            {
                pressed = "7";
            }
            else if(WasKeyPressed(Keys.D8))
            {
                pressed = "8";
            }
            else if(WasKeyPressed(Keys.D9))
            {
                pressed = "9";
            }

            else if(WasKeyPressed(Keys.D0))
            {
                pressed = "0";
            }
            else if (WasKeyPressed(Keys.Back))
            {
                // Returns before the shift check, so Backspace always yields '~'.
                return '~';
            }
            // Held Shift uppercases letters only; ToUpper leaves digits and the space unchanged.
            if(IsKeyHeld(Keys.LeftShift) || IsKeyHeld(Keys.RightShift))
            {
                pressed = pressed.ToUpper();
            }

            // Every branch leaves a one-character string, so index 0 always exists.
            return pressed[0];
        }

        /// <summary>
        /// Checks a fixed set: A or Start on the main pad, or Shift, Control, Space or Enter
        /// pressed this frame; other keys are ignored.
        /// </summary>
        public static bool AnyKeyPressed()
        {

            if (WasButtonPressed(Buttons.A) || WasButtonPressed(Buttons.Start) ||
                WasKeyPressed(Keys.LeftShift) || WasKeyPressed(Keys.RightShift) ||
                WasKeyPressed(Keys.LeftControl) || WasKeyPressed(Keys.RightControl) ||
                WasKeyPressed(Keys.Space) || WasKeyPressed(Keys.Enter))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Held counterpart over the main pad's A and the Shift, Control, Space and Enter keys. It
        /// is a different set from FireButtonsPressed, which uses A, X and Space.
        /// </summary>
        public static bool FireButtonsHeld()
        {
            if (IsButtonHeld(Buttons.A) ||
                IsKeyHeld(Keys.LeftShift) || IsKeyHeld(Keys.RightShift) ||
                IsKeyHeld(Keys.LeftControl) || IsKeyHeld(Keys.RightControl) ||
                IsKeyHeld(Keys.Space) ||
                IsKeyHeld(Keys.Enter))
            {
                return true;
            }
            return false;
        }

        public static bool FireButtonsPressed()
        {
            if (WasButtonPressed(Buttons.A) ||
                WasButtonPressed(Buttons.X) ||
                WasKeyPressed(Keys.Space))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True on the frame that Y on the main pad or the R key goes down.
        /// </summary>
        public static bool RestartButtonsPressed()
        {
            if(WasButtonPressed(Buttons.Y) ||
                WasKeyPressed(Keys.R))
            {
                return true;
            }
            return false;
        }
    }
}
