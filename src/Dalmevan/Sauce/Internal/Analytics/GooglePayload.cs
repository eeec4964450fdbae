/*
 * Serializable holder for a JSON string and its accompanying signature.
 */
using System;

namespace Dalmevan.Sauce.Internal.Analytics
{
    [Serializable()]
    class GooglePayload
    {
        public string json;
        public string signature;
    }
}
