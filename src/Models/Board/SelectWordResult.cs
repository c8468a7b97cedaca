/*
 * Outcomes of checking a player's selected word against the level's words.
 */
namespace Fillwords.Models.Board
{
    public enum SelectWordResult
    {
        None,
        Found,
        NotFound,
        AlreadyFound,
        ExtraWord
    }
}
