using System.IO;

namespace SMS_Server_Manager.Properties
{
    /// <summary>
    /// The files embedded in the program: Usages is the empty usage database, Usages.sdf.
    /// </summary>
    internal class Resources
    {
        internal static byte[] Usages
        {
            get
            {
                Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("Usages.sdf");
                byte[] content = new byte[stream.Length];
                stream.Read(content, 0, content.Length);
                stream.Close();
                return content;
            }
        }
    }
}
