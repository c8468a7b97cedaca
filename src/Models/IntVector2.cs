namespace Fillwords.Models
{
    /// <summary>
    /// A pair of ints, e.g. (pack, level) or a (min, max) range.
    /// </summary>
    public struct IntVector2
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
