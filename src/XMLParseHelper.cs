/*
 * Parses comma-separated strings into XNA Vector2, Color and Rectangle values by collecting
 * characters into a token until each separator. A malformed number makes the underlying Parse call
 * throw.
 */
using System.Globalization;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Crystal_Hunters
{
    static class XMLParseHelper
    {
        /// <summary>
        /// Expects "x,y", parsed with the invariant culture so the decimal point is always a dot;
        /// e.g. "1.5,2" gives (1.5, 2). With more than one comma the last two tokens are used, and
        /// with none the whole string becomes Y.
        /// </summary>
        public static Vector2 ParseVector2(string parseString)
        {
            Vector2 result = new Vector2();
            string tempString = "";
            for (int i = 0; i < parseString.Length; i++)
            {
                if (parseString[i] == ',')
                {
                    result.X = float.Parse(tempString, CultureInfo.InvariantCulture);
                    tempString = "";
                    continue;
                }
                tempString += parseString[i];
            }
            result.Y = float.Parse(tempString, CultureInfo.InvariantCulture);
            return result;
        }

        /// <summary>
        /// Expects "r,g,b,a" with each value from 0 to 255, else byte.Parse throws; the final token
        /// always becomes A, so "255,0,0" sets R to 255, G to 0 and A to 0, leaving B at 0.
        /// </summary>
        public static Color ParseColor(string parseString)
        {
            Color result = new Color();
            char lastChar = 'R';
            string tempString = "";
            for (int i = 0; i < parseString.Length; i++)
            {
                if (parseString[i] == ',')
                {
                    if (lastChar == 'R')
                    {
                        result.R = byte.Parse(tempString);
                        tempString = "";
                        lastChar = 'G';
                    }
                    else if (lastChar == 'G')
                    {
                        result.G = byte.Parse(tempString);
                        tempString = "";
                        lastChar = 'B';
                    }
                    else if (lastChar == 'B')
                    {
                        result.B = byte.Parse(tempString);
                        tempString = "";
                    }

                    continue;
                }
                tempString += parseString[i];
            }
            result.A = byte.Parse(tempString);
            return result;
        }

        public static Rectangle ParseRectangle(string parseString)
        {
            Rectangle result = new Rectangle();
            // -1 marks a field as not yet filled; tokens fill X, Y and Width in order, extra
            // middle tokens are dropped, and the last token always becomes Height.
            result.X = result.Y = result.Width = result.Height = -1;
            string tempString = "";

            int i = 0;

            for (i = 0; i < parseString.Length; i++)
            {
                if (parseString[i] == ',' || parseString[i] == ' ')
                {
                    // Skips runs of separators, so "10, 20, 30, 40" parses.
                    if (tempString == "")
                        continue;

                    if (result.X == -1)
                    {
                        result.X = int.Parse(tempString);
                        tempString = "";
                        continue;
                    }

                    if (result.Y == -1)
                    {
                        result.Y = int.Parse(tempString);
                        tempString = "";
                        continue;
                    }

                    if (result.Width == -1)
                    {
                        result.Width = int.Parse(tempString);
                        tempString = "";
                        continue;
                    }

                    continue;
                }

                tempString += parseString[i];
            }
            // The string must end in a number: a trailing separator leaves an empty token, and
            // int.Parse throws on it.
            result.Height = int.Parse(tempString);

            return result;
        }

    }
}
