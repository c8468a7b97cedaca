namespace Fillwords.Models.Board
{
    /// <summary>
    /// One word of a level: whether it is guessed and how many of its letters hints revealed.
    /// </summary>
    public class WordInfo
    {
        public string Word { get; private set; }
        public bool IsGuessed { get; set; }
        public int HintPosition { get; set; }

        public WordInfo(string word)
        {
            Word = word;
        }
    }
}
