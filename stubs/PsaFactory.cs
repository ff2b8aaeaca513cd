// Stand-in for the panel's own library, which is not to be had. The panel's key for system user
// passwords is not available either, so DecryptPassword here only decodes base64 text.
using System;
using System.Text;

namespace PsaFactory.Psafactory
{
    public static class psa
    {
        public static string DecryptPassword(string encrypted)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(encrypted));
        }
    }
}

// Imported by two files of the agent; nothing of it is used.
namespace Zalnotor.PsaFactory
{
}
