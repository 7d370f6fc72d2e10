/*
 * Declares saving byte arrays under file names and reading them back, singly or per folder.
 */
using System.Collections.Generic;

namespace WELROTRA.App
{
    public interface ISaveAndLoad
    {
        void SaveBytes(string fileName, byte[] bytes);
        IEnumerable<byte[]> LoadAllFilesAsByteArrays(string folder);
        byte[] LoadBytes(string fileName);
    }
}
