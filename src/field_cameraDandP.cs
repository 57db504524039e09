using UnityEngine;

/// <summary>
/// 部屋のカメラのドラッグとピンチ(インスペクターで field_itemManagerFor2 に渡されるだけ)
/// </summary>
public class field_cameraDandP : MonoBehaviour
{
}
