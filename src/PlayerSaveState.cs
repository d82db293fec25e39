/*
 * Holds one snapshot of a player's shot count and time-powerup flag, set once in the constructor.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Crystal_Hunters
{
    class PlayerSaveState
    {
        public int s_ShotNumber;
        public bool s_hasTimePowerup;
        public PlayerSaveState(int shotNumber, bool hasTimePowerup)
        {
            // Save State Variables
            s_ShotNumber = shotNumber;
            s_hasTimePowerup = hasTimePowerup;
        }
    }
}
