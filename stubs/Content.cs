// Stand-in for XNA 3.1's content pipeline (Microsoft.Xna.Framework.Content): textures are read
// from <name>.png (only the size, from the PNG header) and fonts from <name>.spritefont
// (XNA's FontDescription XML, only its Size), under RootDirectory in the program's folder.
using System;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public string RootDirectory = "";

        /// <summary>
        /// A missing file throws, as in XNA.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, assetName.Replace('\\', Path.DirectorySeparatorChar));
            if (typeof(T) == typeof(SpriteFont))
            {
                XmlDocument description = new XmlDocument();
                description.Load(path + ".spritefont");
                float size = float.Parse(description.SelectSingleNode("//Size").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                return (T)(object)new SpriteFont(size);
            }
            byte[] header = new byte[24];
            using (FileStream png = File.OpenRead(path + ".png"))
            {
                png.Read(header, 0, header.Length);
            }
            // The IHDR chunk follows the 8-byte signature: length, type, then width and height,
            // each a big-endian 32-bit number.
            int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            return (T)(object)new Texture2D(assetName, width, height);
        }
    }
}
