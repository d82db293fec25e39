/*
 * Provides a float RGBA colour and a keyframed colour gradient used by particle effects.
 * EffectColorArray stores (T, colour) keys in any order and sorts them lazily on the first query
 * after a change. GetColor then either clamps to an end colour or linearly interpolates between
 * the two keys that bracket t.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Crystal_Hunters
{
    public struct EffectColor
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public void Set(float _r, float _g, float _b, float _a)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public void Set(int _r, int _g, int _b, int _a)
        {
            // Converts 0–255 channels to the 0–1 range, e.g. 128 becomes about 0.502.
            r = _r / 255.0f;
            g = _g / 255.0f;
            b = _b / 255.0f;
            a = _a / 255.0f;
        }

        public Color ToXnaColor()
        {
            // FromNonPremultiplied treats r, g, b as straight alpha and multiplies them by a to
            // give XNA's premultiplied Color.
            return Color.FromNonPremultiplied(new Vector4(r, g, b, a));
        }

        public static EffectColor Interp(EffectColor a, EffectColor b, float ratio)
        {
            // Linear blend per channel with no clamping: r going from 0.2 to 0.6 at ratio 0.5
            // gives 0.4, and ratios outside 0..1 extrapolate.
            float dr = b.r - a.r;
            float dg = b.g - a.g;
            float db = b.b - a.b;
            float da = b.a - a.a;

            EffectColor retColor;
            retColor.r = a.r + dr * ratio;
            retColor.g = a.g + dg * ratio;
            retColor.b = a.b + db * ratio;
            retColor.a = a.a + da * ratio;

            return retColor;
        }
    }

    public class EffectColorArray
    {
        public class EffectColorArrayEntry
        {
            public float T;
            public EffectColor C;

            public EffectColorArrayEntry(float t, EffectColor c)
            {
                T = t;
                C = c;
            }
        }

        List<EffectColorArrayEntry> Entries = new List<EffectColorArrayEntry>();

        /// <summary>
        /// Set by AddColor; Sort reorders and refreshes the cached end keys only while it is true.
        /// </summary>
        bool Dirty = false;

        private void Sort()
        {
            if (Entries.Count == 0)
                return;

            if (Dirty)
            {
                //Do a bubble sort
                for (int N = 0; N < Entries.Count - 1; N++)
                {
                    // Swaps any later entry with a smaller T into slot N, so after pass N the N-th
                    // smallest T sits at index N.
                    for (int X = N + 1; X < Entries.Count; X++)
                    {
                        if (Entries[N].T > Entries[X].T)
                        {
                            EffectColorArrayEntry T = Entries[N];
                            Entries[N] = Entries[X];
                            Entries[X] = T;
                        }
                    }
                }
                FirstT = Entries[0].T;
                FirstC = Entries[0].C;
                LastT = Entries[Entries.Count - 1].T;
                LastC = Entries[Entries.Count - 1].C;
                Dirty = false;
            }
        }

        float LastT = 0.0f;
        EffectColor LastC = new EffectColor();

        float FirstT = 0.0f;
        EffectColor FirstC = new EffectColor();

        public void AddColor(float t, float r, float g, float b, float a)
        {
            EffectColor c = new EffectColor();
            c.Set(r, g, b, a);
            AddColor(t, c);
        }

        public void AddColor(float t, EffectColor c)
        {
            Entries.Add(new EffectColorArrayEntry(t, c));
            Dirty = true;
        }

        // t in [0, 1)
        public EffectColor GetColor(float t)
        {
            // With no keys, the default colour (all channels 0) is returned.
            if (Entries.Count == 0)
                return new EffectColor();

            Sort();

            if (t <= FirstT)
                return FirstC;

            if (t >= LastT)
                return LastC;

            EffectColorArrayEntry A = null;
            EffectColorArrayEntry B = null;

            for (int X = 0; X < Entries.Count; X++)
            {
                // The strict > on the upper key means a pair with equal T is never chosen, so the
                // ratio below cannot divide by zero; a match always exists because t lies strictly
                // between FirstT and LastT.
                if (Entries[X].T <= t && Entries[X + 1].T > t)
                {
                    A = Entries[X];
                    B = Entries[X + 1];
                    break;
                }
            }

            // E.g. keys at 0 (alpha 1) and 1 (alpha 0) with t 0.25 give a ratio of 0.25 and an
            // alpha of 0.75.
            float Ratio = (t - A.T) / (B.T - A.T);

            EffectColor Final = EffectColor.Interp(A.C, B.C, Ratio);

            return Final;
        }

        public void Clear()
        {
            // Empties only the entry list; GetColor returns the default colour until a new key is
            // added, which marks the cache dirty again.
            Entries.Clear();
        }
    }
}
