/*
 * Gives each subclass a static Instance that returns whatever the subclass stores in _instance.
 */
using UnityEngine;

public class BaseReference<T> : MonoBehaviour
{
  protected static T _instance;

  /// <summary>
  /// 外部からインスタンスにアクセスするためのプロパティ。
  /// 特定のコンポーネント以外から操作したくない場合、リファレンスから直接参照してもらう。
  /// </summary>
  public static T Instance
  {
    get
    {
      return _instance;
    }
  }
}
