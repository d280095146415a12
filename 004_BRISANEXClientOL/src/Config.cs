/*
 * Names the credentials file and holds its encryption key.
 */
namespace BRISANEX.Client.OL
{
    public class Config
    {
        public const string ApplicationName = "BRISANEX.Client.OL";

        public const string CryptKey = "<crypt-key>";
    }
}
