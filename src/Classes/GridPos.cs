/*
 * Names the nine cells of a three-by-three grid, row by row.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters.Classes
{
    internal enum GridPos
    {
        UpLeft, UpCenter, UpRight,
        Left, Center, Right,
        DownLeft, DownCenter, DownRight,
    }
}
