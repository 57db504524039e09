namespace valsara.itemState
{
    /// <summary>
    /// アイテムの状態。ポップアップのスプライト配列の添字にもなるので順番を変えない
    /// </summary>
    public enum itemSituation
    {
        SALE,       // 売り物
        BUY,        // 買った
        SET,        // 置いている
        DISABLE,    // しまっている
    }
}
