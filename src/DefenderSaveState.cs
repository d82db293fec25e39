/*
 * Holds a snapshot of a defender's state and timers as public fields, copied in by the
 * constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Crystal_Hunters
{
    class DefenderSaveState
    {
        public DefenderState s_myState;
        public float s_invisibleTime;
        public float s_invisibleWarnTime;
        public float s_eggTime;
        public float s_eggWarnTime;
        public float s_stateTimer;

        /// <summary>
        /// Each argument is stored in the field of the same name with an s_ prefix; nothing is
        /// validated.
        /// </summary>
        public DefenderSaveState(DefenderState myState, float invisibleTime, float invisibleWarnTime,
            float eggTime, float eggWarnTime, float stateTimer)
        {
            s_myState = myState;
            s_invisibleTime = invisibleTime;
            s_invisibleWarnTime = invisibleWarnTime;
            s_eggTime = eggTime;
            s_eggWarnTime = eggWarnTime;
            s_stateTimer = stateTimer;
        }
    }
}
