/*
 * Declares an empty MonoBehaviour in the InAppPurchase namespace, separate from the InAppBilling
 * listener.
 */
using UnityEngine;
using InAppPurchase;

namespace InAppPurchase
{
    public class InAppEventListener : MonoBehaviour
    {
    }
}
