/*
 * Serializable receipt record naming a store, a transaction ID and a payload string.
 */
using System;

namespace Dalmevan.Sauce.Internal.Analytics
{
    [Serializable()]
    class StoreReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
