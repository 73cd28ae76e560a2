using System.Windows.Forms;
using System.Drawing.Imaging;


namespace Zenrelia
{
    /// <summary>
    /// Colour bytes together with an int count tally.
    /// </summary>
    internal struct rgbcTPix
    {
        public byte r;
        public byte g;
        public byte b;
        public int count;
    }
}
