/*
 * Collects per-app content by share type. share turns each entry into a "type: text path" string,
 * clears the collection and passes everything to ShareSheet.Share. The boolean answer is wrapped
 * in a result, so contents must be set again before each share.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// シェア。アプリごとに違う中身(setDifferentContents)を付けて、端末のシェア画面に渡す
/// </summary>
public class socialShare
{
    public class result
    {
        public bool IsSucceeded;
    }

    private Dictionary<shareChooseBox.shareType, string[]> differentContents = new Dictionary<shareChooseBox.shareType, string[]>();

    public void setDifferentContents(shareChooseBox.shareType type, string text, string photoPath)
    {
        differentContents[type] = new[] { text, photoPath };
    }

    public void share(string text, string photoPath, Action<result> callBack)
    {
        var apps = differentContents.Select(x => x.Key + ": " + x.Value[0] + " " + x.Value[1]).ToArray();
        differentContents.Clear();
        ShareSheet.Share(text, photoPath, apps, isSucceeded => callBack(new result { IsSucceeded = isSucceeded }));
    }
}
