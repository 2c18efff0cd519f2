using System;

namespace ImprestCE2
{
    public class Defines
    {
        /// <summary>
        /// How a scanned item is ordered; the setting General/ImprestMethod holds the number.
        /// </summary>
        public enum ImprestMethod
        {
            DontAskQty = 1,         // Default, titled "Imprest Scan": the item's max is ordered
            AskQtyRequired = 2      // The quantity is typed for every item
        }
    }
}
