/*
 * Holds a word string with two integers and a flag, copied unchanged from the constructor into
 * public, writable fields; nothing checks or derives them.
 */
namespace Bellanor.WordWizards.GameLogic.GamePlay
{
    /// <summary>
    /// Word data for the gameplay implementation.
    /// </summary>
    internal class PlayableWord
    {
        public string Word;
        public int Align;
        public int Across;
        public bool Aligned;

        public PlayableWord(string word, int align, int across, bool aligned)
        {
            Word = word;
            Align = align;
            Across = across;
            Aligned = aligned;
        }
    }
}
