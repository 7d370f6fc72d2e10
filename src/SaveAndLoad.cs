using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;

[assembly: Dependency(typeof(WELROTRA.App.SaveAndLoad))]
namespace WELROTRA.App
{
    /// <summary>
    /// ISaveAndLoad on the file system. A folder that does not exist (SelfieFolder is empty until
    /// the first photo is taken) yields no files.
    /// </summary>
    public class SaveAndLoad : ISaveAndLoad
    {
        public void SaveBytes(string fileName, byte[] bytes)
        {
            File.WriteAllBytes(fileName, bytes);
        }

        public IEnumerable<byte[]> LoadAllFilesAsByteArrays(string folder)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return Enumerable.Empty<byte[]>();
            return Directory.GetFiles(folder).OrderBy(file => file).Select(File.ReadAllBytes).ToList();
        }

        public byte[] LoadBytes(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }
    }
}
