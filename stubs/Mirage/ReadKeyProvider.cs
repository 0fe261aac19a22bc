// Stand-in for the outside licensing component's read keys for Mirage licence files, which can't
// be had here: it knows no key for any licence file.
namespace RenneNex.MELLETRA.Repository.Mirage
{
    using System.Collections.Generic;

    public static class ReadKeyProvider
    {
        public static List<string> GetPossibleReadKeys(string licenseFileName)
        {
            return new List<string>();
        }
    }
}
