/*
 * Creates static, see-through wall tiles whose frame comes from a sprite sheet cut into 32x32
 * cells. The cell grid is worked out once, into static lists, from the first wall's texture. Each
 * new wall registers every cell as an animation and takes the next cell in turn, so consecutive
 * walls show successive tiles.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Crystal_Hunters
{
    class CH_ShortWall : CH_Object
    {
        static List<string> option_names = new List<string>();
        static List<int> option_xvals = new List<int>();
        static List<int> option_yvals = new List<int>();
        static bool options_processed = false;
        static int max_options = 0;
        static int cur_option = 0;

        static int tile_width = 0;
        static int tile_height = 0;

        public CH_ShortWall(AnimSet animations, Vector2 position, int width, int height, string name, Color color)
            : base(animations, position, width, height, name, color)
        {
            type = CH_Type.ShortWall;
            bIsSeeThrough = true;
            LayerDepth = 0.6f;
            LayerDepthPriority = 0.1f;
            bUpdate = false;

            if (!options_processed)
            {
                // For example, a 128x64 sheet gives 4 columns and 2 rows, so 8 options; option 5
                // is column 1, row 1.
                tile_width = animations.Texture.Width / 32;
                tile_height = animations.Texture.Height / 32;

                max_options = tile_width * tile_height;

                for (int i = 0; i < max_options; ++i)
                {
                    int x = i % tile_width;
                    int y = i / tile_width;

                    option_names.Add("Option_" + i);
                    option_xvals.Add(x);
                    option_yvals.Add(y);
                }

                options_processed = true;
            }

            for (int i = 0; i < option_names.Count; ++i)
            {
                animations.AddAnimation(option_names[i], 10, 1, 0, option_xvals[i], option_yvals[i], 32, 32, true);
            }

            // cur_option cycles through all the options and wraps to 0.
            animations.SetAnimation("Option_" + cur_option);
            ++cur_option;
            if (cur_option >= max_options)
            {
                cur_option = 0;
            }
        }

        public override bool CollisionReaction(Actor collidingActor)
        {
            // Always reports the collision as handled.
            return true;
        }

        public override void GetLayerDepth()
        {
            // Replaces the 0.6 set in the constructor whenever depth is recomputed.
            LayerDepth = 0.001f;

        }

    }
}
