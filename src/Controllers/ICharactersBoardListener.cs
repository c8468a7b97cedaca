/*
 * Receives a word selection's SelectedWordController and answers it with a SelectWordResult.
 */
using Fillwords.Controllers.SelectedWord;
using Fillwords.Models.Board;

namespace Fillwords.Controllers
{
    public interface ICharactersBoardListener
    {
        SelectWordResult OnWordSelected(SelectedWordController selectedWordController);
    }
}
