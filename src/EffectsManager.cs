namespace Crystal_Hunters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Audio;

    /// <summary>
    /// Static registry of effects. AddEffect keeps names unique by replacing any effect with the
    /// same name.
    /// </summary>
    public static class EffectsManager
    {
        // list of active Effects
        private static List<Effect> m_Effects = new List<Effect>();

        // whether I'm updating or not
        // if I am updating, I don't add Effects.
        // Instead, I store them in TentativeEffects to be added
        // in Update when conditions are favorable.
        // This prevents an exception where Update is messing with
        // the collection while we're trying to add elements to it.
        private static bool m_bUpdating = false;
        // tentative effects to add.
        private static List<Effect> m_TentativeEffects = new List<Effect>();

        // add an effect
        public static bool AddEffect(Effect effect)
        {
            // storing tentative effects rather than direct add
            if (m_bUpdating)
            {
                m_TentativeEffects.Add(effect);
                // Returns false while deferred. The effect goes through AddEffect again in
                // AddTentatives, where the same-name replacement applies.
                return false;
            }

            // first, remove any effect with the same name.
            RemoveByName(effect.Name);

            // Re-adding an instance already in the list removes it by name and appends it again,
            // moving it to the end of the update and draw order.
            if (!m_Effects.Contains(effect))
            {
                m_Effects.Add(effect);
                return true;
            }

            return false;
        }

        public static Effect FindEffect(string name)
        {
            for (int i = 0; i < m_Effects.Count; i++)
            {
                if (m_Effects[i].Name == name)
                {
                    return m_Effects[i];
                }
            }

            // Returns the first match, or null when no name matches.
            return null;
        }

        public static bool ContainsEffect(Effect effect)
        {
            if (m_Effects.Contains(effect))
                return true;

            return false;
        }

        public static void RemoveByName(string name)
        {
            Effect effect = FindEffect(name);
            if (effect != null)
                m_Effects.Remove(effect);
        }

        public static void ClearEffects(bool removeLasers)
        {
            for (int i = 0; i < m_Effects.Count; i++)
            {
                bool doRemove = true;
                // Effects whose name contains "LaserImpactEffect_" survive unless removeLasers is
                // true.
                if ((m_Effects[i].Name.Contains("LaserImpactEffect_")) && (!removeLasers))
                    doRemove = false;

                if (doRemove)
                {
                    RemoveByName(m_Effects[i].Name);
                    // The removal shifts the next element into slot i. This relies on unique
                    // names, so RemoveByName removes this very entry.
                    i--;
                }
            }
        }

        private static void Cleanup()
        {
            // cleanup
            List<Effect> toRemove = new List<Effect>();
            // Collect first, then remove, because removing during a foreach over m_Effects throws.
            foreach (Effect effect in m_Effects)
            {
                if (effect.RequestDelete)
                {
                    toRemove.Add(effect);
                }
            }
            foreach (Effect effect in toRemove)
            {
                m_Effects.Remove(effect);
            }
            // clear toRemove
            toRemove.Clear();
        }

        private static void AddTentatives()
        {
            // "messy" change.
            // add tentative effects.
            foreach (Effect candidate in m_TentativeEffects)
            {
                // m_bUpdating is false here, so each candidate is added directly. If it were still
                // true, candidates would be re-queued into the list being enumerated.
                AddEffect(candidate);
            }
            m_TentativeEffects.Clear();
        }

        public static void Update(GameTime gt)
        {
            // Effects added during effect.Update are deferred while this flag is set.
            m_bUpdating = true;

            float dt = (float)gt.ElapsedGameTime.TotalSeconds;

            foreach (Effect effect in m_Effects)
            {
                effect.Update(dt);
            }

            Cleanup();

            // Cleanup runs before the flag is cleared, and AddTentatives runs after, so deferred
            // effects are added only once iteration is over.
            m_bUpdating = false;

            AddTentatives();
        }

        public static void Draw(SpriteBatch sb)
        {
            foreach (Effect effect in m_Effects)
            {
                if (effect.Visible)
                    effect.Draw(sb);
            }
        }
    }
}
