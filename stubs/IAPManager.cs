// Stand-in for the app store's billing. Product names and prices come from a small catalogue file
// (Resources/iap/catalogue.json); productIds is set by the host. The store is ready a moment after
// start (initFail when offline). A purchase asked for through IAPClickBuyBtnEvent is answered a
// second later, always unpaid: nothing is granted, and the buttons are told to refresh (updateUI).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;

public enum IAPType { initFail, updateUI }

public class IAPManager : MonoBehaviour
{
    public static IAPManager instance { get; private set; }

    public string[] productIds = new string[0];
    public float answerSeconds = 1f;

    public UnityEvent<IAPType, string> IAPEvent = new UnityEvent<IAPType, string>();
    public UnityEvent<int> IAPClickBuyBtnEvent = new UnityEvent<int>();

    public string[] itemNames { get; private set; }
    public string[] itemPrices { get; private set; }

    void Awake()
    {
        instance = this;
        IAPClickBuyBtnEvent.AddListener(buy);
    }

    void Start()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            IAPEvent.Invoke(IAPType.initFail, string.Empty);
            return;
        }

        var file = Path.Combine(Resources.root, "iap", "catalogue.json");
        var catalogue = new Dictionary<string, string[]>();
        using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            foreach (var p in doc.RootElement.GetProperty("products").EnumerateArray())
                catalogue[p.GetProperty("id").GetString()] = new[] { p.GetProperty("name").GetString(), p.GetProperty("price").GetString() };

        itemNames = productIds.Select(id => catalogue.TryGetValue(id, out var p) ? p[0] : string.Empty).ToArray();
        itemPrices = productIds.Select(id => catalogue.TryGetValue(id, out var p) ? p[1] : string.Empty).ToArray();
        IAPEvent.Invoke(IAPType.updateUI, string.Empty);
    }

    /// <summary>A product the store knows and can sell now.</summary>
    public bool isItemCanUse(string productId)
    {
        if (itemNames == null) return false;
        int i = System.Array.IndexOf(productIds, productId);
        return i >= 0 && itemNames[i] != string.Empty;
    }

    void buy(int key)
    {
        string productId = productIds[key];
        Debug.Log("IAP: " + productId + " not paid");
        PlayerLoop.Schedule(answerSeconds, () => IAPEvent.Invoke(IAPType.updateUI, productId));
    }
}
