/*
 * Abstract Unity component base that exposes its serialized pool type field through an overridable
 * read-only property.
 */
using UnityEngine;

namespace Fillword.Models.Pool
{
  public abstract class BasePoolableMonoBehaviour : MonoBehaviour
  {
    public GameObjectPoolType gameObjectPoolType;

    public virtual GameObjectPoolType GameObjectPoolType
    {
      get { return gameObjectPoolType; }
    }
  }
}
