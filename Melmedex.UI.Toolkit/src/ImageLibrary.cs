/*
 * Keeps named images in a dictionary keyed by file name without extension. It is filled from a
 * directory, from single files or from ready-made Image objects, and hands images out by name
 * through the indexer. File-based entries use the path-only Image constructor, so no file is read
 * until an image is used. Dispose releases every stored image and empties the map, while Clear
 * only empties it.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public class ImageLibrary : IDisposable
    {
        private Dictionary<string, Image> _library = new Dictionary<string, Image>();

        [Published]
        public ImageLibrary()
        {
        }

        [Published]
        public void AddImagesFromDirectory(string directoryPath)
        {
            // Lists files and subdirectories alike. Only entries whose lowercased extension
            // matches a case below are added, so ".PNG" is accepted and a folder without such an
            // extension is skipped.
            string[] allFiles = Directory.GetFileSystemEntries(directoryPath);

            foreach (string filepath in allFiles)
            {
                FileInfo fi = new FileInfo(filepath);
                string extension = fi.Extension.ToLowerInvariant();
                switch (extension)
                {
                    case ".bmp":
                    case ".gif":
                    case ".jpg":
                    case ".jpeg":
                    case ".png":
                    case ".tif":
                        string imageName = fi.Name.Replace(fi.Extension, string.Empty);
                        lock (_library)
                        {
                            // If two files map to one name, such as logo.png and logo.gif, the
                            // first one listed wins and the other is ignored without error.
                            if (!_library.ContainsKey(imageName))
                            {
                                _library.Add(imageName, new Image(fi.FullName));
                            }
                        }
                        break;
                }
            }
        }

        [Published]
        public void AddImageFromFile(string filePath)
        {
            FileInfo fi = new FileInfo(filePath);
            string imageName = fi.Name.Replace(fi.Extension, string.Empty);
            lock (_library)
            {
                if (!_library.ContainsKey(imageName))
                {
                    _library.Add(imageName, new Image(fi.FullName));
                }
            }
        }

        /// <summary>
        /// A call with only a path binds to the void overload above, because C# prefers the
        /// candidate that needs no default argument; this overload runs only when a name is also
        /// passed. Unlike the overload above, a duplicate name here makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public Image AddImageFromFile(string imagePath, string imageName = null)
        {
            if (string.IsNullOrEmpty(imagePath))
            {
                throw new ArgumentNullException("imagePath");
            }
            if (!File.Exists(imagePath))
            {
                throw new ArgumentException("Invalid imagePath");
            }
            if (string.IsNullOrEmpty(imageName))
            {
                imageName = Path.GetFileNameWithoutExtension(imagePath);
            }

            var imageInstance = new Image(imagePath);
            lock (_library)
            {
                _library.Add(imageName, imageInstance);
            }
            return imageInstance;
        }

        [Published]
        public void AddImage(string imageName, Image image)
        {
            _library.Add(imageName, image);
        }

        public bool Contains(string imageName)
        {
            return _library.ContainsKey(imageName);
        }

        [Published]
        public Image this[string imagename]
        {
            get
            {
                if (_library.ContainsKey(imagename))
                {
                    return _library[imagename];
                }
                else
                {
                    throw new InvalidOperationException("The image '" + imagename + "' does not exist within the image library.");
                }
            }
        }

        [Published]
        public void Dispose()
        {
            foreach (KeyValuePair<string, Image> kvp in _library)
            {
                if (kvp.Value != null)
                {
                    kvp.Value.Dispose();
                }
            }
            _library.Clear();
        }

        public void Clear()
        {
            _library.Clear();
        }
    }
}
