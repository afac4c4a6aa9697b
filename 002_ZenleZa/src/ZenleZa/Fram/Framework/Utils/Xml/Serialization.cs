/*
 * Writes an already serialized string to a file as UTF-8, replacing any existing file.
 */
using System.IO;

namespace ZenleZa.Fram.Framework.Utils.Xml
{
    public static class Serialization
    {
        public static void WriteSerializedObjectToFile(string serializedObj, string filePath)
        {
            File.WriteAllText(filePath, serializedObj, System.Text.Encoding.UTF8);
        }
    }
}
