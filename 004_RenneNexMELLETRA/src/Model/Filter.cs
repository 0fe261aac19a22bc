/*
 * Holds a filter's settings as boolean flags and turns a Torromex filter bit number into a hex
 * byte string. The constructor and both New overloads run Init, which sets nothing, so every flag
 * starts false.
 */
using RenneNex.MELLETRA.Repository.Torromex;

using RenneNex.MELLETRA.Repository;
namespace RenneNex.MELLETRA.Model
{
    public class Filter
    {
        public Filter()
        {
            New();
        }

        public void New()
        {
            Init();
        }

        public void New(Filter filter)
        {
            Init();
        }

        /// <summary>
        /// CheckFilterGroup returns true unconditionally, so this reports true whatever the flags
        /// hold.
        /// </summary>
        public bool GotFilterOn
        {
            get
            {
                return CheckFilterGroup();
            }

        }

        private bool CheckFilterGroup()
        {
            return true;
        }

        public bool WsfOn
        {
            get
            {
                return wsfOn;
            }

            set
            {
                wsfOn = value;
            }
        }

        public bool AbfOn
        {
            get
            {
                return abfOn;
            }

            set
            {
                abfOn = value;
            }
        }

        private void Init()
        {
        }

        /// <summary>
        /// Writes one two-digit hex byte per 8 bits, lowest address first: a "00" for each whole
        /// byte below the bit, then the byte with the remaining bit set. For example, bit 11 gives
        /// one "00", then 1 &lt;&lt; 3 = 8 as "08", so "0008".
        /// </summary>
        public static string FilterBitToHexString(TorromexWrapper.TorromexFilterBitNo torromexFilterBitNo)
        {
            string hexString = "";  // Hex number, starting at lowest address.
            int nBitNo = (int)torromexFilterBitNo;
            int nZero = nBitNo / 8;
            for (int i = 0; i < nZero; i++)
                hexString += "00";
            hexString += string.Format("{0:X2}", (1 << (nBitNo - (nZero * 8))));

            return hexString;
        }

        public bool FilterCollection { get; set; }

        private bool delim;

        private bool closeClause;

        private bool wsfOn;
        private bool abfOn;
    }
}
