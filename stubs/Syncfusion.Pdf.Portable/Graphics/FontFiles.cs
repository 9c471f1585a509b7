// Part of the PDF stand-in: hands PdfSharpCore the font files, Helvetica from the machine's fonts, TrueType fonts from their streams.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using PdfSharpCore.Fonts;

namespace Syncfusion.Pdf.Graphics
{
    internal class FontFiles : IFontResolver
    {
        internal static readonly FontFiles Instance = new FontFiles();

        static readonly string[] Folders = { "/usr/share/fonts", "/usr/local/share/fonts", Environment.GetFolderPath(Environment.SpecialFolder.Fonts) };

        readonly Dictionary<string, byte[]> faces = new Dictionary<string, byte[]>();

        public string DefaultFontName => "Helvetica";

        internal string Add(byte[] data)
        {
            string name;
            using (var sha = SHA256.Create())
            {
                name = "TrueType" + BitConverter.ToString(sha.ComputeHash(data), 0, 8).Replace("-", "");
            }
            lock (faces)
            {
                faces[name] = data;
            }
            return name;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            lock (faces)
            {
                if (familyName == "Helvetica")
                {
                    string face = isBold ? "Helvetica-Bold" : "Helvetica";
                    if (!faces.ContainsKey(face))
                    {
                        string path = Find(isBold ? "DejaVuSans-Bold.ttf" : "DejaVuSans.ttf") ?? Find("LiberationSans-" + (isBold ? "Bold" : "Regular") + ".ttf");
                        if (path == null && isBold)
                        {
                            return new FontResolverInfo(ResolveTypeface(familyName, false, false).FaceName, true, isItalic);
                        }
                        faces[face] = File.ReadAllBytes(path ?? throw new FileNotFoundException("No sans-serif TrueType font (DejaVu Sans or Liberation Sans) under " + string.Join(", ", Folders)));
                    }
                    return new FontResolverInfo(face, false, isItalic);
                }
                return faces.ContainsKey(familyName) ? new FontResolverInfo(familyName, isBold, isItalic) : null;
            }
        }

        public byte[] GetFont(string faceName)
        {
            lock (faces)
            {
                return faces[faceName];
            }
        }

        static string Find(string fileName)
        {
            return Folders.Where(Directory.Exists).SelectMany(d => Directory.EnumerateFiles(d, fileName, SearchOption.AllDirectories)).FirstOrDefault();
        }
    }
}
