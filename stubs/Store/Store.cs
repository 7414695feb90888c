// Stand-in for the phone's store (in-app purchases): every purchase is answered as unpaid, unless a test
// has made the store answer paid.
using System;

namespace UnityEngine.Purchasing;

public static class Store
{
    private static bool paid;

    public static void Purchase(string productId, Action onPaid, Action onFailed)
    {
        Debug.Log("Store: purchase of " + productId + (paid ? " paid" : " not paid"));
        if (paid)
        {
            onPaid();
        }
        else
        {
            onFailed();
        }
    }

    public static void SetPaidForTest(bool paid)
    {
        Store.paid = paid;
    }
}
