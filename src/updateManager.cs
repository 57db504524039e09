/// <summary>
/// アプリのバージョンが変わった時の修正。今のところ直すものはないので、読み込んだデータを書き直すだけ
/// </summary>
public class updateManager
{
    /// <summary>
    /// Created on first access to instantiate and then reused.
    /// </summary>
    private static updateManager _instantiate;

    public static updateManager instantiate
    {
        get
        {
            if (_instantiate == null)
            {
                _instantiate = new updateManager();
            }
            return _instantiate;
        }
    }

    /// <summary>
    /// 新しいバージョンの初回起動で一度だけ呼ばれる
    /// </summary>
    public void update_firstFixed()
    {
        // The game save is written first, then the system save, both from what dataManager
        // currently holds.
        dataManager.instance.save();
        dataManager.instance.saveSystemData();
    }
}
