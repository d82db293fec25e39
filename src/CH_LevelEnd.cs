/*
 * Tracks whether a level exit is open, plays its opening animation and sound, and ends the level
 * when the player stands exactly on it. Save adds open states to a bounded history, Load reads
 * from it, and ResetSaves cuts it back to one entry.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Crystal_Hunters
{
    /// <summary>
    /// Snapshot of the exit's open flag, kept in the history list.
    /// </summary>
    class LevelEndSaveState
    {
        public bool s_m_bOpen;
        public LevelEndSaveState(bool m_bOpen)
        {
            s_m_bOpen = m_bOpen;
        }
    }

    class CH_LevelEnd : CH_Object
    {
        public bool m_bOpen;
        /// <summary>
        /// History of open flags. The constructor and ResetSaves each seed it with one entry, so
        /// Load has an entry to read.
        /// </summary>
        List<LevelEndSaveState> mySaveState;

        public CH_LevelEnd(AnimSet animations, Vector2 position, int width, int height, string name, Color color)
            : base(animations, position, width, height, name, color)
        {
            m_bOpen = false;
            type = CH_Type.LevelEnd;
            LayerDepth = 0.5f;

            bIsCollidable = false;

            mySaveState = new List<LevelEndSaveState>();
            mySaveState.Add(new LevelEndSaveState(m_bOpen));
        }
        public bool IsOpen()
        { 
            return m_bOpen;
        }
        public void SetOpen(bool bOpen)
        {
            m_bOpen = bOpen;
            myAnimations.SetAnimation(m_bOpen ? "Opening" : "Closed");
            if (m_bOpen)
                Game1.audioManager.Play("Sound_Bank", "LevelEnd_Open");
        }
        public override bool CollisionReaction(Actor collidingActor)    
        {
            if (collidingActor.name == "Player")
            {
                // The comparison is exact, so the level ends only when the player's center sits on
                // the exit's center, not on mere overlap.
                if(collidingActor.CenterPoint == CenterPoint)
                    GameManager.EndLevel();
            }

            return false;
        }
        public override void GetLayerDepth()
        {
            //Since this level end has no style, it should always be under the player, 
            //even if the lower style would need to be on top.
            LayerDepth = 0.0002f;
        }
        public override void Save()
        {
            LevelEndSaveState temp = new LevelEndSaveState(m_bOpen);
            mySaveState.Add(temp);
            // Drops the oldest entry once the count reaches numSaves. For example, with numSaves 3
            // a second Save makes three entries and trims back to two.
            if (mySaveState.Count >= GameHelper.numSaves)
                mySaveState.RemoveAt(0);
            
            base.Save();
        }

        public override void Load()
        {
            // Reads index 0, the oldest kept entry. It sets the field directly, so the animation
            // does not change and no sound plays.
            m_bOpen = mySaveState[0].s_m_bOpen;
            base.Load();
        }

        public override void ResetSaves()
        {
            mySaveState.Clear();
            
            mySaveState.Add(new LevelEndSaveState(m_bOpen));
            base.ResetSaves();
        }
    }
}
