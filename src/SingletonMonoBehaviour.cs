using UnityEngine;

/// <summary>
/// シングルトンのMonoBehaviour。最初に起きたものが Instance になり、後から来たものは自分を破棄する
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (Instance == null)
        {
            Instance = this as T;
        }
        else if (Instance != this)
        {
            Destroy(this.gameObject);
        }
    }
}
