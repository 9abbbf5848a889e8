/*
 * Compares two files byte for byte, given either directly or as one relative path under two root
 * directories. Lengths are checked first, then both files are read in equal blocks until a block
 * differs or both run out.
 */
using System.IO;
using System.Linq;

namespace Melmedex.Utilities.Files
{
    public class FileComparator
    {

        public static bool FileContentIsEqual(string commonAddedOrModifiedFile, string rootDirectory1, string rootDirectory2)
        {
            var file1 = Path.Combine(rootDirectory1, commonAddedOrModifiedFile);
            var file2 = Path.Combine(rootDirectory2, commonAddedOrModifiedFile);
            return FileContentIsEqual(file1, file2);
        }

        public static bool FileContentIsEqual(string file1, string file2)
        {
            // Unequal lengths prove a difference without reading content.
            if (new FileInfo(file1).Length != new FileInfo(file2).Length)
                return false;

            using (FileStream FS1 = new FileStream(file1, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (FileStream FS2 = new FileStream(file2, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (BinaryReader BR1 = new BinaryReader(FS1))
            using (BinaryReader BR2 = new BinaryReader(FS2))
            {
                byte[] FS1Block, FS2Block;
                do
                {
                    // Always read 64 KB 
                    FS1Block = BR1.ReadBytes(65536);
                    FS2Block = BR2.ReadBytes(65536);
                    // Blocks differ in size only when one file ends earlier, so the files cannot
                    // match.
                    if (FS1Block.Length != FS2Block.Length)
                        return false;
                    // Both files are exhausted with every earlier block equal, so they match;
                    // empty files return here on the first pass.
                    if (FS1Block.Length == 0)
                        return true;
                } while (FS1Block.SequenceEqual(FS2Block));

                // Reached only when the loop stops on two same-sized blocks with different bytes.
                return false;
            }
        }
    }
}
