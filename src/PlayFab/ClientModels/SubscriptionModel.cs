/*
 * Holds one subscription record as public serializable fields: its times, active flag, optional
 * provider status and string identifiers.
 */
using PlayFab.Internal;
using System;

namespace PlayFab.ClientModels
{
    [Serializable]
    public class SubscriptionModel
    {
        public DateTime Expiration;
        public DateTime InitialSubscriptionTime;
        public bool IsActive;
        public SubscriptionProviderStatus? Status;
        public string SubscriptionId;
        public string SubscriptionItemId;
        public string SubscriptionProvider;
    }
}
