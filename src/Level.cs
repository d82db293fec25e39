/*
 * Describes one selectable level: its file name, preview texture, locked flag and metadata. Every
 * constructor renames the preview texture it is given, so preview must not be null.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    class Level
    {
        public Texture2D previewImage;
        public string fileName;
        public bool locked;
        public CH_LevelMetaData metaData;

        public Level(string file, bool locked, Texture2D preview, string previewName)
        {
            this.fileName = file;
            this.locked = locked;
            this.previewImage = preview;
            // Sets Name on the caller's texture object itself, so every holder of that texture
            // sees the new name.
            this.previewImage.Name = previewName;

            metaData = new CH_LevelMetaData();
        }
        public Level(string file, string locked, Texture2D preview, string previewName)
        {
            this.fileName = file;
            // Only a case-insensitive "true" locks the level: "TRUE" locks, "yes" or "" unlock,
            // and a null string throws.
            if (locked.ToLower() == "true")
            {
                this.locked = true;
            }
            else
            {
                this.locked = false;
            }
            this.previewImage = preview;
            this.previewImage.Name = previewName;

            metaData = new CH_LevelMetaData();
        }

        public Level(string file, string locked, Texture2D preview, string previewName, int stars, int deaths, float time)
        {
            this.fileName = file;
            if (locked.ToLower() == "true")
            {
                this.locked = true;
            }
            else
            {
                this.locked = false;
            }
            this.previewImage = preview;
            this.previewImage.Name = previewName;

            // Metadata starts from the saved stars, deaths and time; the other constructors use
            // the parameterless form.
            metaData = new CH_LevelMetaData(stars, deaths, time);
        }

        public void LockLevel(bool locked)
        {
            this.locked = locked;
        }


    }
}
