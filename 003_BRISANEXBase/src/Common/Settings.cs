/*
 * Declares an empty Settings class that holds no settings yet.
 */
namespace BRISANEX.Base.Common
{
    public class Settings
    {
    }
}
