/*
 * Holds an index and name pair; the constructor stores both unchecked, so the name may be null.
 */
namespace FlexTime
{
    public class cMenuItemObject
    {
        public int iIndex;
        public string sName;

        public cMenuItemObject(int iCalIndex, string sCalName)
        {
            iIndex = iCalIndex;
            sName = sCalName;
        }
    }
}
