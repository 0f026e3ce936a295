/*
 * Assigns integer codes 0, 1 and 2 to three client languages, held as reassignable static fields
 * rather than constants.
 */
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class ClientLanguageType
    {
        public ClientLanguageType()
        { }
        public static int Simplified_Chinese = 0;
        public static int Traditional_Chinese = 1;
        public static int English = 2;
    }
}
