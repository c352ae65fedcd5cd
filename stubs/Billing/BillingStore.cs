// Stand-in for the store billing (in-app purchase) service: no store is here, so every purchase
// answers unpaid. Only a test's own call to SetPaid(true) makes the purchases after it answer paid;
// EngineHost.Reset makes it unpaid again.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app purchase requests.
/// </summary>
public static class BillingStore
{
    static bool _isPaid;

    /// <summary>Product ids asked for, oldest first.</summary>
    public static List<string> Requests { get; private set; }

    static BillingStore()
    {
        Requests = new List<string>();
        EngineHost.WorldReset += () =>
        {
            _isPaid = false;
            Requests.Clear();
        };
    }

    /// <summary>
    /// For tests only: whether the purchases from now on are paid.
    /// </summary>
    public static void SetPaid(bool isPaid)
    {
        _isPaid = isPaid;
    }

    /// <summary>
    /// Buys a product; onComplete(isPaid, errStr).
    /// </summary>
    public static void Purchase(string productId, Action<bool, string> onComplete)
    {
        Requests.Add(productId);
        bool isPaid = _isPaid;
        Debug.Log(string.Format("BillingStore: purchase {0} -> {1}", productId, isPaid ? "paid" : "not paid"));
        if (onComplete != null) { onComplete(isPaid, isPaid ? string.Empty : "not paid"); }
    }
}
