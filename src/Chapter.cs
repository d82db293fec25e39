/*
 * Groups levels and background layers under a chapter name. The constructor creates both lists
 * empty, so AddLevel can append right away.
 */
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Crystal_Hunters
{
    class Chapter
    {
        public List<Level> levels;
        public List<BackgroundLayer> backgrounds;
        public string chapterName;
        public float buttonDepth;

        public Chapter()
        {
            //initialize any needed variables
            this.levels = new List<Level>();
            this.backgrounds = new List<BackgroundLayer>();
        }

        public void AddLevel(Level newLevel)
        {
            // Appends to the end in call order. Nothing checks for duplicates, so adding the same
            // level twice stores it twice.
            this.levels.Add(newLevel);
        }


    }
}
