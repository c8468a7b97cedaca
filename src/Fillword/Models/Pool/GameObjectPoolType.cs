/*
 * Pool kinds; a poolable object's GameObjectPoolType override returns one of these.
 */
namespace Fillword.Models.Pool
{
  public enum GameObjectPoolType
  {
    BoardCharacter,
    SelectedWordCharacter,
    Energy,
    Hint,
    LargeSparksEffect,
    SmallSparksEffect,
    SocialUserInfo
  }
}
