/// <summary>
/// レベルアップの種類。finish は最後のレベル
/// </summary>
public enum levelUpState
{
    levelUp,
    finish,
}
